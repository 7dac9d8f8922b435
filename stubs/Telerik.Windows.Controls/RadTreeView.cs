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

		// Added first, so these run before the page's own handlers.
		public RadTreeView()
		{
			RadDragAndDropManager.AddDragQueryHandler(this, this.OnDragQuery);
			RadDragAndDropManager.AddDropQueryHandler(this, this.OnDropQuery);
			RadDragAndDropManager.AddDropInfoHandler(this, this.OnDropInfo);
			this.AddHandler(RadDragAndDropManager.DragInfoEvent, new EventHandler<DragDropEventArgs>(this.OnDragInfo), false);
		}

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

		// Drags the selected items, or the dragged item alone when it is not selected.
		private void OnDragQuery(object sender, DragDropQueryEventArgs e)
		{
			if (e.Options.Status == DragStatus.DragQuery)
			{
				var item = ((RadTreeViewItem)e.Options.Source).Item;
				var payload = this.SelectedItems.Contains(item) ? this.SelectedItems.Cast<object>().ToList() : new List<object> { item };
				var cue = new TreeViewDragCue { ItemTemplate = this.ItemTemplate };
				cue.SetSafeItemsSource(payload);
				e.Options.Payload = payload;
				e.Options.DragCue = cue;
			}
			e.QueryResult = true;
			e.Handled = true;
		}

		private void OnDropQuery(object sender, DragDropQueryEventArgs e)
		{
			e.QueryResult = !(e.Options.Destination is RadTreeViewItem target) || target.IsDropPossible((IEnumerable)e.Options.Payload);
			e.Handled = true;
		}

		// Left unhandled, so the page's own DropInfo handlers still run.
		private void OnDropInfo(object sender, DragDropEventArgs e)
		{
			var options = e.Options;
			var target = options.Destination as RadTreeViewItem;
			if (options.Status != DragStatus.DropComplete)
			{
				((TreeViewDragCue)options.DragCue).IsDropPossible = options.Status == DragStatus.DropPossible;
			}
			else if (!this.IsPreviewHandled(ref target) && target?.IsDropPossible((IList)options.Payload) != false)
			{
				var payload = (IList)options.Payload;
				if ((options.Source as RadTreeViewItem)?.ParentTreeView == this)
				{
					this.Remove(payload);
				}
				// Read again: a PreviewDragEnded handler may have changed it.
				var position = target == null ? DropPosition.Inside : target.DropPosition;
				var parent = target == null ? this : position == DropPosition.Inside ? target.Item : this.ParentOf(target.Item, this);
				var collection = this.Children(parent);
				var index = position == DropPosition.Inside ? collection.Count : collection.IndexOf(target.Item) + (position == DropPosition.After ? 1 : 0);
				foreach (var item in payload)
				{
					collection.Insert(index++, item);
				}
			}
		}

		// The drag from this tree ended: unless the drop landed in this tree, its items leave it.
		private void OnDragInfo(object sender, DragDropEventArgs e)
		{
			var target = e.Options.Destination as RadTreeViewItem;
			if (e.Options.Destination != this && target?.ParentTreeView != this && !this.IsPreviewHandled(ref target))
			{
				this.Remove((IList)e.Options.Payload);
			}
		}

		// A handler may point the drop at another item, which must not be one of those dropped.
		private bool IsPreviewHandled(ref RadTreeViewItem target)
		{
			var args = new RadTreeViewDragEndedEventArgs { TargetDropItem = target, DropPosition = target == null ? DropPosition.Inside : target.DropPosition };
			this.PreviewDragEnded?.Invoke(this, args);
			target = args.TargetDropItem;
			return args.Handled;
		}

		private void Remove(IList items)
		{
			foreach (var item in items)
			{
				this.Children(this.ParentOf(item, this)).Remove(item);
			}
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
