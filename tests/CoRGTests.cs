/*
 * Checks that quests saved through the data layer are read back whole, and how stored quest states
 * decide which quests count as open. Each test starts on a new XML database.
 */
using System.Collections.Generic;
using System.Linq;
using CoRGEngine;
using CoRGEngine.Data;
using CoRGEngine.Enum;
using DataAccess;
using Xunit;

namespace Tests
{
    public class CoRGTests
    {
        [Fact]
        public void Quest_SavesDialogAnswersAndRequirements()
        {
            DataAccessTests.UseXmlDatabase();
            var tmpQuest = new Quest { Id = "DIA_Diego_Hallo", CharacterId = "PC_Thief" };
            tmpQuest.Dialog.Title = "Hallo";
            tmpQuest.Dialog.Entries.Add(new DialogEntry { DialogId = tmpQuest.Dialog.Id, CharacterId = "PC_Thief", Text = "Hallo Fremder" });
            tmpQuest.Answers.Add(new Answer { QuestId = tmpQuest.Id, TextId = "DIA_Diego_Hallo_Info" });
            tmpQuest.Requirements.Add(new Requirement { Id = "R1", QuestId = tmpQuest.Id, Name = "Level", Comparison = Comparison.GreaterThan, Value = 5 });
            // Saving the quest is expected to store its dialog, answers and requirements as well,
            // since all of them are read back below.
            tmpQuest.Save();

            var tmpLoaded = CoRG.GetQuestsForCharacter("PC_Thief").Single();
            Assert.Equal("Hallo", tmpLoaded.Dialog.Title);
            Assert.Equal("Hallo Fremder", tmpLoaded.Dialog.Entries.Single().Text);
            Assert.Equal("DIA_Diego_Hallo_Info", tmpLoaded.Answers.Single().TextId);
            var tmpRequirement = tmpLoaded.Requirements.Single();
            Assert.Equal(new object[] { "Level", Comparison.GreaterThan, 5 }, new object[] { tmpRequirement.Name, tmpRequirement.Comparison, tmpRequirement.Value });
            Assert.Empty(CoRG.GetQuestsForCharacter("PC_Other"));
        }

        [Fact]
        public void OpenQuests_LeaveOutDoneQuestsAndSaveStates()
        {
            DataAccessTests.UseXmlDatabase();
            new Quest { Id = "Done", CharacterId = "NPC" }.Save();
            new Quest { Id = "Permanent", CharacterId = "NPC", IsPermanent = true }.Save();
            new Quest { Id = "NoState", CharacterId = "NPC" }.Save();
            new Quest { Id = "Open", CharacterId = "NPC" }.Save();
            CoRG.ClearCache();
            QuestSeries.Get().FillQuestStates(new List<QuestStateSave>
            {
                new QuestStateSave { QuestId = "Done", State = QuestState.Done },
                new QuestStateSave { QuestId = "Permanent", State = QuestState.Done },
                new QuestStateSave { QuestId = "Open", State = QuestState.Open }
            });

            // A done quest drops out, a permanent one stays open even when done, and a quest with
            // no state counts as open.
            Assert.Equal(new[] { "NoState", "Open", "Permanent" }, CoRG.GetOpenQuestsForCharacter("NPC").Select(inItem => inItem.Id).OrderBy(inItem => inItem));

            QuestSeries.Get().SaveCurrentQuestState("Save1");
            CoRG.ClearCache();
            // After the cache is cleared the states are gone again, so all four quests count as
            // open.
            Assert.Equal(4, CoRG.GetOpenQuestsForCharacter("NPC").Count);
            var tmpSaved = new DataCollection<QuestStateSave>();
            // Where narrows this collection itself, so its return value is not needed.
            tmpSaved.Where(inItem => inItem.SavegameId == "Save1");
            QuestSeries.Get().FillQuestStates(tmpSaved);
            // Only the three quests that had a state were saved; the quest without a state left no
            // record.
            Assert.Equal(new[] { "Done:Done", "Open:Open", "Permanent:Done" }, tmpSaved.Select(inItem => inItem.QuestId + ":" + inItem.State).OrderBy(inItem => inItem));
            // Reapplying the saved states makes the done quest drop out again.
            Assert.Equal(3, CoRG.GetOpenQuestsForCharacter("NPC").Count);
        }
    }
}
