/*
 * Builds a throwaway Gothic installation for tests and loads its scripts into a RuntimeData. Npcs
 * holds script and sound files keyed by path relative to the Gothic root. Load writes them to
 * disk, points Settings at that folder, registers the framework functions and then waits for the
 * asynchronous loader to report completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GothicQuestVerwaltung;
using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Writes small Gothic scripts into a new Gothic path and loads them as the NPC overview does
    /// </summary>
    public static class TestScripts
    {
        /// <summary>
        /// Default file set: base classes and constants, Diego with a daily routine, Wolf, the
        /// TA_Sleep routine, one Diego dialog whose lines name several speakers, and an empty
        /// speech file for its first line.
        /// </summary>
        public static readonly Dictionary<string, string> Npcs = new Dictionary<string, string>
        {
            ["Scripts/Content/Npc_Default.d"] = @"
class C_NPC { var int id; var string name[5]; var int guild; var int level; var func daily_routine; };
CLASS C_INFO { var int npc; var int nr; var func condition; var func information; var string description; var int permanent; };
prototype Npc_Default (C_NPC)
{
    level = 1;
};
const int GIL_VLK = 3;
const string TXT_GREETINGS[2] = {""Hallo"", ""Servus""};
",
            ["Scripts/Content/Story/NPC/VLK_1_Diego.d"] = @"
instance VLK_1_Diego (Npc_Default)
{
    // Diego
    name = ""Diego"";
    guild = GIL_VLK;
    id = 1;
    level = 12;
    daily_routine = Rtn_Start_1;
};

FUNC VOID Rtn_Start_1 ()
{
    TA_Sleep (23,00,07,30,""OC_HUT_01"");
    TA_Sleep (07,30,23,00,""OC_CENTER"");
};
instance VLK_2_Wolf (Npc_Default) { name = ""Wolf""; guild = GIL_NONE; id = 2; };
",
            ["Scripts/Content/AI/TA.d"] = @"
func void TA_Sleep (var int start_h, var int start_m, var int stop_h, var int stop_m, var string waypoint)
{
    TA_Min (self, start_h, start_m, stop_h, stop_m, ZS_Sleep, waypoint);
};
",
            ["Scripts/Content/Story/Dialoge/DIA_Diego.d"] = @"
instance DIA_Diego_Hallo (C_INFO)
{
    npc = VLK_1_Diego;
    nr = 1;
    condition = DIA_Diego_Hallo_Condition;
    information = DIA_Diego_Hallo_Info;
    permanent = FALSE;
    description = ""Hallo"";
};
func int DIA_Diego_Hallo_Condition ()
{
    return TRUE;
};
func void DIA_Diego_Hallo_Info ()
{
    AI_Output (other, self, ""DIA_Diego_Hallo_15_00""); //Hallo Diego!
    if (Npc_KnowsInfo (other, DIA_Diego_Hallo)) { AI_Output (self, other, ""DIA_Diego_Hallo_11_01""); }; //Was willst du?
    AI_Output (VLK_2_Wolf, self, ""DIA_Diego_Hallo_08_02""); //Lass ihn!
    AI_Output (Wolf, other, ""DIA_Diego_Hallo_11_03""); //Geh!
    AI_Output (self, other, ""DIA_Diego_Hallo_11_04"");
};
",
            ["Sound/Speech/DIA_DIEGO_HALLO_15_00.WAV"] = ""
        };

        /// <summary>
        /// Returns only after the loader's callback has fired; the test fails if that takes longer
        /// than 60 seconds.
        /// </summary>
        public static RuntimeData Load(Dictionary<string, string> inFiles = null)
        {
            // The Gothic root lives under the directory returned by
            // DataAccessTests.UseXmlDatabase(), so each call also sets up the XML database.
            var tmpGothicPath = Path.Combine(DataAccessTests.UseXmlDatabase(), "Gothic");
            // A supplied dictionary replaces Npcs entirely, so callers that want the defaults plus
            // extras must copy Npcs first.
            foreach (var tmpFile in inFiles ?? Npcs)
            {
                var tmpPath = Path.Combine(tmpGothicPath, tmpFile.Key);
                // Keys contain nested folders such as Scripts/Content/Story/NPC, which must exist
                // before the file is written.
                Directory.CreateDirectory(Path.GetDirectoryName(tmpPath));
                // Written with the encoding from GothicDataHelper.
                File.WriteAllText(tmpPath, tmpFile.Value, GothicDataHelper.Encoding);
            }
            Settings.Instance().GothicPath = tmpGothicPath;

            var tmpData = new RuntimeData();
            // Framework function definitions are registered on the data before loading begins.
            FrameworkFunctionDefintions.Inizialize(tmpData);
            using (var tmpLoaded = new ManualResetEventSlim())
            {
                // The completion callback only sets the event; the wait below blocks the test
                // thread on it.
                LoadGothicDataHelper.LoadGothicData(tmpData, (inSender, inArgs) => tmpLoaded.Set());
                Assert.True(tmpLoaded.Wait(TimeSpan.FromSeconds(60)), "scripts not loaded");
            }
            return tmpData;
        }
    }
}
