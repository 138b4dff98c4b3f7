/*
 * One line of a dialog: the dialog it belongs to, its SortOrder position, the speaking character,
 * text of up to 2047 characters and a sound file, with an Id made on construction.
 */
using System;

using DataAccess;

namespace CoRGEngine.Data {
	[DataClass("CoRG_DialogEntry")]
	public class DialogEntry : DataObject {
		public DialogEntry() {
			Id = Guid.NewGuid().ToString();
		}
		[DataField(PrimaryKey = true, FieldLength = 255)]
		public string Id { get; set; }
		[DataField(FieldLength = 255)]
		public string DialogId { get; set; }
		[DataField()]
		public int SortOrder { get; set; }
		[DataField(FieldLength = 255)]
		public string CharacterId { get; set; }
		[DataField(FieldLength = 2047)]
		public string Text { get; set; }
		[DataField(FieldLength = 255)]
		public string SoundFile { get; set; }
	}
}
