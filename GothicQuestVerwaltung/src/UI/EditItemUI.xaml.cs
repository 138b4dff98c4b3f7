/*
 * Edit window around an ItemDetails control named Item. The constructor fills the control and
 * remembers the item's Id. Saving replaces the stored entry in RuntimeData.Items with a clone
 * under the possibly changed Id, then raises the update event.
 */
using System.Windows;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.UI
{
    /// <summary>
    /// Interaktionslogik für EditItemUI.xaml
    /// </summary>
    public partial class EditItemUI : Window
    {
        private string _oldId;

        public EditItemUI()
        {
            InitializeComponent();
        }
        public EditItemUI(RuntimeData inData, GothicItem inCurrentItem, bool inEnabled = false)
        : this()
        {
            Item.InsertItemDetails(inData, inCurrentItem, inEnabled);
            _oldId = inCurrentItem.Id;
        }

        private void SaveItem(object sender, RoutedEventArgs e)
        {
            // Reading Item.CurrentItem copies the control contents into the item first. Removing
            // under the remembered Id keeps an Id change from leaving the old key behind.
            Item.RuntimeData.Items.TryRemove(_oldId, out _);
            if(Item.RuntimeData.Items.ContainsKey(Item.CurrentItem.Id))
            {
                Item.RuntimeData.Items.TryRemove(Item.CurrentItem.Id, out GothicItem item);
            }
            // A clone is stored, so further typing in this open window does not change the saved
            // item until the next save.
            Item.RuntimeData.Items.TryAdd(Item.CurrentItem.Id, Item.CurrentItem.Clone());
            // The new Id is remembered so that a second save removes the entry written by this
            // one.
            _oldId = Item.CurrentItem.Id;

            Item.RuntimeData.Event.UpdateItem(Item.CurrentItem);
        }
    }
}
