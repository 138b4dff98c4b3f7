/*
 * A toggle button that opens its assigned ContextMenu below itself when clicked. IsChecked is
 * bound to the menu's IsOpen, so the button looks pressed exactly while the menu is open. The
 * menu's DataContext is copied from the button both when a menu is assigned and whenever the
 * button's DataContext changes, because a ContextMenu does not inherit it through the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace GothicQuestVerwaltung.UI.Parts
{
	public class DropDownButton : ToggleButton
	{
		public DropDownButton()
		{
			var isOpenBinding = new Binding("Menu.IsOpen") { Source = this };
			SetBinding(IsCheckedProperty, isOpenBinding);

			DataContextChanged += (sender, args) =>
			{
				if (Menu != null)
				{
					Menu.DataContext = DataContext;
				}
			};
		}


		public ContextMenu Menu
		{
			get => (ContextMenu)GetValue(MenuProperty);
			set => SetValue(MenuProperty, value);
		}

		public static readonly DependencyProperty MenuProperty = DependencyProperty.Register("Menu", typeof(ContextMenu), typeof(DropDownButton), new UIPropertyMetadata(null, OnMenuChanged));

		/// <summary>
		/// Copies the DataContext only at the moment of assignment; later changes arrive through
		/// the DataContextChanged handler.
		/// </summary>
		private static void OnMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var source = (DropDownButton)d;
			((ContextMenu)e.NewValue).DataContext = source.DataContext;
		}

		/// <summary>
		/// The base is not called, so the button does not toggle itself or raise Click; its checked
		/// state comes only from the binding.
		/// </summary>
		protected override void OnClick()
		{
			if (Menu != null)
			{
				Menu.PlacementTarget = this;
				Menu.Placement = PlacementMode.Bottom;
				Menu.IsOpen = true;
			}
		}
	}
}
