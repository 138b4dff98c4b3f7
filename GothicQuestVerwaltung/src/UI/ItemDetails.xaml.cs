/*
 * A form that shows one item's fields in text and combo boxes and, when enabled, writes edits
 * back. Setting CurrentItem fills the controls. Reading it first copies the control values into
 * the same item object, so reading the property is how edits are committed. The combo boxes list
 * every distinct main flag and material currently found in RuntimeData.Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.UI
{
    /// <summary>
    /// Interaktionslogik für ItemDetails.xaml
    /// </summary>
    public partial class ItemDetails : UserControl
    {
        /// <summary>
        /// The getter changes _item as a side effect, and it does so only when the form is enabled.
        /// </summary>
        public GothicItem CurrentItem
        {
            get
            {
                GetControlValues();
                return _item;
            }
            set
            {
                _item = value;
                SetControlValues();
            }
        }
        public RuntimeData RuntimeData;
        private GothicItem _item;
        private bool Enabled { get; set; }


        public ItemDetails()
        {
            InitializeComponent();
        }
        public ItemDetails(RuntimeData inData, GothicItem inCurrentItem, bool inEnabled = false)
        : this()
        {
            InsertItemDetails(inData, inCurrentItem, inEnabled);
        }

        /// <summary>
        /// RuntimeData must be assigned before CurrentItem. The setter fills the combo boxes from
        /// RuntimeData.Items and would fail on a null RuntimeData.
        /// </summary>
        public void InsertItemDetails(RuntimeData inData, GothicItem inCurrentItem, bool inEnabled = false)
        {
            RuntimeData = inData;
            Enabled = inEnabled;
            CurrentItem = inCurrentItem;
            UpdateEnabled();
        }

        /// <summary>
        /// Only children that are Controls are toggled. Other elements in MainGrid, and controls
        /// nested inside a panel, keep their state.
        /// </summary>
        private void UpdateEnabled()
        {
            foreach (UIElement child in MainGrid.Children)
            {
                if (child is Control)
                {
                    (child as Control).IsEnabled = Enabled;
                }
            }
        }
        private void SetControlValues()
        {
            // A null item, such as a details view created before any selection, leaves the
            // controls as they are.
            if(_item==null)
            {
                return;
            }

            TbxId.Text = _item.Id;
            TbxName.Text = _item.Name;
            TbxValue.Text = _item.Value;
            TbxDescription.Text = _item.Description;
            // Both option lists are rebuilt from all stored items each time an item is shown, so
            // newly saved values appear the next time an item is displayed.
            SetItems(CbxMainflag.Items, AvailableMainFlags.OrderBy(inItem => inItem));
            CbxMainflag.SelectedValue = _item.Mainflag;
            TbxFlags.Text = _item.Flags;
            TbxVisual.Text = _item.Visual;
            SetItems(CbxMaterial.Items, AvailableMaterials.OrderBy(inItem => inItem));
            CbxMaterial.Text = _item.Material;
            TbxScemeName.Text = _item.ScemeName;
            TbxWear.Text = _item.Wear;
            TbxEffect.Text = _item.Effect;
            TbxInv_rotx.Text = _item.Inv_rotx;
            TbxInv_roty.Text = _item.Inv_roty;
            TbxInv_rotz.Text = _item.Inv_rotz;
        }

        private void SetItems(System.Windows.Controls.ItemCollection items, IEnumerable<string> orderedEnumerable)
        {
            items.Clear();
            foreach (var item in orderedEnumerable)
            {
                items.Add(item);
            }
        }

        /// <summary>
        /// Distinct runs before null is mapped to "". A null and an empty flag therefore give two
        /// "" entries: ["a", null, ""] becomes ["a", "", ""].
        /// </summary>
        public List<string> AvailableMainFlags => RuntimeData.Items.Values.Select(inItem => inItem.Mainflag).Distinct().Select(inItem => inItem ?? "").ToList();

        public List<string> AvailableMaterials => RuntimeData.Items.Values.Select(inItem => inItem.Material).Distinct().Select(inItem => inItem ?? "").ToList();

        private void GetControlValues()
        {
            if(_item==null)
            {
                return;
            }
            // When the form is disabled, the item is returned unchanged and the control contents
            // are ignored.
            if(!Enabled)
            {
                return;
            }

            _item.Id = TbxId.Text;
            _item.Name = TbxName.Text;
            _item.Value = TbxValue.Text;
            _item.Description = TbxDescription.Text;
            // With no selection, Mainflag becomes null rather than an empty string.
            _item.Mainflag = CbxMainflag.SelectedValue?.ToString();
            _item.Flags = TbxFlags.Text;
            _item.Visual = TbxVisual.Text;
            _item.Material = CbxMaterial.Text;
            _item.ScemeName = TbxScemeName.Text;
            _item.Wear = TbxWear.Text;
            _item.Effect = TbxEffect.Text;
            _item.Inv_rotx = TbxInv_rotx.Text;
            _item.Inv_roty = TbxInv_roty.Text;
            _item.Inv_rotz = TbxInv_rotz.Text;
        }
    }
}
