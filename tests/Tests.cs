using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TreeViewDragDropImprovements;
using Xunit;

// One class: a test here swaps Console.Error, so none may run beside another.
public class Tests
{
	private readonly Host host = new Host();

	private static string Tree(string name)
	{
		return string.Concat(Enumerable.Range(1, 5).Select(n => $"  {name} {n}\n" + string.Concat(Enumerable.Range(0, 5).Select(i => $"    {name} {n}'s {i}\n"))));
	}

	[Fact]
	public void StartShowsTheTabsAndTheViews()
	{
		var screen = this.host.Screen();
		Assert.StartsWith("* 1. Default\n  2. Handle Preview\n  3. Drop to List\n  4. Drag from List\n  5. Root Drop (Bug)\n  6. Root Drop (OK)\n  7. Drop Inside\nNo events are handled.", screen);
		var list = string.Concat(Enumerable.Range(1, 5).Select(n => $"  ListBox Item {n}\n"));
		Assert.EndsWith("\nleftTreeView:\n" + Tree("Left Item") + "listBox:\n" + list + "rightTreeView:\n" + Tree("Right Item"), screen);
	}

	[Fact]
	public void TabSelectsAndRefusesAMissingTab()
	{
		Assert.StartsWith("  1. Default\n  2. Handle Preview\n* 3. Drop to List\n", this.host.Run("tab 3"));
		var screen = this.host.Run("tab 9");
		Assert.Contains("* 3. Drop to List\n", screen);
		Assert.EndsWith("There is no tab 9.\n", screen);
	}

	[Fact]
	public void GetItemsDatesAndPricesAsItsCommentsSay()
	{
		var root = (MyViewModel)((ItemsControl)this.host.Page.FindName("leftTreeView")).Items[2];
		var child = (MyViewModel)root.RelatedItems[2];
		Assert.Equal(("Left Item 3", 300.03, DateTime.Today.AddDays(-3)), (root.Title, root.Price, root.DateCreated));
		Assert.Equal(("Left Item 3's 2", 300.05, DateTime.Today.AddDays(-5)), (child.Title, child.Price, child.DateCreated));
	}

	[Fact]
	public void UnhandledExceptionIsReportedAfterTheHandlerReturns()
	{
		var error = new StringWriter();
		Console.SetError(error);
		Assert.True(Application.Current.RaiseUnhandledException(new Exception("a\\b \"c\"\r\nd")));
		Assert.Equal("", error.ToString());
		Deployment.Current.Dispatcher.Run();
		Assert.Equal("throw new Error(\"Unhandled Error in Silverlight Application a\\\\b 'c'\\nd\");\n", error.ToString());
	}
}
