/*
 * Process-wide cache of saved quest states keyed by quest id, used to decide which quests are
 * still open and to write every state back under a savegame id.
 */
using System.Collections.Generic;
using System.Linq;

using CoRGEngine.Enum;

namespace CoRGEngine.Data {
	public class QuestSeries {
		private static QuestSeries instance;
		public static QuestSeries Get() {
			if (instance == null) {
				instance = new QuestSeries();
			}

			return instance;
		}

		private Dictionary<string, List<QuestStateSave>> QuestStateList = new Dictionary<string, List<QuestStateSave>>();
		private QuestSeries() { }
		
		public void ClearCache() {
			QuestStateList.Clear();
		}
		public bool IsQuestAvailable(Quest inQuest) {
			// Example: states Open and Done for one quest give false; a permanent quest or one
			// without an entry gives true.
			if (inQuest.IsPermanent || !QuestStateList.TryGetValue(inQuest.Id, out var tmpStates)) {
				return true;
			}
			return tmpStates.All(inItem => inItem.State == QuestState.Open);
		}

		public void FillQuestStates(List<QuestStateSave> inQuestrStates) {
			foreach (var tmpState in inQuestrStates) {
				if (!QuestStateList.TryGetValue(tmpState.QuestId, out var tmpStates)) {
					tmpStates = new List<QuestStateSave>();
					// Each quest id gets its list once, and repeated states for that quest collect
					// in it.
					QuestStateList.Add(tmpState.QuestId, tmpStates);
				}
				tmpStates.Add(tmpState);
			}
		}

		public void SaveCurrentQuestState(string inSavegameId) {
			foreach (var tmpState in QuestStateList.Values.SelectMany(inItem => inItem)) {
				tmpState.SavegameId = inSavegameId;
				tmpState.Save();
			}
		}
	}
}
