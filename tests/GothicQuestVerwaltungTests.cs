/*
 * Loads a prepared set of scripts and checks the NPCs with their fields and day routines, the HTML
 * export of dialog lines, and how the loader answers when the script folder cannot be read.
 */
using System.Linq;
using GothicQuestVerwaltung;
using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Model;
using Xunit;

namespace Tests
{
    public class GothicQuestVerwaltungTests
    {
        [Fact]
        public void LoadGothicData_ListsNpcsWithNameIdGuildAndLevel()
        {
            var tmpData = TestScripts.Load();

            // NPC keys are the instance names in upper case, while CharacterId keeps the case as
            // written.
            Assert.Equal(new[] { "VLK_1_DIEGO", "VLK_2_WOLF" }, tmpData.NPCs.Keys.OrderBy(inItem => inItem));
            var tmpDiego = tmpData.NPCs["VLK_1_DIEGO"];
            Assert.Equal(new object[] { "Diego", "VLK_1_Diego", "GIL_VLK", 12, "1" },
                new object[] { tmpDiego.Name, tmpDiego.CharacterId, tmpDiego.Guild, tmpDiego.Level, tmpDiego.CharacterNumber });
        }

        [Fact]
        public void LoadGothicData_WithoutReadableGothicPathAnswersAndLoadsNoNpc()
        {
            DataAccessTests.UseXmlDatabase();
            Settings.Instance().GothicPath = "";
            var tmpData = new RuntimeData();
            var tmpAnswered = false;

            // The callback must have run by the time LoadGothicData returns, because the flag is
            // checked right away.
            LoadGothicDataHelper.LoadGothicData(tmpData, (inSender, inArgs) => tmpAnswered = true);

            Assert.True(tmpAnswered);
            Assert.Empty(tmpData.NPCs);

            // A folder that does not exist must also end in a callback; the test waits up to ten
            // seconds because the callback may come from another thread.
            Settings.Instance().GothicPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
            using (var tmpLoaded = new System.Threading.ManualResetEventSlim())
            {
                LoadGothicDataHelper.LoadGothicData(tmpData, (inSender, inArgs) => tmpLoaded.Set());
                Assert.True(tmpLoaded.Wait(System.TimeSpan.FromSeconds(10)), "no answer after the Gothic path failed to load");
            }
        }

        [Fact]
        public void NpcDetails_ShowFieldsAndDayRoutines()
        {
            var tmpData = TestScripts.Load();
            var tmpDiego = tmpData.NPCs["VLK_1_DIEGO"];

            var tmpFields = FunctionCaller.Create(tmpDiego._instance, tmpData);
            // The name field keeps its quotes, while daily_routine holds the routine function's
            // name.
            Assert.Equal("\"Diego\"", tmpFields["name"].ToString());
            Assert.Equal("Rtn_Start_1", tmpFields["daily_routine"].ToString());

            var tmpRoutine = Assert.Single(GothicCharacterHelper.GetAllDayRoutine(tmpDiego, tmpData));
            Assert.Equal("Rtn_Start_1", tmpRoutine.FunctionName);
            // Times are shown as hh:mm and the waypoint without quotes; the first part runs over
            // midnight.
            Assert.Equal(new[] { "23:00-07:30 OC_HUT_01 ZS_Sleep", "07:30-23:00 OC_CENTER ZS_Sleep" },
                tmpRoutine.Routine.Select(inItem => $"{inItem.Start}-{inItem.End} {inItem.Location} {inItem.FunctionName}"));
        }

        [Fact]
        public void ExportHtml_ListsDialogLinesWithSpeakerTextAndSpeechFileState()
        {
            var tmpData = TestScripts.Load();

            var tmpHtml = ExportHelper.GetHTML(tmpData.NPCs["VLK_1_DIEGO"], tmpData);

            // Each row lists speaker, listener, speech file, text, and a class for the speech
            // file's state, "done" or "open".
            Assert.Contains("<tr><td>Held</td><td>Diego</td><td>dia_diego_hallo_15_00</td><td>Hallo Diego!</td><td class=\"done\"></td></tr>", tmpHtml);
            Assert.Contains("<tr><td>Diego</td><td>Held</td><td>dia_diego_hallo_11_01</td><td>Was willst du?</td><td class=\"open\"></td></tr>", tmpHtml);
            Assert.Contains("<td>dia_diego_hallo_08_02</td><td>Lass ihn!</td>", tmpHtml);
            Assert.Contains("<tr><td>Diego</td><td>Held</td><td>dia_diego_hallo_11_03</td><td>Geh!</td>", tmpHtml);
            // A line without text still gets a row.
            Assert.Contains("<td>dia_diego_hallo_11_04</td><td></td>", tmpHtml);
            Assert.EndsWith("</tr></table></body></html>", tmpHtml);
        }
    }
}
