/*
 * Persisted quest tied to a character, whose dialog, requirements and answers load lazily by quest
 * Id and are saved in one cascade.
 */
using System.Collections.Generic;
using System.Linq;

using DataAccess;

namespace CoRGEngine.Data {
	[DataClass("CoRG_Quest")]
	public class Quest : DataObject {
		/// <summary>
		/// No constructor assigns Id, unlike Answer and Dialog, so the caller sets it before the
		/// lookups below, which all filter on it.
		/// </summary>
		[DataField(FieldLength = 255, PrimaryKey = true)]
		public string Id { get; set; }

		[DataField(FieldLength = 255)]
		public string CharacterId { get; set; }
		[DataField()]
		public bool IsPermanent { get; set; }

		public Dialog _dialog;
		public Dialog Dialog {
			get {
				if (this._dialog == null) {
					DataCollection<Dialog> tmpCol = new DataCollection<Dialog>();
					// Same lookup as Answer.Dialog: the first dialog for this quest in the current
					// language, otherwise a new unsaved one.
					tmpCol.Where(inItem => inItem.ParentId == this.Id && inItem.Langugae == Settings.Get().Language);
					if(tmpCol.Count > 0) {
						this._dialog = tmpCol.First();
					} else {
						this._dialog = new Dialog {  ParentId = this.Id, Langugae = Settings.Get().Language };
					}
				}
				return this._dialog;
			}
			set {
				this._dialog = value;
			}
		}

		public List<Requirement> _requirements;
		public List<Requirement> Requirements {
			get {
				if (this._requirements == null) {
					DataCollection<Requirement> tmpReqs = new DataCollection<Requirement>();
					tmpReqs.Where(inItem => inItem.QuestId == this.Id);
					this._requirements = tmpReqs;
				}
				return this._requirements;
			}
			set {
				this._requirements = value;
			}
		}

		public List<Answer> _answers;
		public List<Answer> Answers {
			get {
				if (this._answers == null) {
					DataCollection<Answer> tmpAnss = new DataCollection<Answer>();
					tmpAnss.Where(inItem => inItem.QuestId == this.Id);
					this._answers = tmpAnss;
				}
				return this._answers;
			}
			set {
				this._answers = value;
			}
		}

		public override void Save() {
			// Order: the quest row, then each answer with its own dialog, then this dialog, then
			// requirements; each property loads first if still unset.
			base.Save();
			Answers.ForEach(inItem => inItem.Save());
			this.Dialog.Save();
			Requirements.ForEach(inItem => inItem.Save());
		}
	}
}
