// Stand-in for the control library's tab control: selection and its SelectionChanged event.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
	public class RadSelectionChangedEventArgs : RoutedEventArgs
	{
		public IList RemovedItems { get; set; }
		public IList AddedItems { get; set; }
	}

	public class RadTabControl : ItemsControl
	{
		private object selectedItem;

		public event EventHandler<RadSelectionChangedEventArgs> SelectionChanged;

		public DataTemplate ContentTemplate { get; set; }

		// Setting the items selects the first.
		public override IEnumerable ItemsSource
		{
			get { return base.ItemsSource; }
			set
			{
				base.ItemsSource = value;
				this.SelectedItem = this.Items[0];
			}
		}

		// Set by a click on a tab.
		public object SelectedItem
		{
			get { return this.selectedItem; }
			set
			{
				var args = new RadSelectionChangedEventArgs
				{
					RemovedItems = this.selectedItem == null ? new object[0] : new[] { this.selectedItem },
					AddedItems = new[] { value }
				};
				this.selectedItem = value;
				this.SelectionChanged(this, args);
			}
		}
	}
}
