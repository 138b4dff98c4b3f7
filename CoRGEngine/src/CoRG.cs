/*
 * Looks up a character's quests, narrows them to those QuestSeries reports as available, and can
 * drop the cached quest states.
 */
using System.Collections.Generic;
using System.Linq;
using CoRGEngine.Data;
using DataAccess;

namespace CoRGEngine {
	public static class CoRG {
		public static List<Quest> GetQuestsForCharacter(string inCharacterId) {
			DataCollection<Quest> tmpQuests = new DataCollection<Quest>();
			tmpQuests.Where<bool>(inItem => inItem.CharacterId == inCharacterId);
			return tmpQuests;
		}

		public static List<Quest> GetOpenQuestsForCharacter(string inCharacterId) {
			var tmpQuests = GetQuestsForCharacter(inCharacterId);
			var tmpSeries = QuestSeries.Get();
			// A quest passes when it is permanent or has no cached state, so before
			// FillQuestStates every quest counts as open.
			tmpQuests = tmpQuests.Where(inItem => {
				return tmpSeries.IsQuestAvailable(inItem);
			}).ToList();
			return tmpQuests;
		}
		public static void ClearCache() {
			QuestSeries.Get().ClearCache();
		}
	}
}
