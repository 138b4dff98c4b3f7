/*
 * Persisted answer row tied to a quest and a forward id, with a per-language Dialog that is loaded
 * on first access and saved with the answer.
 */
using System;
using System.Linq;

using DataAccess;
using CoRGEngine.Enum;

namespace CoRGEngine.Data {
	[DataClass("CoRG_Answer")]
	public class Answer : DataObject {
		public Answer() {
			Id = Guid.NewGuid().ToString();
		}
		[DataField(FieldLength = 255, PrimaryKey = true)]
		public string Id { get; set; }
		[DataField(FieldLength = 255)]
		public string TextId { get; set; }
		[DataField(FieldLength = 255)]
		public string QuestId { get; set; }
		[DataField(FieldLength = 255)]
		public string ForwardId { get; set; }

		public Dialog _dialog;
		public Dialog Dialog {
			get {
				if (this._dialog == null) {
					DataCollection<Dialog> tmpCol = new DataCollection<Dialog>();
					// The lookup uses the current Settings language; the result stays in _dialog,
					// so a later language change is not picked up until the field is reset.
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

		public override void Save() {
			base.Save();
			// Reading Dialog creates one when none is found, so saving an answer also writes a
			// dialog row.
			this.Dialog.Save();
		}
	}
}
