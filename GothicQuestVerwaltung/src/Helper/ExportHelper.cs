/*
 * Builds an HTML table of a character's voice lines with their recording status, and finds which
 * script file defines a named instance. GetHTML walks each quest of the character and takes the
 * function behind the quest's first answer. It reads that quest's script file and adds one row for
 * each dialogue output that has a speaker or listener and a function name. A row is marked done
 * when a matching .wav name is in RuntimeData.FileList, which LoadGothicDataHelper fills with
 * lowercased file names.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CoRGEngine.Data;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.Helper
{
    public static class ExportHelper
    {
        public static string GetHTML(GothicCharacter inChar, RuntimeData inRuntimeData)
        {
            var tmpSB = new StringBuilder();
            tmpSB.Append("<html>");
            tmpSB.Append(
                "<head>\r\n<style>\r\n.done { background-color: green; }\r\n.open { background-color: red; }\r\n</style>\r\n</head>");
            tmpSB.Append("<body><h1>Sprachfiles:</h1><br><table border='1' width='100%'>");
            tmpSB.Append(
                "<tr><td bgcolor='green' align='center' width='200'><font color='#FFFFFF' size = '20'>Sprecher:</font></td><td bgcolor='green' align='center' width='200'><font color='#FFFFFF' size = '20'>Zuhörer:</font></td><td bgcolor='green' align='center' width='400'><font color='#FFFFFF' size = '20'>Dateiname:</font></td><td bgcolor='green' align='center'><font color='#FFFFFF' size = '20'>Text:</font></td><td bgcolor='green' align='center'><font color='#FFFFFF' size = '20'>Status:</font></td></tr>");

            // Quests for which GetFunction returns null are skipped and add no rows.
            foreach (var tmpList in inRuntimeData.GetQuests(inChar).ToList())
            {
                var tmpFunc = inRuntimeData.GetFunction(tmpList.Answers.FirstOrDefault()?.TextId);
                if (tmpFunc == null)
                    continue;
                // The file is read once per quest and then searched for every output line of that
                // quest; the stored path is relative to the Gothic installation folder.
                var tmpPath = inRuntimeData.QuestPathList[tmpList];

                var tmpContent = File.ReadAllLines(
                    Path.Combine(Settings.Instance().GothicPath, tmpPath),
                    GothicDataHelper.Encoding);
                foreach (var tmpElement in GothicDataHelper.ReturnAIOutputStrings(tmpFunc, inRuntimeData)
                    .SelectMany(inItem => inItem))
                    if (tmpElement.From != null || tmpElement.To != null)
                        if (tmpElement.FunctionName != null)
                        {
                            var tmpFunctionName = tmpElement.FunctionName?.Trim('"').ToLower();

                            // The status compares the unquoted, lowercased name plus ".wav" with
                            // the FileList keys, which are lowercased file names, so "DIA_X_01"
                            // matches dia_x_01.wav.
                            var tmpState = inRuntimeData.FileList.ContainsKey(tmpFunctionName + ".wav");
                            // From is checked first, and To is used only when From is null; the
                            // outer condition guarantees To is non-null in that case. When the NPC
                            // speaks, the character's name goes in the speaker column and "Held"
                            // in the listener column, and the reverse otherwise.
                            var tmpNpcSpeaks = tmpElement.From?.ContainsKey(PrototypeData.NPCHuman) ?? !tmpElement.To.ContainsKey(PrototypeData.NPCHuman);
                            tmpSB.Append("<tr>");
                            tmpSB.Append("<td>");
                            if (!tmpNpcSpeaks)
                                tmpSB.Append("Held");
                            else
                                tmpSB.Append(inChar.Name);
                            tmpSB.Append("</td>");
                            tmpSB.Append("<td>");
                            if (tmpNpcSpeaks)
                                tmpSB.Append("Held");
                            else
                                tmpSB.Append(inChar.Name);
                            tmpSB.Append("</td>");
                            tmpSB.Append("<td>");
                            tmpSB.Append(tmpFunctionName);
                            tmpSB.Append("</td>");
                            tmpSB.Append("<td>");
                            // The search uses FunctionName as returned, before the quotes are
                            // trimmed. The text after the first "//", with its leading slashes
                            // removed, becomes the cell, so AI_Output(self, other, "X_01");
                            // //Hallo gives "Hallo". A line without a comment gives an empty cell,
                            // and when no line matches nothing is appended.
                            var tmpLine = tmpContent.FirstOrDefault(inItem => inItem.Contains(tmpElement.FunctionName));
                            if (!string.IsNullOrWhiteSpace(tmpLine))
                                tmpLine = tmpLine.IndexOf("//") < 0 ? "" : tmpLine.Substring(tmpLine.IndexOf("//")).TrimStart('/');
                            tmpSB.Append(tmpLine);
                            tmpSB.Append("</td>");
                            // The cell class selects the green or red background defined in the
                            // style block in the head.
                            tmpSB.Append("<td class=\"" + (tmpState ? "done" : "open") + "\">");
                            tmpSB.Append("</td>");
                            tmpSB.Append("</tr>");
                        }
            }

            tmpSB.Append("</table></body></html>");
            return tmpSB.ToString();
        }

        public static void AddReplaceInstance(RuntimeData inData, string inName, string inInstanceText)
        {
            // The name is lowercased so the match against each definition's lowercased name
            // ignores case; a null name becomes empty.
            inName = inName?.ToLower() ?? "";
            var tmpFilePath = "";
            // The first file in InstanceDefinitionList that holds a definition with this name
            // wins; when none matches, the method returns with tmpFilePath still empty.
            foreach (var tmpKeyValuePair in inData.InstanceDefinitionList)
                if (tmpKeyValuePair.Value.Any(inItem => inItem.GetName().ToLower() == inName))
                {
                    tmpFilePath = tmpKeyValuePair.Key;
                    break;
                }

            if (string.IsNullOrEmpty(tmpFilePath))
                return;
        }
    }
}
