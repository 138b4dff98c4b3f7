/*
 * Persisted integer value stored under a string Id, with no further logic.
 */
using DataAccess;

namespace CoRGEngine.Data {
	[DataClass("CoRG_Reputation")]
	public class Reputation : DataObject {
		[DataField(FieldLength = 255, PrimaryKey = true)]
		public string Id { get; set; }
		[DataField()]
		public int Value { get; set; }
	}
}
