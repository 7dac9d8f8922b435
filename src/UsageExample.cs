/*
 * One demo tab: title, description, and optional select and deselect actions.
 */
using System;

namespace TreeViewDragDropImprovements
{
	public class UsageExample
	{
		public string Title { get; set; }
		public string Description { get; set; }

		public Action Load { get; set; }

		public Action Unload { get; set; }
	}
}
