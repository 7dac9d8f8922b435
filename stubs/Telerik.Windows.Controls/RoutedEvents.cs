// Stand-in for the control library's routed events: handlers kept per element, and raised from an element up through its parents.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows
{
	/// <summary>
	/// A RoutedEvent here is a bare object compared by reference; it carries no name or routing
	/// strategy, and every event bubbles.
	/// </summary>
	public class RoutedEvent
	{
	}

	public class RadRoutedEventArgs : RoutedEventArgs
	{
		public bool Handled { get; set; }
	}

	public static class RoutedEventExtensions
	{
		private static readonly ConditionalWeakTable<UIElement, List<(RoutedEvent Event, Delegate Handler, bool HandledEventsToo)>> handlers = new();

		public static void AddHandler(this UIElement element, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
		{
			handlers.GetOrCreateValue(element).Add((routedEvent, handler, handledEventsToo));
		}

		public static void RemoveHandler(this UIElement element, RoutedEvent routedEvent, Delegate handler)
		{
			handlers.GetOrCreateValue(element).RemoveAll(entry => entry.Event == routedEvent && entry.Handler.Equals(handler));
		}

		public static void RaiseEvent<T>(this FrameworkElement element, RoutedEvent routedEvent, T args) where T : RadRoutedEventArgs
		{
			for (var target = element; target != null; target = target.Parent)
			{
				foreach (var entry in handlers.GetOrCreateValue(target))
				{
					if (entry.Event == routedEvent && (!args.Handled || entry.HandledEventsToo))
					{
						((EventHandler<T>)entry.Handler)(target, args);
					}
				}
			}
		}
	}
}
