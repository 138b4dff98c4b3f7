/*
 * Holds everything loaded from the scripts: NPCs, items, functions, constants, variables,
 * prototypes, instance definitions, files and quests with their dialog paths, plus the core
 * function handlers. Lookups of items, functions and handlers ignore case, while NPC keys are
 * compared exactly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using CoRGEngine.Data;

using static DaedalusParser;

namespace GothicQuestVerwaltung.Model
{
	public class RuntimeData
	{
		public ConcurrentDictionary<string, GothicCharacter> NPCs { get; } = new ConcurrentDictionary<string, GothicCharacter>();

		public ConcurrentDictionary<string, GothicItem> Items { get; } = new ConcurrentDictionary<string, GothicItem>(StringComparer.OrdinalIgnoreCase);

		public ConcurrentDictionary<string, FunctionDefContext> Functions { get; } = new ConcurrentDictionary<string, FunctionDefContext>(StringComparer.OrdinalIgnoreCase);

		public ConcurrentDictionary<string, Action<Dictionary<string, object>, List<object>>> CoreFunctions { get; } = new ConcurrentDictionary<string, Action<Dictionary<string, object>, List<object>>>(StringComparer.OrdinalIgnoreCase);

		public ConcurrentDictionary<string, string> Constants { get; } = new ConcurrentDictionary<string, string>();

		public ConcurrentDictionary<string, string> GlobalTypeDict { get; } = new ConcurrentDictionary<string, string>();

		public ConcurrentDictionary<string, string> GlobalVariables { get; } = new ConcurrentDictionary<string, string>();

		public PrototypeData Prototypes { get; private set; } = new PrototypeData();

		public InstanceDefinitionDictionary InstanceDefinitionList { get; } = new InstanceDefinitionDictionary();

		public Dictionary<string, string> FileList { get; } = new Dictionary<string, string>();

		public Dictionary<Quest, string> QuestPathList { get; } = new Dictionary<Quest, string>();

		public Events Event { get; } = new Events();

		public void AddFunction(string inName, FunctionDefContext inFunction, string inFileName)
		{
			// TryAdd keeps the first function stored under a name; a later one with the same name,
			// in any case, is dropped.
			this.Functions.TryAdd(inName, inFunction);
		}

		public void AddDialog(Quest inQuest, string inPath)
		{
			this.QuestPathList[inQuest] = inPath;
		}

		public IEnumerable<Quest> GetQuests(GothicCharacter inCharacter)
		{
			// Character ids match without regard to case, and the filter is evaluated anew on each
			// enumeration.
			return this.QuestPathList.Keys.Where(inItem => string.Equals(inItem.CharacterId, inCharacter.CharacterId, StringComparison.OrdinalIgnoreCase));
		}

		public FunctionDefContext GetFunction(string inName)
		{
			// The null check comes first because ConcurrentDictionary.TryGetValue throws on a null
			// key.
			if (inName == null || !this.Functions.TryGetValue(inName, out var tmpFunction))
			{
				return null;
			}

			return tmpFunction;
		}

		public void Clear()
		{
			// CoreFunctions and Event are not cleared, so registered handlers remain after a
			// reload.
			this.NPCs.Clear();
			this.Items.Clear();
			this.Functions.Clear();
			this.Constants.Clear();
			this.GlobalTypeDict.Clear();
			this.GlobalVariables.Clear();
			// Prototypes has a private setter and is replaced by a new instance instead of being
			// cleared.
			this.Prototypes = new PrototypeData();
			this.InstanceDefinitionList.Clear();
			this.FileList.Clear();
			this.QuestPathList.Clear();
		}
	}
}
