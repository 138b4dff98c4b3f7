/*
 * Persisted condition of a quest: a named value checked by Comparison against Value, loaded and
 * saved through Quest.
 */
using System;

using DataAccess;
namespace CoRGEngine.Data {
	[DataClass("CoRG_Requirement")]
	public class Requirement : DataObject {
		[DataField(PrimaryKey = true, FieldLength = 255)]
		public string Id { get; set; }
		[DataField(FieldLength = 255)]
		public string QuestId { get; set; }
		[DataField(FieldLength = 255)]
		public string Name { get; set; }
		[DataField()]
		public Comparison Comparison { get; set; }
		[DataField()]
		public int Value { get; set; }
	}
}
