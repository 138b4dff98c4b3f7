/*
 * Shows a label with a help button that appears or hides when the hosting window's runtime data
 * raises HelpChangedEvent. The window must implement IHasRuntimeData; the control subscribes when
 * loaded and unsubscribes when the window closes. Clicking the button opens the HelpLink file from
 * a FAQ folder beside the entry assembly, then turns help off through HelpChanged(false).
 */
using System;
using System.Windows;

using System.ComponentModel;
using GothicQuestVerwaltung.Interface;
using GothicQuestVerwaltung.Model;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Reflection;


namespace GothicQuestVerwaltung.UI.Parts
{
	/// <summary>
	/// Interaktionslogik für helpcontrol.xaml
	/// </summary>
	public partial class HelpControl : UserControl
	{
		public HelpControl(string inHelpLink) : this()
		{
			HelpLink = inHelpLink;
		}

		public HelpControl()
		{
			InitializeComponent();
			// The button starts hidden until the event reports true.
			VisibleChanged(false);
			Loaded += HelpControl_Loaded;
		}

		private void HelpControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Window.GetWindow is only reliable after Loaded, which is why the subscription waits
			// for this event.
			var window = Window.GetWindow(this);
			(window as IHasRuntimeData).RuntimeData.Event.HelpChangedEvent += VisibleChanged;
			window.Closing += FormClosing;
		}

		public string Text
		{
			get => TextLabel.Content?.ToString();
			set => TextLabel.Content = value;
		}

		public string HelpLink
		{
			get;
			set;
		}

		private void FormClosing(object sender, CancelEventArgs e)
		{
			(Window.GetWindow(this) as IHasRuntimeData).RuntimeData.Event.HelpChangedEvent -= VisibleChanged;
		}

		private void VisibleChanged(bool inVisibility)
		{
			if(inVisibility)
			{
				HelpButton.Visibility = Visibility.Visible;
			}
			else
			{
				// Hidden rather than Collapsed, so the button keeps its layout space and the label
				// does not shift.
				HelpButton.Visibility = Visibility.Hidden;
			}
		}

		private void HelpButtonClicked(object sender, RoutedEventArgs e)
		{
			// HelpLink "quests.html" resolves to the entry assembly's folder plus
			// "FAQ\quests.html".
			var link = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "FAQ", HelpLink);

			var path = "file://" + link;
			var browserPath = GetDefaultBrowserPath();
			// When no browser is found, the shell opens the file with its associated program.
			if (browserPath == null)
				Process.Start(link);
			else
				Process.Start(browserPath,"\"" + path + "\"");

			var window = Window.GetWindow(this);
			(window as IHasRuntimeData).RuntimeData.Event.HelpChanged(false);
		}
		/// <summary>
		/// Follows the http UserChoice ProgId to its shell\open\command default value, then
		/// lower-cases it, strips quotes and cuts it after the last ".exe". A command such as
		/// "...\browser.exe" --flag %1 becomes ...\browser.exe, and null is returned when any
		/// registry step is missing.
		/// </summary>
		private static string GetDefaultBrowserPath()
		{
			using (var userChoiceKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
			{
				if (userChoiceKey != null)
				{
					object progIdValue = userChoiceKey.GetValue("Progid");
					if (progIdValue != null)
					{
						var path = progIdValue.ToString() + @"\shell\open\command";
						using (var pathKey = Registry.ClassesRoot.OpenSubKey(path))
						{
							if (pathKey != null)
							{
								string browserPath = pathKey.GetValue(null).ToString().ToLower().Replace("\"", "");
								if (!browserPath.EndsWith(".exe"))
								{
									browserPath = browserPath.Substring(0, browserPath.LastIndexOf(".exe", StringComparison.Ordinal) + ".exe".Length);
								}
								return browserPath;
							}
						}
					}
				}
			}
			return null;
		}
	}
}
