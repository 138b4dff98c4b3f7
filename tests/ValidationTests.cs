/*
 * Checks the validation settings end to end. One test loads the default scripts plus a dialog for
 * an NPC that no script defines, activates the single validator and expects one message. The other
 * saves settings, clears the Settings singleton through reflection and checks that the values are
 * read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DataAccess;
using GothicQuestVerwaltung;
using GothicQuestVerwaltung.Model;
using Xunit;

namespace Tests
{
    public class ValidationTests
    {
        [Fact]
        public void ActiveValidator_ReportsDialogOfUnknownNpc()
        {
            // VLK_9_Ghost is defined nowhere, while Diego's dialog points at the defined
            // VLK_1_Diego.
            var tmpData = TestScripts.Load(new Dictionary<string, string>(TestScripts.Npcs)
            {
                ["Scripts/Content/Story/Dialoge/DIA_Ghost.d"] = "instance DIA_Ghost_Hallo (C_INFO) { npc = VLK_9_Ghost; nr = 1; information = DIA_Ghost_Hallo_Info; };"
            });
            // Assert.Single also asserts that exactly one validator is configured.
            var tmpSetting = Assert.Single(Settings.Instance().ValidationList);
            tmpSetting.IsActive = true;
            // Saved because the query below reads a new DataCollection instead of this object.
            tmpSetting.Save();

            var tmpMessages = Enumerable.Where(new DataCollection<ValidatorSettings>(), inItem => inItem.IsActive)
                .SelectMany(inItem => inItem.Instance.Validate(tmpData)).Select(inItem => inItem.Text);

            // Exactly one message is expected, so Diego's dialog must not be reported.
            Assert.Equal(new[] { "Dialog DIA_Ghost_Hallo: NPC VLK_9_Ghost nicht gefunden" }, tmpMessages);
        }

        [Fact]
        public void Settings_AreReadBackAfterRestart()
        {
            DataAccessTests.UseXmlDatabase();
            // Clearing the private static _instance means the next Settings.Instance() call does
            // not return the cached object.
            var tmpField = typeof(Settings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            tmpField.SetValue(null, null);
            Settings.Instance().SpeechExportPath = "/export";
            Settings.Instance().Autoload = true;
            Settings.Instance().Save();
            var tmpSetting = Settings.Instance().ValidationList.Single();
            tmpSetting.IsActive = true;
            tmpSetting.Save();

            // Second reset: the asserts below can only pass on values read back from storage.
            tmpField.SetValue(null, null);

            Assert.Equal("/export", Settings.Instance().SpeechExportPath);
            Assert.True(Settings.Instance().Autoload);
            Assert.True(Settings.Instance().ValidationList.Single().IsActive);
            Assert.Equal("Dialoge ohne bekannten NPC", Settings.Instance().ValidationList.Single().Text);
        }
    }
}
