// Stand-in for the control library's drag and drop manager: its routed events, attached properties and options.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Telerik.Windows.Controls.DragDrop
{
	/// <summary>
	/// Runs a whole drag, from the drag query to the completion infos, in one call with no mouse.
	/// </summary>
	public enum DragStatus
	{
		DragQuery,
		DropDestinationQuery,
		DropSourceQuery,
		DropPossible,
		DropImpossible,
		DropComplete,
		DragComplete
	}

	public class DragDropOptions
	{
		public DragStatus Status { get; set; }
		public FrameworkElement Source { get; set; }
		public FrameworkElement Destination { get; set; }
		public object Payload { get; set; }
		public object DragCue { get; set; }
		public object ArrowCue { get; set; }
	}

	public class DragDropEventArgs : RadRoutedEventArgs
	{
		public DragDropOptions Options { get; set; }
	}

	public class DragDropQueryEventArgs : DragDropEventArgs
	{
		public bool? QueryResult { get; set; }
	}

	public static class RadDragAndDropManager
	{
		public static readonly RoutedEvent DragQueryEvent = new RoutedEvent();
		public static readonly RoutedEvent DragInfoEvent = new RoutedEvent();
		public static readonly RoutedEvent DropQueryEvent = new RoutedEvent();
		public static readonly RoutedEvent DropInfoEvent = new RoutedEvent();

		private static readonly Dictionary<UIElement, bool> allowDrag = new Dictionary<UIElement, bool>();
		private static readonly Dictionary<UIElement, bool> allowDrop = new Dictionary<UIElement, bool>();

		/// <summary>
		/// Stored but never read here; in the library it is how far the mouse must move before a
		/// drag starts.
		/// </summary>
		public static double DragStartThreshold { get; set; }

		public static void SetAllowDrag(UIElement element, bool value)
		{
			allowDrag[element] = value;
		}

		public static void SetAllowDrop(UIElement element, bool value)
		{
			allowDrop[element] = value;
		}

		public static void AddDragQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
		{
			element.AddHandler(DragQueryEvent, handler, false);
		}

		public static void RemoveDragQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
		{
			element.RemoveHandler(DragQueryEvent, handler);
		}

		public static void AddDropQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
		{
			element.AddHandler(DropQueryEvent, handler, false);
		}

		public static void RemoveDropQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
		{
			element.RemoveHandler(DropQueryEvent, handler);
		}

		public static void AddDropInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
		{
			element.AddHandler(DropInfoEvent, handler, false);
		}

		public static void RemoveDropInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
		{
			element.RemoveHandler(DropInfoEvent, handler);
		}

		// The arrow is not drawn here.
		public static object GenerateArrowCue()
		{
			return new object();
		}

		// The mouse's gesture: a drag from source, released over destination.
		public static DragDropOptions DoDragDrop(FrameworkElement source, FrameworkElement destination)
		{
			var options = new DragDropOptions { Source = source, Status = DragStatus.DragQuery };
			if (!IsAllowed(allowDrag, source) || !Query(source, DragQueryEvent, options))
			{
				return options;
			}
			options.Destination = destination;
			options.Status = DragStatus.DropDestinationQuery;
			var possible = IsAllowed(allowDrop, destination) && Query(destination, DropQueryEvent, options);
			if (possible)
			{
				options.Status = DragStatus.DropSourceQuery;
				possible = Query(source, DragQueryEvent, options);
			}
			Inform(destination, DropInfoEvent, options, possible ? DragStatus.DropPossible : DragStatus.DropImpossible);
			if (possible)
			{
				Inform(destination, DropInfoEvent, options, DragStatus.DropComplete);
				Inform(source, DragInfoEvent, options, DragStatus.DragComplete);
			}
			return options;
		}

		private static bool IsAllowed(Dictionary<UIElement, bool> allowed, FrameworkElement element)
		{
			while (element != null && !allowed.GetValueOrDefault(element))
			{
				element = element.Parent;
			}
			return element != null;
		}

		private static bool Query(FrameworkElement element, RoutedEvent routedEvent, DragDropOptions options)
		{
			var args = new DragDropQueryEventArgs { Options = options };
			element.RaiseEvent(routedEvent, args);
			return args.QueryResult == true;
		}

		private static void Inform(FrameworkElement element, RoutedEvent routedEvent, DragDropOptions options, DragStatus status)
		{
			options.Status = status;
			element.RaiseEvent(routedEvent, new DragDropEventArgs { Options = options });
		}
	}
}
