// Stand-in for the browser plug-in: starts the application, shows its page as text and turns typed lines into clicks and drags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.TreeView;
using TreeViewDragDropImprovements;

/// <summary>
/// Unlike the browser plug-in, which draws the page and takes mouse input, this host prints the
/// page as indented text, reads gestures from standard input and drains the dispatcher's queue
/// after each one.
/// </summary>
public class Host
{
	private static readonly string[] Views = { "leftTreeView", "listBox", "rightTreeView" };

	public Host()
	{
		new App().RaiseStartup();
		this.Page = (MainPage)Application.Current.RootVisual;
	}

	public MainPage Page { get; }

	private RadTabControl Tabs => (RadTabControl)this.Page.FindName("usageTab");

	public static void Main()
	{
		var host = new Host();
		Console.Write(host.Screen());
		for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			Console.Write(host.Run(line));
		}
		Application.Current.RaiseExit();
	}

	public string Screen()
	{
		var tabs = this.Tabs;
		var lines = tabs.Items.Cast<object>()
			.Select(tab => (tab == tabs.SelectedItem ? "* " : "  ") + new Binding { Path = tabs.DisplayMemberPath }.GetValue(tab))
			.ToList();
		lines.Add(Text(tabs.ContentTemplate, tabs.SelectedItem));
		foreach (var name in Views)
		{
			var view = (ItemsControl)this.Page.FindName(name);
			lines.Add(name + ":");
			lines.AddRange(Walk(view.ItemTemplate, view.Items, 1).Select(node => new string(' ', 2 * node.Depth) + node.Text));
		}
		return string.Join("\n", lines) + "\n";
	}

	// An exception that escapes the page is the application's to handle, as in the plug-in.
	public string Run(string line)
	{
		string said = null;
		try
		{
			said = this.Gesture(line);
		}
		catch (Exception exception) when (Application.Current.RaiseUnhandledException(exception))
		{
		}
		Deployment.Current.Dispatcher.Run();
		return this.Screen() + said;
	}

	private string Gesture(string line)
	{
		var tab = Regex.Match(line, @"^tab (\d+)$");
		var drag = Regex.Match(line, @"^drag (leftTreeView|listBox|rightTreeView): (.+) -> (leftTreeView|listBox|rightTreeView)(?:: (.+?)(?: (before|after|inside))?)?$");
		if (drag.Success)
		{
			return this.Drag(drag.Groups);
		}
		if (!tab.Success)
		{
			return "Not a gesture: " + line + "\n";
		}
		var number = int.Parse(tab.Groups[1].Value);
		if (number < 1 || number > this.Tabs.Items.Count)
		{
			return "There is no tab " + number + ".\n";
		}
		this.Tabs.SelectedItem = this.Tabs.Items[number - 1];
		return null;
	}

	// Selects the items in the source, sets where the pointer is over the target and drags.
	private string Drag(GroupCollection groups)
	{
		var source = (ItemsControl)this.Page.FindName(groups[1].Value);
		var destination = (ItemsControl)this.Page.FindName(groups[3].Value);
		var items = groups[2].Value.Split(", ").Select(text => Find(source, text)).ToList();
		var target = groups[4].Success ? Find(destination, groups[4].Value) : null;
		if (items.Contains(null) || groups[4].Success && target == null)
		{
			return "Nothing is named so there.\n";
		}
		var selected = source is RadTreeView tree ? tree.SelectedItems : ((ListBox)source).SelectedItems;
		selected.Clear();
		items.ForEach(item => selected.Add(item));
		var container = target == null ? destination : Container(destination, target);
		if (container is RadTreeViewItem treeViewItem)
		{
			// In the control library the pointer's place over the item sets this; here the typed
			// word does, and a line without one drops inside.
			treeViewItem.DropPosition = Enum.Parse<DropPosition>(groups[5].Success ? groups[5].Value : "inside", true);
		}
		var cue = RadDragAndDropManager.DoDragDrop(Container(source, items[0]), container).DragCue as TreeViewDragCue;
		return cue == null ? "No drag.\n" : "Cue: IsDropPossible=" + cue.IsDropPossible + ", DragActionContent=" + cue.DragActionContent + "\n";
	}

	// A list makes no containers: a drop on its item lands on the list.
	private static FrameworkElement Container(ItemsControl view, object item)
	{
		return view.ItemContainerGenerator.ContainerFromItem(item) ?? view;
	}

	private static object Find(ItemsControl view, string text)
	{
		return Walk(view.ItemTemplate, view.Items, 0).FirstOrDefault(node => node.Text == text).Item;
	}

	private static IEnumerable<(object Item, string Text, int Depth)> Walk(DataTemplate template, IEnumerable items, int depth)
	{
		foreach (var item in items)
		{
			yield return (item, Text(template, item), depth);
			if (template is HierarchicalDataTemplate hierarchical)
			{
				foreach (var node in Walk(template, (IEnumerable)hierarchical.ItemsSource.GetValue(item), depth + 1))
				{
					yield return node;
				}
			}
		}
	}

	private static string Text(DataTemplate template, object item)
	{
		return ((Binding)((TextBlock)template.Content).Text).GetValue(item).ToString();
	}
}
