// Stand-in for the browser plug-in: starts the application, shows its page as text and turns typed lines into clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using TreeViewDragDropImprovements;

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
