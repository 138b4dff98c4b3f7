/*
 * Names one routine function and holds its parts; the list reference is fixed, but its contents
 * can be changed.
 */
using System.Collections.Generic;

namespace GothicQuestVerwaltung.Model
{
	public class FullDayRoutine
	{
		public string FunctionName { get; set; }
		public List<DayRoutinePart> Routine { get; } = new List<DayRoutinePart>();
	}
}
