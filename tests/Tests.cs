/*
 * Drives the application through Host by typed lines, as a user would, then checks the printed
 * screen and the items behind each view. Most tests pick one tab of the page and check what a drag
 * moves, copies or refuses and what its drag cue reports.
 */
using System;
using System.Collections;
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

	/// <summary>
	/// The left tree's roots in starting order, as Roots joins them; tests that expect the left
	/// tree untouched compare with it.
	/// </summary>
	private const string Left = "Left Item 1, Left Item 2, Left Item 3, Left Item 4, Left Item 5";

	/// <summary>
	/// Returns only the screen printed after the last line, since the lambda drops the running
	/// value; with no lines it returns "".
	/// </summary>
	private string Run(params string[] lines)
	{
		return lines.Aggregate("", (screen, line) => this.host.Run(line));
	}

	private IList Items(string view)
	{
		return ((ItemsControl)this.host.Page.FindName(view)).Items;
	}

	private static string Titles(IEnumerable items)
	{
		return string.Join(", ", items.Cast<MyViewModel>().Select(item => item.Title));
	}

	private string Roots(string view)
	{
		return Titles(this.Items(view));
	}

	// The children that a root has beside its own five.
	private string Added(string view, int index)
	{
		return Titles(((MyViewModel)this.Items(view)[index]).RelatedItems.Skip(5));
	}

	private static string Tree(string name)
	{
		// Expected text of one tree at start: each root at depth 1, indented two spaces, followed
		// by its five children at depth 2, indented four spaces and numbered from 0, as in "  Left
		// Item 1" then "    Left Item 1's 0".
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
	public void TabSelectsAndLinesNamingWhatIsNotThereChangeNothing()
	{
		Assert.StartsWith("  1. Default\n  2. Handle Preview\n* 3. Drop to List\n", this.host.Run("tab 3"));
		var screen = this.host.Run("tab 9");
		Assert.Contains("* 3. Drop to List\n", screen);
		Assert.EndsWith("There is no tab 9.\n", screen);
		// No left item has that title, so the lookup yields null and the drag is not attempted.
		Assert.EndsWith("Nothing is named so there.\n", this.Run("drag leftTreeView: Left Item 9 -> listBox"));
		Assert.Equal(Left, this.Roots("leftTreeView"));
	}

	[Fact]
	public void GetItemsDatesAndPricesAsItsCommentsSay()
	{
		// Root index 2 is Left Item 3; children count from 0, so its child at index 2 is Left Item
		// 3's 2.
		var root = (MyViewModel)this.Items("leftTreeView")[2];
		var child = (MyViewModel)root.RelatedItems[2];
		Assert.Equal(("Left Item 3", 300.03, DateTime.Today.AddDays(-3)), (root.Title, root.Price, root.DateCreated));
		Assert.Equal(("Left Item 3's 2", 300.05, DateTime.Today.AddDays(-5)), (child.Title, child.Price, child.DateCreated));
	}

	[Fact]
	public void UnhandledExceptionIsReportedAfterTheHandlerReturns()
	{
		var error = new StringWriter();
		Console.SetError(error);
		// True means a handler marked the exception handled; its report is only queued, so
		// standard error stays empty until the dispatcher runs.
		Assert.True(Application.Current.RaiseUnhandledException(new Exception("a\\b \"c\"\r\nd")));
		Assert.Equal("", error.ToString());
		Deployment.Current.Dispatcher.Run();
		// In the script the backslash is doubled, the double quotes become single ones and CR LF
		// is written as backslash n.
		Assert.Equal("throw new Error(\"Unhandled Error in Silverlight Application a\\\\b 'c'\\nd\");\n", error.ToString());
	}

	[Fact]
	public void DefaultMovesBetweenTheTrees()
	{
		this.Run("tab 1", "drag leftTreeView: Left Item 1 -> rightTreeView: Right Item 2 after");
		Assert.Equal("Left Item 2, Left Item 3, Left Item 4, Left Item 5", this.Roots("leftTreeView"));
		Assert.Equal("Right Item 1, Right Item 2, Left Item 1, Right Item 3, Right Item 4, Right Item 5", this.Roots("rightTreeView"));
		Assert.Equal(5, ((MyViewModel)this.Items("rightTreeView")[2]).RelatedItems.Count);
	}

	[Fact]
	public void HandledPreviewLeavesTheLeftTreeAsItIs()
	{
		// On tab 2 the left tree never changes: Left Item 3 gains no child, Right Item 1 leaves
		// the right tree without arriving, and Left Item 4 is copied before Right Item 3.
		this.Run("tab 2", "drag leftTreeView: Left Item 1 -> leftTreeView: Left Item 3 inside", "drag rightTreeView: Right Item 1 -> leftTreeView: Left Item 2 after", "drag leftTreeView: Left Item 4 -> rightTreeView: Right Item 3 before");
		Assert.Equal(Left, this.Roots("leftTreeView"));
		Assert.Equal("", this.Added("leftTreeView", 2));
		Assert.Equal("Right Item 2, Left Item 4, Right Item 3, Right Item 4, Right Item 5", this.Roots("rightTreeView"));
	}

	[Fact]
	public void DropToListMovesTreeItemsIntoTheList()
	{
		var screen = this.Run("tab 3", "drag leftTreeView: Left Item 1, Left Item 2 -> listBox");
		Assert.EndsWith("Cue: IsDropPossible=True, DragActionContent=Drop in ListBox\n", screen);
		Assert.Equal("Left Item 3, Left Item 4, Left Item 5", this.Roots("leftTreeView"));
		Assert.Equal("ListBox Item 5, Left Item 1, Left Item 2", Titles(this.Items("listBox").Cast<object>().Skip(4)));
	}

	[Fact]
	public void DragFromListCopiesListItemsIntoATreeItem()
	{
		var screen = this.Run("tab 4", "drag listBox: ListBox Item 1, ListBox Item 3 -> rightTreeView: Right Item 2 inside");
		Assert.EndsWith("Cue: IsDropPossible=True, DragActionContent=\n", screen);
		Assert.Equal("ListBox Item 1, ListBox Item 3", this.Added("rightTreeView", 1));
		Assert.Equal(5, this.Items("listBox").Count);
	}

	[Fact]
	public void RootDropBugStillRemovesFromTheSource()
	{
		// The cue says the drop is impossible, yet Right Item 1 ends in neither tree.
		var screen = this.Run("tab 5", "drag rightTreeView: Right Item 1 -> leftTreeView: Left Item 2 before");
		Assert.EndsWith("Cue: IsDropPossible=False, DragActionContent=Cannot drop around the roots, but you can drop in them.\n", screen);
		Assert.Equal(Left, this.Roots("leftTreeView"));
		Assert.Equal("Right Item 2, Right Item 3, Right Item 4, Right Item 5", this.Roots("rightTreeView"));
	}

	[Fact]
	public void RootDropRefusedInTheQueryChangesNeitherSide()
	{
		this.Run("tab 6", "drag rightTreeView: Right Item 1 -> leftTreeView: Left Item 2 before", "drag rightTreeView: Right Item 1 -> leftTreeView");
		Assert.Equal(Left, this.Roots("leftTreeView"));
		Assert.Equal("Right Item 1, Right Item 2, Right Item 3, Right Item 4, Right Item 5", this.Roots("rightTreeView"));
		this.Run("drag rightTreeView: Right Item 1 -> leftTreeView: Left Item 2 inside");
		Assert.Equal("Right Item 1", this.Added("leftTreeView", 1));
	}

	[Fact]
	public void DropInsideTurnsADropBeforeIntoADropInside()
	{
		// Index 1 is Left Item 3 once Left Item 1 has left the roots, so the drop before Left Item
		// 3 went inside it.
		var screen = this.Run("tab 7", "drag leftTreeView: Left Item 1 -> leftTreeView: Left Item 3 before");
		Assert.EndsWith("Cue: IsDropPossible=True, DragActionContent=Drop in\n", screen);
		Assert.Equal("Left Item 1", this.Added("leftTreeView", 1));
		// A drop on empty space goes inside the last root, as the cue shows.
		this.Run("drag leftTreeView: Left Item 2 -> leftTreeView: Left Item 2's 1 after", "drag rightTreeView: Right Item 1 -> leftTreeView");
		// Left Item 2 now sits at index 0; index 3 is Left Item 5, the last root.
		Assert.Equal("", this.Added("leftTreeView", 0));
		Assert.Equal("Right Item 1", this.Added("leftTreeView", 3));
	}

	[Fact]
	public void ChangingTabUnloadsTheOldTabsHandlers()
	{
		// Tab 3's move into the list no longer happens once tab 1 is selected.
		this.Run("tab 3", "tab 1", "drag leftTreeView: Left Item 1 -> listBox");
		Assert.Equal(Left, this.Roots("leftTreeView"));
		Assert.Equal(5, this.Items("listBox").Count);
	}
}
