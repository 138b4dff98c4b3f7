/*
 * Carries a text together with the From and To parameter dictionaries and the function name set at
 * construction; Text and StopDialog are left for callers to fill.
 */
using System.Collections.Generic;

namespace GothicQuestVerwaltung.Model
{
	public class AIOutput
	{
		public AIOutput(Dictionary<string, object> inFrom, Dictionary<string, object> inTo, string inFunctionName)
		{
			this.From = inFrom;
			this.To = inTo;
			this.FunctionName = inFunctionName;
		}

		public string Text { get; set; }

		public Dictionary<string, object> From { get; set; }

		public Dictionary<string, object> To { get; set; }

		public string FunctionName { get; set; }

		public bool StopDialog { get; set; }
	}
}
