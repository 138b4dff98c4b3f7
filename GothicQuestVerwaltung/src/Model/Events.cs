/*
 * Groups three events, each raised through a method that first checks for subscribers, so raising
 * one with no listeners does nothing. Handlers run synchronously on the raising thread, which is
 * why NPCOverview switches to the UI thread itself inside its progress handler.
 */
namespace GothicQuestVerwaltung.Model
{
	public class Events
	{
		/// <summary>
		/// The identifier lets each listener ignore progress bars it does not own.
		/// </summary>
		public delegate void UpdateProgressBarEvent(string inProgressBarIdentifier, int inCurrent, int inMax, string inDescription);

		public event UpdateProgressBarEvent ProgressBarUpdated;

		public void UpdatedProgressBar(string inProgressBarIdentifier, int inCurrent, int inMax, string inDescription)
		{
			if (this.ProgressBarUpdated != null)
			{
				this.ProgressBarUpdated.Invoke(inProgressBarIdentifier, inCurrent, inMax, inDescription);
			}
		}

		public delegate void ItemUpdatedEvent(GothicItem inItem);

		public event ItemUpdatedEvent ItemUpdated;

		public void UpdateItem(GothicItem inItem)
		{
			if (this.ItemUpdated != null)
			{
				this.ItemUpdated.Invoke(inItem);
			}
		}

		public delegate void HelpChangedEventHandler(bool inVisibility);

		public event HelpChangedEventHandler HelpChangedEvent;

		public void HelpChanged(bool inVisibility)
		{
			if (this.HelpChangedEvent != null)
			{
				this.HelpChangedEvent.Invoke(inVisibility);
			}
		}
	}
}
