/*
 * Collects prototype definitions from parsed files and answers which parent a name derives from. A
 * lowercase name-to-parent lookup is built lazily on the first ResolvePrototype or SearchPrototype
 * call, so definitions passed to AddRange after that call are not included. Both queries lowercase
 * their input and walk the chain one parent at a time. The static fields hold lowercase base names
 * for callers to compare against.
 */
using static DaedalusParser;
using GothicQuestVerwaltung.Helper;
using System;
using System.Collections.Generic;

namespace GothicQuestVerwaltung.Model
{
    public class PrototypeData
    {
        public static string NPCHuman = "npc_default";

        public static string NPC = "c_npc";

        public static string Item = "c_item";

        public static string Spell = "c_spell";

        public static string Dialog = "c_info";

        private Dictionary<string, string> _nameReference;

        private List<PrototypeDefContext> _prototypeDefinitionList = new List<PrototypeDefContext>();

        /// <summary>
        /// Adds a list of prototype definitions to check for
        /// </summary>
        /// <param name="inDefinitionList">List of prototype definitions of different parse files</param>
        public void AddRange(List<PrototypeDefContext> inDefinitionList)
        {
            _prototypeDefinitionList.AddRange(inDefinitionList);
        }

        public string ResolvePrototype(string inName)
        {
            inName = inName?.ToLower() ?? "";

            if (_nameReference == null)
            {
                LoadReference();
            }

            // The walk follows parents until a name has no entry. For example, with pc_hero mapped
            // to npc_default and npc_default mapped to c_npc, resolving "PC_Hero" returns "c_npc".
            // A name without an entry comes back lowercased, and null comes back as "".
            while (_nameReference.TryGetValue(inName, out string result))
            {
                inName = result;
            }

            return inName;
        }

        /// <summary>
        /// Checks if given instance is defined by a specified prototype parent
        /// </summary>
        public bool SearchPrototype(string inName, string inSearch)
        {
            inName = inName?.ToLower() ?? "";
            inSearch = inSearch?.ToLower() ?? "";

            // A name equal to the search term matches at once, even if it has no prototype entry.
            if (inSearch == inName)
            {
                return true;
            }

            if (_nameReference == null)
            {
                LoadReference();
            }

            while (_nameReference.TryGetValue(inName, out string result))
            {
                inName = result;
                if (inSearch == inName)
                {
                    return true;
                }
            }

            return false;
        }

        private void LoadReference()
        {
            _nameReference = new Dictionary<string, string>();

            foreach (var prototype in _prototypeDefinitionList)
            {
                string name = prototype.nameNode().GetText()?.ToLower();
                // Prototypes with an empty name are skipped.
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string value = prototype.referenceNode().GetText()?.ToLower() ?? "";
                // Add throws if two prototypes share a name, and the comparison ignores case
                // because both names are lowercased.
                _nameReference.Add(name, value);
            }
        }
    }
}
