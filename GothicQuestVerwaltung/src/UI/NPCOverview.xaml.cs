/*
 * Main window that lists loaded NPCs with a text filter, shows the selected character's parameters
 * and day routines, runs the active validators and exports a character as HTML. RuntimeData must
 * be assigned before the window loads; the list is a live projection of RuntimeData.NPCs, so a
 * reload clears that data, refills it through LoadGothicDataHelper and then refreshes the view.
 * Progress events carry an identifier, and only NPC ones update this window's bar, always through
 * the Dispatcher. The game path is saved to Settings on close, before each load and after a folder
 * is chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using DataAccess;

using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.UI
{
	public partial class NPCOverview : Window
	{
		#region Properties

		/// <summary>
		/// Public field set by whoever opens the window; NPCOverview_Loaded reads its NPCs and
		/// Event, so it must be non-null before Loaded fires.
		/// </summary>
		public RuntimeData RuntimeData;
		/// <summary>
		/// Last clicked character; it stays null until the first click, and ExportNPCDialog checks
		/// for that.
		/// </summary>
		private GothicCharacter CurrentlySelected = null;

		#endregion Properties

		#region Public Functions

		public NPCOverview()
		{
			this.InitializeComponent();

			this.Loaded += this.NPCOverview_Loaded;
		}

		/// <summary>
		/// The path box is filled before any autoload, because LoadData_CLicked first saves the
		/// box's text and would otherwise store an empty path. The ItemsSource is a lazy Select
		/// over the NPC entries, so refreshing the view after a reload shows the new characters
		/// without reassigning the source.
		/// </summary>
		private void NPCOverview_Loaded(object sender, RoutedEventArgs e)
		{
			this.InizialiseData();
			this.lvUsers.ItemsSource = RuntimeData.NPCs.Select(inItem => inItem.Value);

			CollectionViewSource.GetDefaultView(this.lvUsers.ItemsSource).Filter = this.UserFilter;

			this.Closing += this.ProgrammEnded;
			RuntimeData.Event.ProgressBarUpdated += this.Event_UpdateProgressBar;

			if (Settings.Instance().Autoload)
			{
				this.LoadData_CLicked(sender, e);
			}
		}

		/// <summary>
		/// Dispatcher.Invoke moves the update onto the UI thread, so this handler also works when
		/// raised from the validation tasks.
		/// </summary>
		private void Event_UpdateProgressBar(string inProgressBarIdentifier, int inCurrent, int inMax, string inDescription)
		{
			if (inProgressBarIdentifier != PrototypeData.NPC)
			{
				return;
			}

			this.Dispatcher.Invoke(() =>
			{
				this.Progress.Maximum = inMax;
				this.Progress.Value = inCurrent;
				this.ProgressLabel.Content = inDescription;
			});
		}

		/// <summary>
		/// An empty filter shows every character. Otherwise a character with neither a Name nor a
		/// CharacterId is hidden, and one is shown when either field contains the filter text,
		/// ignoring case; a null field gives a null index, which compares as false. For example,
		/// the filter "die" keeps a character named Diego.
		/// </summary>
		private bool UserFilter(object item)
		{
			if (String.IsNullOrEmpty(this.txtFilter.Text))
			{
				return true;
			}

			if (string.IsNullOrEmpty((item as GothicCharacter).Name + (item as GothicCharacter).CharacterId))
			{
				return false;
			}

			if ((item as GothicCharacter).CharacterId?.IndexOf(this.txtFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}

			return (item as GothicCharacter).Name?.IndexOf(this.txtFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// The filter runs only when the view refreshes, so each keystroke forces a refresh.
		/// </summary>
		private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
		{
			CollectionViewSource.GetDefaultView(this.lvUsers.ItemsSource).Refresh();
		}

		public void InizialiseData()
		{
			this.PathInput.Text = Settings.Instance().GothicPath;
		}

		/// <summary>
		/// Also called directly with null arguments as a plain save of the path box.
		/// </summary>
		private void ProgrammEnded(object sender, CancelEventArgs e)
		{
			Settings.Instance().GothicPath = this.PathInput.Text;
			Settings.Instance().Save();
		}

		/// <summary>
		/// The button stays disabled until GothicDataLoaded enables it again, so this button cannot
		/// start a second load in the meantime. The path is saved first, then RuntimeData is
		/// emptied, and GothicDataLoaded is passed to the loader as its completion callback.
		/// </summary>
		private void LoadData_CLicked(object sender, EventArgs e)
		{
			this.Load.IsEnabled = false;
			this.ProgrammEnded(null, null);

			this.RuntimeData.Clear();

			this.InizialiseData();

			LoadGothicDataHelper.LoadGothicData(this.RuntimeData, this.GothicDataLoaded);
		}

		/// <summary>
		/// Resets the bar to 0 of 10 with an empty label, then on the UI thread refreshes the list
		/// to show the loaded NPCs and enables Load again.
		/// </summary>
		private void GothicDataLoaded(object sender, EventArgs e)
		{
			this.Event_UpdateProgressBar(PrototypeData.NPC, 0, 10, "");

			this.Dispatcher.Invoke(() =>
				{
					CollectionViewSource.GetDefaultView(this.lvUsers.ItemsSource).Refresh();
					this.Load.IsEnabled = true;
				});
		}

		/// <summary>
		/// Runs before the selection changes; a click on the row that is already selected is
		/// skipped, so its details are not rebuilt.
		/// </summary>
		public void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ListViewItem item = sender as ListViewItem;
			if (item == null || item.IsSelected)
			{
				return;
			}

			this.CurrentlySelected = item.Content as GothicCharacter;

			// Builds the detail rows from the character's parsed instance; each name and value
			// pair becomes one row of userDetails.
			Dictionary<string, object> tmpParams = FunctionCaller.Create(this.CurrentlySelected._instance, this.RuntimeData);

			this.userDetails.ItemsSource = tmpParams.ToList();

			this.RoutinePanel.Children.Clear();
			this.RoutinePanel.RowDefinitions.Clear();

			// Routines are sorted by how many parts they have, fewest first, and laid out three to
			// a row.
			List<FullDayRoutine> tmpRoutinesList = GothicCharacterHelper.GetAllDayRoutine(this.CurrentlySelected, this.RuntimeData)
				.OrderBy(inItem => inItem.Routine.Count)
				.ToList();

			int RowCount = 3;

			// Integer division gives Count / 3 + 1 rows: 7 routines give 3 rows, 6 routines also
			// give 3 with the last row empty, and no routines give 1.
			for (int i = 0; i <= tmpRoutinesList.Count / RowCount; i++)
			{
				this.RoutinePanel.RowDefinitions.Add(new RowDefinition());
			}

			int j = 0;
			foreach (FullDayRoutine inRoutine in tmpRoutinesList)
			{
				Grid grid = UIHelper.CreateNamesList(inRoutine.Routine, inRoutine.FunctionName);
				// Routine j goes to column j % 3 and row j / 3, so the fifth routine (j = 4) lands
				// in column 1, row 1.
				Grid.SetColumn(grid, j % RowCount);
				Grid.SetRow(grid, j / RowCount);
				j++;
				this.RoutinePanel.Children.Add(grid);
			}
		}

		/// <summary>
		/// Each active validator runs in its own task, so the method returns before any validator
		/// finishes and results arrive in completion order.
		/// </summary>
		private void Validation_CLicked(object sender, RoutedEventArgs e)
		{
			List<Message> tmpFullList = new List<Message>();

			this.Event_UpdateProgressBar(PrototypeData.NPC, 5, 100, "Validieren");

			foreach (ValidatorSettings tmpValidator in new DataAccess.DataCollection<ValidatorSettings>())
			{
				if (tmpValidator.IsActive)
				{
					System.Threading.Tasks.Task.Run(() =>
					{
						List<Message> tmpList = new List<Message>();
						foreach (Message inError in tmpValidator.Instance.Validate(this.RuntimeData))
						{
							tmpList.Add(inError);
						}

						// tmpFullList is shared by all tasks but touched only inside
						// Dispatcher.Invoke, so appends happen one at a time on the UI thread; a
						// fresh copy is assigned each time so the grid shows the added messages.
						this.Dispatcher.Invoke(() =>
						{
							tmpFullList.AddRange(tmpList);
							this.ValidationResult.ItemsSource = tmpFullList.ToList();
						});
						// Each finished validator resets the bar to 0 of 5 with no label, even
						// while others are still running.
						this.Event_UpdateProgressBar(PrototypeData.NPC, 0, 5, "");
					});
				}
			}
		}

		private void ShowSettingsEvent(object sender, RoutedEventArgs e)
		{
			new SettingsUI(this.RuntimeData).Show();
		}

		/// <summary>
		/// Writes to SpeechExportPath with the character id as the file name, replacing any file
		/// already there, then opens the file with Process.Start.
		/// </summary>
		private void ExportNPCDialog(object sender, RoutedEventArgs e)
		{
			if (this.CurrentlySelected == null)
			{
				MessageBox.Show("Bitte zuerst einen Character auswählen");
				return;
			}
			string tmpExportedHTML = ExportHelper.GetHTML(this.CurrentlySelected, this.RuntimeData);
			string tmpPath = Path.Combine(Settings.Instance().SpeechExportPath, this.CurrentlySelected.CharacterId + ".html");

			File.WriteAllText(tmpPath, tmpExportedHTML);

			System.Diagnostics.Process.Start(tmpPath);
		}

		private void ShowItemWindow(object sender, RoutedEventArgs e)
		{
			new ItemOverview(this.RuntimeData).Show();
		}

		/// <summary>
		/// The dialog starts at the current path, or at the user's Documents folder when the box is
		/// empty; only an OK result changes the path and saves it.
		/// </summary>
		private void SavePathSettingsEvent(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

			folderBrowserDialog.SelectedPath = string.IsNullOrEmpty(this.PathInput.Text) ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) : this.PathInput.Text;

			System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();

			if (result == System.Windows.Forms.DialogResult.OK)
			{
				this.PathInput.Text = folderBrowserDialog.SelectedPath;
				this.ProgrammEnded(null, null);
			}
		}

		#endregion Public Functions
	}
}
