using System.Windows.Controls;

namespace GothicQuestVerwaltung.UI.Parts
{
	/// <summary>
	/// Interaktionslogik für HelpControlButton.xaml
	/// </summary>
	public partial class HelpControlButton : Button
	{
		public HelpControlButton()
		{
			// Loads the content and styling declared in HelpControlButton.xaml.
			InitializeComponent();
		}
	}
}
