/*
 * One slot of a daily routine: start and end hour and minute, a location and a function name, with
 * Start and End exposed as hh:mm text for display.
 */
namespace GothicQuestVerwaltung.Model
{
	public class DayRoutinePart
	{
		public int TimeHourStart { get; set; }
		public int TimeMinuteStart { get; set; }

		
		public int TimeHourEnd { get; set; }
		public int TimeMinuteEnd { get; set; }

		[UIDescription("Standort",3)]
		public string Location { get; set; }
		public string FunctionName { get; set; }

		/// <summary>
		/// The format pads each part to two digits: hour 8 and minute 5 give "08:05".
		/// </summary>
		[UIDescription("Start", 1)]
		public string Start { get => $"{this.TimeHourStart:00}:{this.TimeMinuteStart:00}"; }
		[UIDescription("Ende", 2)]
		public string End { get => $"{this.TimeHourEnd:00}:{this.TimeMinuteEnd:00}"; }
	}
}
