/*
 * Settings window that binds the validator list and the dialog export path from the Settings
 * singleton and writes changes back. A blank export path is replaced with the system temp folder
 * and saved at once, so exports have a folder to write to. Checking a validator's box saves the
 * matching validator row, and choosing a folder updates the path and saves it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.UI
{
	public partial class SettingsUI : Window
	{
		public RuntimeData RuntimeData;

		public SettingsUI(RuntimeData inRuntimeData)
		{
			this.RuntimeData = inRuntimeData;
			this.InitializeComponent();

			this.ValidationGrid.ItemsSource = Settings.Instance().ValidationList;
			this.DialogSavePath.Text = Settings.Instance().SpeechExportPath;

			if (string.IsNullOrWhiteSpace(this.DialogSavePath.Text))
			{
				this.DialogSavePath.Text = Path.GetTempPath();
				this.SaveSettingsEvent(null, null);
			}
		}

		/// <summary>
		/// Returns the same Settings.Instance() object that the handlers use.
		/// </summary>
		public Settings Settings
		{
			get => Settings.Instance();
		}

		/// <summary>
		/// The checkbox's Tag is compared with each validator's Text, which creates that
		/// validator's instance if needed, and every validator that matches is saved.
		/// </summary>
		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;

			foreach (ValidatorSettings tmpObj in this.ValidationGrid.ItemsSource)
			{
				if (tmpObj.Text == checkBox.Tag)
				{
					tmpObj.Save();
				}
			}
		}

		/// <summary>
		/// Also called with null arguments from the constructor and the folder picker as a plain
		/// save.
		/// </summary>
		private void SaveSettingsEvent(object sender, RoutedEventArgs e)
		{
			Settings.Instance().SpeechExportPath = DialogSavePath.Text;
			Settings.Instance().Save();
		}

		private void OpenFolderSelection(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

			// Starts at the current path, or at the user's Documents folder when the box is empty;
			// only an OK result changes the path.
			folderBrowserDialog.SelectedPath = string.IsNullOrEmpty(this.DialogSavePath.Text) ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) : this.DialogSavePath.Text;

			System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();

			if (result == System.Windows.Forms.DialogResult.OK)
			{
				this.DialogSavePath.Text = folderBrowserDialog.SelectedPath;
				this.SaveSettingsEvent(null, null);
			}
		}
	}
}
