/*
 * Persisted dialog owned by a parent row in one language, whose entries load lazily and are saved
 * right after the dialog itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DataAccess;

namespace CoRGEngine.Data {
	[DataClass("CoRG_Dialog")]
	public class Dialog : DataObject{
		public Dialog() {
			Id = Guid.NewGuid().ToString();
		}
		[DataField(PrimaryKey = true, FieldLength =255)]
		public string Id { get; set; }
		[DataField( FieldLength = 255)]
		public string ParentId { get; set; }
		[DataField(FieldLength = 50)]
		public string Langugae { get; set; }
		[DataField(FieldLength = 255)]
		public string Title { get; set; }

		private List<DialogEntry> _entries;
		public List<DialogEntry> Entries {
			get {
				if (_entries == null) {
					DataCollection<DialogEntry> tmpEntries = new DataCollection<DialogEntry>();
					// Entries match this dialog's Id; the list is kept, so entries stored
					// elsewhere afterwards are not seen until the setter replaces it.
					tmpEntries.Where(inItem => inItem.DialogId == Id);
					_entries = tmpEntries;
				}
				return _entries;
			}
			set {
				_entries = value;
			}
		}
		public override void Save() {
			base.Save();
			Entries.ForEach(inItem => inItem.Save());
		}
	}
}
