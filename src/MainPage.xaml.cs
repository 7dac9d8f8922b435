/*
 * Demonstrates drag-and-drop configurations between a ListBox and two tree views, one example per
 * tab. The constructor fills each control with its own sample collection and builds the tab list.
 * Each tab carries optional Load and Unload actions that attach and detach its handlers. On a
 * selection change, deselected tabs are unloaded before selected ones are loaded, so a new example
 * must pair every subscription in Load with the matching removal in Unload.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.TreeView;
using System.Collections.Generic;
using System.Windows;

namespace TreeViewDragDropImprovements
{
	public partial class MainPage : UserControl
	{
		public MainPage()
		{
			// Sets the movement needed before a press starts a drag to 2; it is set before
			// InitializeComponent so it applies from the first drag.
			RadDragAndDropManager.DragStartThreshold = 2;
			InitializeComponent();

			// Each control gets its own GetItems call, so the three collections never share item
			// objects at start.
			this.listBox.ItemsSource = MyViewModel.GetItems("ListBox Item");
			this.leftTreeView.ItemsSource = MyViewModel.GetItems("Left Item");
			this.rightTreeView.ItemsSource = MyViewModel.GetItems("Right Item");

			this.usageTab.SelectionChanged += this.usageTab_SelectionChanged;
			this.usageTab.ItemsSource = new List<UsageExample> 
			{
				new UsageExample { Title = "1. Default", Description = "No events are handled. This is how DragDrop works if you do not do anything about it."},
				new UsageExample { Title = "2. Handle Preview", Description = "Handles the PreviewDrop on the left TreeView. " +
					"This means that dropping in the same TreeView should have no result. " +
					"Dropping from right to left should remove items from the right. Moving items from left to right should 'copy' items. " +
					"Please note that one and the same item should not appear in a TreeView twice because then the selection and some of its methods will stop working as expected. " +
					"Sometimes it is best to create real copies of the items.",
					Load = () => leftTreeView.PreviewDragEnded += this.HandlePreviewDragEnded,
					Unload = () => leftTreeView.PreviewDragEnded -= this.HandlePreviewDragEnded},
				new UsageExample { Title = "3. Drop to List", Description = "Shows how the ListBox can modify the DragCue to give the user feedback. This DragCue was created by the TreeView.",
					Load = () => {
						// The query handler accepts the ListBox as a drop destination; the info
						// handler restyles the cue and performs the add when the drop completes.
						RadDragAndDropManager.AddDropQueryHandler(listBox, OnDropQuery);
						RadDragAndDropManager.AddDropInfoHandler(listBox, OnListBoxDropInfo);
					},
					Unload = () =>
					{
						RadDragAndDropManager.RemoveDropQueryHandler(listBox, OnDropQuery);
						RadDragAndDropManager.RemoveDropInfoHandler(listBox, OnListBoxDropInfo);
					}},
				new UsageExample { Title = "4. Drag from List", Description = "Shows how the ListBox can create the TreeView DragCue so that it will have consistent DragDrop look. The DragCue is just a visual helper, the effect of the DragDrop will be the same even if no DragCue is used.",
					Load = () =>
					{
						// Lets the ListBox start drags of its own, supplying the payload and a
						// tree-style cue.
						RadDragAndDropManager.AddDragQueryHandler(listBox, OnListBoxDragQuery);	
					},
					Unload = () =>
					{
						RadDragAndDropManager.RemoveDragQueryHandler(listBox, OnListBoxDragQuery);
					}},
				new UsageExample { Title = "5. Root Drop (Bug)", Description = "Dropping an item before or after the root items of the TreeView on the left is forbidden. " +
						"This only works correclty for DragDrop inside the same TreeView. We have not told the Source of the DragDrop that DragDrop has not actually occured and was not possible in the first place. " +
						"Here we check the DropPosition of the TreeViewItem in the DropInfo handler and its Level (to determine whether it is root). " + 
						"The DropInfo event is only used for giving visual feedback, see next example for better implementetion.",
						Load = () =>
						{
							// The preview handler cancels the tree's own drop around roots, while
							// the info handler only changes the cue, so other drag sources are not
							// told the drop failed.
							leftTreeView.PreviewDragEnded += this.OnLeftTreeViewPreviewDragEnded;
							RadDragAndDropManager.AddDropInfoHandler(leftTreeView, OnLeftTreeViewDropInfo);
						},
						Unload = () =>
						{
							leftTreeView.PreviewDragEnded -= this.OnLeftTreeViewPreviewDragEnded;
							RadDragAndDropManager.RemoveDropInfoHandler(leftTreeView, OnLeftTreeViewDropInfo);
						}}
						,
				new UsageExample { Title = "6. Root Drop (OK)", Description = "This example behvaes as the one before but it corectly handles the DropQuery event and this tells both the TreeView and the drop source that Drop there is not actually possible. " +
						"Please note that the DragEndPreview event is not handled, because the TreeView will not receive a DropComplete status at all if we cancel the DragDrop like so. " +
						"Please note how we register for already handled events to override the TreeView's decision. " + 
						"If you like, you can also sync the DragDrop directly with the DragSource and notify it in a different way that the drop is not possible. This way though you use the Dragdrop mechanics to cancel the Drop.",
						Load = () =>
						{
							// The trailing true registers for events already marked handled, so
							// this runs after the tree view has answered the query and can
							// override its answer.
							leftTreeView.AddHandler(RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(this.OnLeftTreeViewDropQuery), true);
						},
						Unload = () =>
						{
							// Delegates with the same target and method compare equal, so this new
							// instance still detaches the one added in Load.
							leftTreeView.RemoveHandler(RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(this.OnLeftTreeViewDropQuery));
						}},
				new UsageExample { Title = "7. Drop Inside", Description = "Here the TreeView on the left allows only dropping items inside other items. " +
					"This shows how the DropPosition can be altered to change where the drop occurs. Also, if you combine it withthe previos example you can see how you can enable dropping inside the root items, but not around them. " +
					"It shows how the case of dropping an item in the TreeView needs to be handled seperately in this case.",
					Load = () =>
					{
						leftTreeView.PreviewDragEnded += this.DropInsidePreview;
						RadDragAndDropManager.AddDropInfoHandler(leftTreeView, OnDropInsideTreeViewDropInfo);
					},
					Unload = () =>
					{
						leftTreeView.PreviewDragEnded -= this.DropInsidePreview;
						RadDragAndDropManager.RemoveDropInfoHandler(leftTreeView, OnDropInsideTreeViewDropInfo);
					}}
			};
		}

		/// <summary>
		/// Marking the preview handled stops the left tree from applying the drop itself.
		/// </summary>
		private void HandlePreviewDragEnded(object sender, RadTreeViewDragEndedEventArgs e)
		{
			e.Handled = true;
		}

		private void OnDropQuery(object sender, DragDropQueryEventArgs e)
		{
			// Only the destination query is answered; source and drag queries pass through
			// unchanged.
			if (e.Options.Status == DragStatus.DropDestinationQuery)
			{
				e.QueryResult = true;
				e.Handled = true;
			}
		}

		private void OnListBoxDropInfo(object sender, DragDropEventArgs e)
		{
			// The cast yields null for any other cue type, in which case only the DropComplete
			// branch has an effect.
			var cue = e.Options.DragCue as TreeViewDragCue;
			if (e.Options.Status == DragStatus.DropPossible)
			{
				if (cue != null)
				{
					cue.IsDropPossible = true;
					cue.DragActionContent = "Drop in ListBox";
					cue.DragTooltipContent = null;
				}
			}
			if (e.Options.Status == DragStatus.DropImpossible)
			{
				if (cue != null)
				{
					cue.IsDropPossible = false;
					cue.DragActionContent = null;
					cue.DragTooltipContent = null;
				}
			}
			// On completion, the payload items themselves, not copies, are appended to the
			// destination control's ItemsSource list.
			if (e.Options.Status == DragStatus.DropComplete)
			{
				var payload = e.Options.Payload as IEnumerable;
				IList destinationCollection = null;
				if (e.Options.Destination is ItemsControl)
				{
					destinationCollection = ((ItemsControl)e.Options.Destination).ItemsSource as IList;
				}
				foreach (var item in payload)
				{
					destinationCollection.Add(item);
				}
			}
		}

		private void OnListBoxDragQuery(object sender, DragDropQueryEventArgs e)
		{
			if (e.Options.Status == DragStatus.DragQuery)
			{
				e.QueryResult = true;
				e.Handled = true;
				// The selection is snapshotted into a list, so later selection changes do not
				// alter the payload.
				var payload = this.listBox.SelectedItems.Cast<object>().ToList();
				e.Options.Payload = payload;
				e.Options.ArrowCue = RadDragAndDropManager.GenerateArrowCue();

				var cue = new TreeViewDragCue();
				// The cue shows the payload with the ListBox's item template and starts as
				// drop-impossible until a destination reports otherwise.
				cue.SetSafeItemsSource(payload);
				cue.ItemTemplate = listBox.ItemTemplate;
				cue.IsDropPossible = false;
				e.Options.DragCue = cue;
			}
			// Answering the source query true lets the drop go ahead from the ListBox side.
			if (e.Options.Status == DragStatus.DropSourceQuery)
			{
				e.QueryResult = true;
				e.Handled = true;
			}
		}

		private void OnLeftTreeViewPreviewDragEnded(object sender, RadTreeViewDragEndedEventArgs e)
		{
			// The tree's built-in drop is cancelled only for a position other than Inside on a
			// Level 0 item. Drops inside a root or on deeper items still run.
			if (e.TargetDropItem != null
							&& e.TargetDropItem.Level == 0
							&& e.DropPosition != DropPosition.Inside)
			{
				e.Handled = true;
			}

		}

		private void OnLeftTreeViewDropInfo(object sender, DragDropEventArgs e)
		{
			var treeViewItem = e.Options.Destination as RadTreeViewItem;
			var cue = e.Options.DragCue as TreeViewDragCue;
			// The destination is the tree itself when the pointer is over empty space. That case,
			// or a root with a position other than Inside, marks the cue impossible. The
			// IsDropPossible check stops a cue that is already rejected from being relabelled at
			// root level.
			if (e.Options.Destination is RadTreeView || 
				(treeViewItem.Level == 0 
				&& cue.IsDropPossible 
				&& treeViewItem.DropPosition != DropPosition.Inside))
			{
				cue.IsDropPossible = false;
				cue.DragActionContent = "Cannot drop around the roots, but you can drop in them.";
				cue.DragTooltipContent = null;
			}
		}

		private void OnLeftTreeViewDropQuery(object sender, DragDropQueryEventArgs e)
		{
			var treeViewItem = e.Options.Destination as RadTreeViewItem;
			if (e.Options.Destination is RadTreeView ||
				(treeViewItem.Level == 0 && treeViewItem.DropPosition != DropPosition.Inside))
			{
				// Setting QueryResult false, without marking the event handled, vetoes the drop
				// for both the source and the tree. Other cases keep the tree's own answer.
				e.QueryResult = false;
			}
		}

		/// <summary>
		/// Redirects a drop before the left tree applies it: a drop on empty space targets the last
		/// root's container, and a drop beside an item of this tree becomes an inside drop.
		/// </summary>
		private void DropInsidePreview(object sender, RadTreeViewDragEndedEventArgs e)
		{
			// A drop on empty tree space goes inside the last root, as the drag cue shows.
			if (e.TargetDropItem == null)
			{
				var treeView = sender as RadTreeView;
				// With five roots, index Count - 1 is 4, the last root.
				e.TargetDropItem = treeView.ItemContainerGenerator.ContainerFromIndex(treeView.Items.Count - 1) as RadTreeViewItem;
			}
			else if (e.DropPosition != DropPosition.Inside
				&& e.TargetDropItem.ParentTreeView == sender)
			{
				// The ParentTreeView check limits this rewrite to items of this same tree.
				e.TargetDropItem.DropPosition = DropPosition.Inside;
			}
		}

		private void OnDropInsideTreeViewDropInfo(object sender, DragDropEventArgs e)
		{
			// Mirrors DropInsidePreview for feedback: the item under the pointer, or the last root
			// over empty space, is forced Inside and the cue is updated to match.
			var treeViewItem = e.Options.Destination as RadTreeViewItem;
			var cue = e.Options.DragCue as TreeViewDragCue;
			RadTreeView treeView = null;
			if (treeViewItem == null)
			{
				treeView = e.Options.Destination as RadTreeView;
				treeViewItem = treeView.ItemContainerGenerator.ContainerFromIndex(treeView.Items.Count - 1) as RadTreeViewItem;

				if (treeViewItem == null)
				{
					// If no container comes back for the last root, nothing is retargeted and the
					// cue keeps its state.
					return;
				}
			}

			treeView = treeViewItem.ParentTreeView;

			if (treeViewItem != null
				&& cue.IsDropPossible
				&& treeViewItem.DropPosition != DropPosition.Inside)
			{
				treeViewItem.DropPosition = DropPosition.Inside;

				var payload = e.Options.Payload as IEnumerable;
				// Possibility is checked after the position change, so it judges an inside drop.
				bool canDropIn = treeViewItem.IsDropPossible(payload);

				if (canDropIn)
				{
					// Hides the between-items line, which would contradict an inside drop.
					treeView.HideBetweenItemsDragCue();
					cue.DragActionContent = "Drop in";
				}
				else
				{
					cue.IsDropPossible = false;
					cue.DragActionContent = null;
					cue.DragTooltipContent = null;
				}
			}
		}

		private void usageTab_SelectionChanged(object sender, RoutedEventArgs e)
		{
			// The routed event is cast to the selection-changed args to reach RemovedItems and
			// AddedItems.
			var args = e as RadSelectionChangedEventArgs;

			foreach (var removedTab in args.RemovedItems.Cast<UsageExample>())
			{
				// Load and Unload are optional; the Default example has neither.
				if (removedTab.Unload != null)
				{
					removedTab.Unload();
				}
			}

			foreach (var tab in args.AddedItems.Cast<UsageExample>())
			{
				if (tab.Load !=null)
				{
					tab.Load();
				}
			}
		}
	}
}
