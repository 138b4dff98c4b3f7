using System.Collections.Generic;

using static DaedalusParser;

namespace GothicQuestVerwaltung.Model
{
	/// <summary>
	/// Instance definitions by file path; the parts of one file add to the same list
	/// </summary>
	public class InstanceDefinitionDictionary : Dictionary<string, List<InstanceDefContext>>
	{
		/// <summary>
		/// Hides the base Add: a known path gets the new instances appended instead of a
		/// duplicate-key exception. Calls made through a Dictionary reference still reach the base
		/// Add.
		/// </summary>
		public new void Add(string inPath, List<InstanceDefContext> inInstances)
		{
			if (this.TryGetValue(inPath, out var tmpInstances))
			{
				tmpInstances.AddRange(inInstances);
				return;
			}

			base.Add(inPath, inInstances);
		}
	}
}
