/*
 * A labelled path box with a browse button that selects a folder, or a file when Extensions holds
 * a dialog filter. Edits noticed on a keyboard focus change, dialog results and drops all go
 * through PathUpdated, which raises PathChangedEvent only when the text differs from _oldPath, the
 * last reported value. Setting Path from code normally raises nothing. The title text and help
 * link are forwarded to the inner Title control.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using WinForms = System.Windows.Forms;

namespace GothicQuestVerwaltung.UI.Parts
{
	public partial class PathSelector : UserControl
	{
		private string _extensions;
		/// <summary>
		/// The last path reported to listeners or set from code; it suppresses duplicate events.
		/// </summary>
		private string _oldPath;

		public PathSelector()
		{
			InitializeComponent();
		}
		public PathSelector(string inPath) : this()
		{
			Path = inPath;
		}

		public string HelpLink
		{
			get => Title.HelpLink;
			set => Title.HelpLink = value;
		}

		public string Text
		{
			get => Title.Text;
			set => Title.Text = value;
		}
		public string ButtonText
		{
			get => SelectFolder.Content?.ToString();
			set => SelectFolder.Content = value;
		}
		/// <summary>
		/// Text such as "120" sets a 120-pixel label column, and text that cannot be parsed is
		/// ignored.
		/// </summary>
		public string TextWidth
		{
			get => TextWidthColumn.Width.Value.ToString();
			set
			{
				if(double.TryParse(value,out var width))
				{
					TextWidthColumn.Width = new GridLength(width);
				}
			}
		}
		
		public string Path
		{
			get => PathText.Text;
			set
			{
				PathText.Text = value;
				// An empty path is replaced by DefaultPath's result, which is reported as a change
				// against the previous _oldPath.
				if(string.IsNullOrEmpty(PathText.Text))
				{
					PathText.Text = DefaultPath?.Invoke();
					PathUpdated();
				}
				_oldPath = Path;
			}
		}
		/// <summary>
		/// Also switches the button caption between "Pfad" and "Datei", overwriting any ButtonText
		/// set earlier.
		/// </summary>
		public string Extensions
		{
			get => _extensions;
			set
			{
				_extensions = value;
				if(string.IsNullOrEmpty(_extensions))
				{
					ButtonText = "Pfad";
				}
				else
				{
					ButtonText = "Datei";
				}
			}
		}
		public Func<string> DefaultPath
		{
			get;
			set;
		}

		private void OpenFolderSelection(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(Extensions))
			{
				var folderDialog = new WinForms.FolderBrowserDialog();
				folderDialog.SelectedPath = Path;
				if (folderDialog.ShowDialog() == WinForms.DialogResult.OK)
				{
					PathText.Text = folderDialog.SelectedPath;
					PathUpdated();
				}
			}
			else
			{
				// The dialog opens in the current path's folder when a path is set.
				var fileDialog = new WinForms.OpenFileDialog() { FileName = Path, Filter = Extensions, InitialDirectory = string.IsNullOrEmpty(Path) ? "" : System.IO.Path.GetDirectoryName(Path) };
				if (fileDialog.ShowDialog() == WinForms.DialogResult.OK)
				{
					PathText.Text = fileDialog.FileName;
					PathUpdated();
				}
			}
		}

		public delegate void PathChanged(PathSelector inSender);
		public event PathChanged PathChangedEvent;

		private void SaveSettingsEvent(object sender, KeyboardFocusChangedEventArgs e)
		{
			PathUpdated();
		}
		/// <summary>
		/// Raises the event only for a real change, then records the new value.
		/// </summary>
		private void PathUpdated()
		{
			if(_oldPath == Path)
			{
				return;
			}
			PathChangedEvent?.Invoke(this);

			_oldPath = Path;
		}

		private void SomethingDropped(object sender, DragEventArgs e)
		{
			var files = (string[])e.Data.GetData(DataFormats.FileDrop);
			// Only a single dropped item is accepted. In folder mode it must be an existing
			// directory, and in file mode an existing file; the Extensions filter is not applied
			// to drops.
			if (files?.Length == 1)
			{
				var file = files[0];
				if (string.IsNullOrEmpty(Extensions))
				{
					if (Directory.Exists(file))
					{
						PathText.Text = file;
						PathUpdated();
						e.Handled = true;
					}
				}
				else
				{
					if (File.Exists(file))
					{
						PathText.Text = file;
						PathUpdated();
						e.Handled = true;
					}
				}
			}
		}
	}
}
