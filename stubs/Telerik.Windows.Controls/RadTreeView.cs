// Stand-in for the control library's tree view: its items' containers, its drag and drop and its drag cue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.TreeView;

namespace Telerik.Windows.Controls.TreeView
{
	public enum DropPosition
	{
		Before,
		After,
		Inside
	}

	public class TreeViewDragCue : ItemsControl
	{
		public bool IsDropPossible { get; set; }
		public object DragActionContent { get; set; }
		public object DragTooltipContent { get; set; }

		public void SetSafeItemsSource(IEnumerable items)
		{
			this.ItemsSource = items;
		}
	}
}

namespace Telerik.Windows.Controls
{
	public class HierarchicalDataTemplate : DataTemplate
	{
		public Binding ItemsSource { get; set; }
	}

	public class RadTreeViewDragEndedEventArgs : RadRoutedEventArgs
	{
		public RadTreeViewItem TargetDropItem { get; set; }
		public DropPosition DropPosition { get; set; }
	}

	public class RadTreeViewItem : FrameworkElement
	{
		public object Item { get; set; }
		public RadTreeView ParentTreeView { get; set; }
		public int Level => this.Parent is RadTreeViewItem parent ? parent.Level + 1 : 0;

		// Where the pointer is over this item.
		public DropPosition DropPosition { get; set; }

		// False when this item is dragged or lies under a dragged one.
		public bool IsDropPossible(IEnumerable payload)
		{
			for (var item = this; item != null; item = item.Parent as RadTreeViewItem)
			{
				if (payload.Cast<object>().Contains(item.Item))
				{
					return false;
				}
			}
			return true;
		}
	}

	public class RadTreeView : ItemsControl
	{
		private readonly Dictionary<object, RadTreeViewItem> containers = new Dictionary<object, RadTreeViewItem>();

		public event EventHandler<RadTreeViewDragEndedEventArgs> PreviewDragEnded;

		public bool IsDragDropEnabled
		{
			set
			{
				RadDragAndDropManager.SetAllowDrag(this, value);
				RadDragAndDropManager.SetAllowDrop(this, value);
			}
		}

		public SelectionMode SelectionMode { get; set; }
		public IList SelectedItems { get; } = new List<object>();

		// The line between items is not drawn here.
		public void HideBetweenItemsDragCue()
		{
		}

		// One container per item, put under its item's present parent, since items move.
		protected override FrameworkElement ContainerFromItem(object item)
		{
			var parent = this.ParentOf(item, this);
			if (!this.containers.TryGetValue(item, out var container))
			{
				container = this.containers[item] = new RadTreeViewItem { Item = item, ParentTreeView = this };
			}
			container.Parent = parent == this ? this : this.ContainerFromItem(parent);
			return container;
		}

		// The tree stands for the parent of its roots.
		private IList Children(object parent)
		{
			return parent == this ? this.Items : (IList)((HierarchicalDataTemplate)this.ItemTemplate).ItemsSource.GetValue(parent);
		}

		private object ParentOf(object item, object parent)
		{
			foreach (var child in this.Children(parent))
			{
				var found = child == item ? parent : this.ParentOf(item, child);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
