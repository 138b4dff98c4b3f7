/*
 * Persisted state of one quest in one savegame; QuestId and SavegameId together form the key, and
 * SaveCurrentQuestState sets SavegameId.
 */
using DataAccess;
using CoRGEngine.Enum;

namespace CoRGEngine.Data {
	[DataClass("CoRG_QuestStateSave")]
	public class QuestStateSave : DataObject {
		[DataField(FieldLength = 255, PrimaryKey = true)]
		public string QuestId { get; set; }
		[DataField(FieldLength = 255, PrimaryKey = true)]
		public string SavegameId { get; set; }
		[DataField()]
		public QuestState State { get; set; }
	}
}
