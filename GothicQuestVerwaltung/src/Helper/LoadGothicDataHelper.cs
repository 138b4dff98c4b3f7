/*
 * Loads and indexes the game's script files in the background, then builds dialog and NPC records
 * from the parsed instances, reporting progress as it goes. LoadGothicData lists every file under
 * the Gothic path. ReturnDaedalusFiles records each file name in FileList as a side effect and
 * passes on only .d files, which are parsed in batches into InstanceDefinitionList. The instances
 * are then sorted into dialogs and NPCs. LoadItems is a separate synchronous pass over the same
 * InstanceDefinitionList, so it needs LoadGothicData to have finished first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.Helper
{
    public static class LoadGothicDataHelper
    {
        /// <summary>
        /// Backing field for FileInfos, built on first access.
        /// </summary>
        private static List<GothicFileInfo> _fileInfos;

        /// <summary>
        /// Returns at once when no Gothic path is set. Otherwise it works on a worker thread and
        /// calls inResponse with null arguments on that thread, both on success and after a loading
        /// error, so UI callers must switch back to the UI thread themselves.
        /// </summary>
        public static void LoadGothicData(RuntimeData inDataContainer, Action<object, EventArgs> inResponse)
        {
            var tmpRootPath = Settings.Instance().GothicPath;

            if (string.IsNullOrWhiteSpace(tmpRootPath))
            {
                inResponse(null, null);
                return;
            }
            // Starting maximum for the progress bar; each file batch below raises both the maximum
            // and the current value by one.
            var tmpMax = 51;
            var tmpCurrent = 0.0m;
            Task.Run(
                () =>
                {
                    inDataContainer.Event.UpdatedProgressBar(PrototypeData.NPC, (int) tmpCurrent, tmpMax,
                        "Dateien Laden");
                    new LogEntry("Laden der Dateien angefangen").Save();
                    try
                    {
                        // ReturnDaedalusFiles is lazy, so FileList fills only as this loop pulls
                        // paths from it.
                        foreach (var tmpList in ReturnDaedalusFiles(FileHelper.GetAllRelativeFilePaths(tmpRootPath), inDataContainer).Split(100))
                        {
                            tmpMax++;
                            foreach (var tmpItem in tmpList)
                                new LoadDaedalusFile(inDataContainer, tmpItem).Run();
                            inDataContainer.Event.UpdatedProgressBar(PrototypeData.NPC, (int) ++tmpCurrent, tmpMax,
                                "Dateien Analysieren");
                        }
                    }
                    catch (Exception inException)
                    {
                        // An exception in any file ends the whole load: it is logged, and the
                        // callback fires without the instance phase.
                        new LogEntry("Fehler beim  Laden: " + inException.Message).Save();
                        inResponse(null, null);
                        return;
                    }

                       
                    // Each instance file adds 0.2 to tmpCurrent below, so count / 5 extra steps
                    // let the bar reach its end; the decimal type keeps the 0.2 steps exact.
                    tmpMax += inDataContainer.InstanceDefinitionList.Count / 5;
                    inDataContainer.Event.UpdatedProgressBar(PrototypeData.NPC, (int) tmpCurrent, tmpMax,
                        "Instanzen Analysieren");
                    foreach (var tmpKeyValue in inDataContainer.InstanceDefinitionList)
                    {
                        foreach (var tmpDefToken in tmpKeyValue.Value)
                        {
                            if (tmpDefToken.IsInstanceDialog())
                            {
                                var tmpQuest = tmpDefToken.GetDialog();
                                // Dialogs are stored with the full path of the file that defines
                                // them.
                                inDataContainer.AddDialog(tmpQuest, tmpKeyValue.Key);
                            }

                            if (tmpDefToken.IsInstanceNPC(inDataContainer))
                            {
                                // NPCs are keyed by their uppercased character id, and TryAdd
                                // keeps the first NPC seen for a duplicate id.
                                var tmpNewChar = tmpDefToken.GetGothicChar(Path.GetFileName(tmpKeyValue.Key), inDataContainer);
                                tmpNewChar._instance = tmpDefToken;
                                inDataContainer.NPCs.TryAdd(tmpNewChar.CharacterId?.ToUpper(), tmpNewChar);
                            }
                        }

                        tmpCurrent += 0.2m;
                        // Progress is reported only when tmpCurrent reaches an odd whole number,
                        // which happens every tenth file. For example, starting from 2 it reaches
                        // 3.0 after five files and 5.0 after fifteen.
                        if (tmpCurrent%2 != 1)
                            continue;

                        inDataContainer.Event.UpdatedProgressBar(PrototypeData.NPC, (int) tmpCurrent, tmpMax,
                            "Instanzen Analysieren");
                    }

                    inResponse(null, null);
                });
        }
        private static IEnumerable<string> ReturnDaedalusFiles(IEnumerable<string> inFileList,
            RuntimeData inDataContainer)
        {
            // Each path is visited only once. When two paths share a file name, FileList keeps the
            // first path.
            foreach (var tmpPath in inFileList.Distinct())
            {
                var tmpFilename = Path.GetFileName(tmpPath)
                    .ToLower();
                if (!inDataContainer.FileList.ContainsKey(tmpFilename))
                    inDataContainer.FileList.Add(tmpFilename, tmpPath);

                // Only the Deadalus type is yielded, so .wav and .scr files are indexed by name
                // but not parsed.
                if (GetFileType(tmpPath).Type == GothicFileType.Deadalus)
                    yield return tmpPath;
            }
        }
        /// <summary>
        /// Runs on the caller's thread. The callback receives the total file count first and the
        /// number of processed files second, once per file. Items are keyed by their lowercased
        /// instance name, and the first definition wins.
        /// </summary>
        public static void LoadItems(RuntimeData inDataContainer, Action<int, int> inUpdateProgressBar)
        {
            var tmpMax = inDataContainer.InstanceDefinitionList.Count;
            var tmpCurrent = 0;
            foreach (var tmpKeyValue in inDataContainer.InstanceDefinitionList)
            {
                foreach (var tmpInstanceDef in tmpKeyValue.Value)
                {

                    if (tmpInstanceDef.IsInstanceItem(inDataContainer))
                    {
                        var tmpItem = tmpInstanceDef.GetItem(inDataContainer);
                        inDataContainer.Items.TryAdd(tmpInstanceDef.GetName().ToLower(), tmpItem);
                    }
                }
                tmpCurrent++;
                inUpdateProgressBar(tmpMax, tmpCurrent);
            }
        }

        private static void Queue_AlleAufgabenBeendetEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The extension is the text after the last dot, lowercased, so "Dia.D" gives "d", and a
        /// name without a dot is compared whole. An unknown extension yields a new default
        /// GothicFileInfo rather than null.
        /// </summary>
        public static GothicFileInfo GetFileType(string inFileName)
        {
            var tmpName = Path.GetFileName(inFileName);
            var tmpExtension = tmpName.ToLower()
                .Split('.')
                .Last();
            var tmpResult = FileInfos.FirstOrDefault(inItem => inItem.Extension == tmpExtension);
            return tmpResult ?? new GothicFileInfo();
        }

        /// <summary>
        /// Only these three extensions are recognised.
        /// </summary>
        private static List<GothicFileInfo> FileInfos => _fileInfos ?? (_fileInfos = new List<GothicFileInfo>
        {
            new GothicFileInfo {Extension = "wav", Type = GothicFileType.Audio},
            new GothicFileInfo {Extension = "d", Type = GothicFileType.Deadalus},
            new GothicFileInfo {Extension = "scr", Type = GothicFileType.Script}
        });
    }
}
