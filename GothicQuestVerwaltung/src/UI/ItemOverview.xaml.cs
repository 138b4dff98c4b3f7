/*
 * A window that lists items with a text filter and a details pane. The constructor loads items on
 * a background task, reports progress through the Dispatcher, and binds the list once loading
 * ends. Clicking an entry shows it in a lazily created ItemDetails; the edit event opens an
 * EditItemUI on a clone. A save there raises ItemUpdated, which refreshes the list and reloads the
 * selection. The subscription is removed when the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading.Tasks;
using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.UI
{
    /// <summary>
    /// Interaktionslogik für ItemOverview.xaml
    /// </summary>
    public partial class ItemOverview : Window
    {
        public RuntimeData RuntimeData;

        private GothicItem CurrentlySelected;

        ItemDetails Details { get; set; }

        public ItemOverview(RuntimeData inData)
        {
            RuntimeData = inData;
            InitializeComponent();
            RuntimeData.Event.ItemUpdated += ItemUpdated;
            // Unsubscribing on close stops the shared event from keeping this window alive and
            // calling into it.
            Closed += (sender, e) => RuntimeData.Event.ItemUpdated -= ItemUpdated;
            Task.Run(() =>
            {

                LoadGothicDataHelper.LoadItems(RuntimeData, UpdateProgressBar);
                this.Dispatcher.Invoke(() =>
                {
                    // Only the first 50 values, in dictionary order, are bound. The filter narrows
                    // just these, so a matching item beyond them is never shown.
                    ItemList.ItemsSource = RuntimeData.Items.Select(inItem => inItem.Value).Take(50);
                    CollectionViewSource.GetDefaultView(ItemList.ItemsSource).Filter = UserFilter;
                });
            });
        }       
        /// <summary>
        /// An empty filter shows everything. Otherwise an item passes when its Id or Name contains
        /// the text, ignoring case: "sw" matches the Name "Sword".
        /// </summary>
        private bool UserFilter(object item)
        {
            if (String.IsNullOrEmpty(txtFilter.Text))
                return true;
            else
            {
                // With both Id and Name null, the concatenation is empty and the item is excluded.
                if (String.IsNullOrEmpty((item as GothicItem).Name + (item as GothicItem).Id))
                {
                    return false;
                }

                if ((item as GothicItem).Id?.IndexOf(txtFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
                return (item as GothicItem).Name?.IndexOf(txtFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
            if (item == null)
                return;
            // Clicking an entry that is already selected does nothing.
            if (item.IsSelected)
            {
                return;

            }
            // The details pane is created on the first selection. CurrentlySelected is still null
            // at that point, so the control starts empty and is filled just below.
            if (CurrentlySelected == null)
            {
                Details = new ItemDetails(RuntimeData, CurrentlySelected, false);

                MainGrid.Children.Add(Details);
                Grid.SetColumn(Details, 1);

            }
            CurrentlySelected = item.Content as GothicItem;
            Details.CurrentItem = CurrentlySelected;
        }
        public void UpdateProgressBar(int inMax, int inCurrent)
        {
            // Invoke blocks the loading task until the UI thread has applied the update.
            this.Dispatcher.Invoke(() =>
            {
                if (Progress != null)
                {
                    Progress.Maximum = inMax;
                    Progress.Value = inCurrent;
                }
            });
        }

        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ItemList.ItemsSource != null)
                CollectionViewSource.GetDefaultView(ItemList.ItemsSource).Refresh();
        }

        private void ItemUpdated(GothicItem inItem)
        {
            if (ItemList.ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(ItemList.ItemsSource).Refresh();
            }
            // The selection is fetched again by Id, so the details show the clone that the edit
            // window stored. If the edit changed the Id, the old key no longer exists and the
            // details keep the previous object.
            if (CurrentlySelected != null && RuntimeData.Items.TryGetValue(CurrentlySelected.Id, out var tmpItem))
            {
                CurrentlySelected = tmpItem;
                Details.CurrentItem = CurrentlySelected;
            }
        }

        private void OpenItemForEditEvent(object sender, MouseButtonEventArgs e)
        {
            // The dialog works on a clone, so the item shown here stays untouched until the dialog
            // saves.
            var dialog = new EditItemUI(RuntimeData, Details.CurrentItem.Clone(), true);
           
            dialog.Show();
        }
    }
}
