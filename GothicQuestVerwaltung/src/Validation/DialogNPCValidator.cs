/*
 * Checks each loaded quest's character id against the loaded NPCs and yields one message per NPC
 * that is missing.
 */
using System.Collections.Generic;

using GothicQuestVerwaltung.Interface;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.Validation
{
    /// <summary>
    /// Reports every dialog whose NPC is not among the loaded NPCs
    /// </summary>
    public class DialogNPCValidator : IValidateData
    {
        public string Text => "Dialoge ohne bekannten NPC";

        public IEnumerable<Message> Validate(RuntimeData inRuntimeData)
        {
            foreach (var tmpQuest in inRuntimeData.QuestPathList.Keys)
            {
                // NPC keys are stored in upper case, so the id is upper-cased first; a null id
                // becomes empty text and is reported.
                if (!inRuntimeData.NPCs.ContainsKey(tmpQuest.CharacterId?.ToUpper() ?? ""))
                {
                    yield return new Message($"Dialog {tmpQuest.Id}: NPC {tmpQuest.CharacterId} nicht gefunden");
                }
            }
        }
    }
}
