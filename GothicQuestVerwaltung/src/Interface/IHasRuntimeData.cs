/*
 * Declares a settable RuntimeData object, which HelpControl reads from the window that hosts it.
 */
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.Interface
{
	public interface IHasRuntimeData
	{
		RuntimeData RuntimeData
		{
			get; set;
		}
	}
}
