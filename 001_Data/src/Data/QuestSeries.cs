using System.Collections.Generic;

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
			return true;
		}

		public void FillQuestStates(List<QuestStateSave> inQuestrStates) {
		}

		public void SaveCurrentQuestState(string inSavegameId) {
		}
	}
}
