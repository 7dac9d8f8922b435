// Stand-in for the Silverlight runtime: the members this project calls, with no layout and no drawing.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]

namespace System.Windows
{
	/// <summary>
	/// Silverlight keeps these values in dependency properties, but here they are plain properties,
	/// so nothing set on them is inherited, bound or notified.
	/// </summary>
	public delegate void StartupEventHandler(object sender, StartupEventArgs e);

	public class StartupEventArgs : EventArgs
	{
	}

	public class ApplicationUnhandledExceptionEventArgs : EventArgs
	{
		public Exception ExceptionObject { get; set; }
		public bool Handled { get; set; }
	}

	public class Application
	{
		public Application()
		{
			Current = this;
		}

		public static Application Current { get; private set; }
		public ResourceDictionary Resources { get; } = new ResourceDictionary();
		public UIElement RootVisual { get; set; }

		public event StartupEventHandler Startup;
		public event EventHandler Exit;
		public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

		public static void LoadComponent(object component, Uri resourceLocator)
		{
			XamlLoader.Load(component, resourceLocator);
		}

		/// <summary>
		/// Silverlight raises Startup, Exit and UnhandledException itself and has no public methods
		/// for it; here the host calls these to raise them.
		/// </summary>
		public void RaiseStartup()
		{
			this.Startup(this, new StartupEventArgs());
		}

		public void RaiseExit()
		{
			this.Exit(this, EventArgs.Empty);
		}

		public bool RaiseUnhandledException(Exception exception)
		{
			var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
			this.UnhandledException(this, args);
			return args.Handled;
		}
	}

	public class Deployment
	{
		public static Deployment Current { get; } = new Deployment();
		public Dispatcher Dispatcher { get; } = new Dispatcher();
	}

	public class UIElement
	{
	}

	public class FrameworkElement : UIElement
	{
		internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

		public FrameworkElement Parent { get; set; }
		public ResourceDictionary Resources { get; } = new ResourceDictionary();

		/// <summary>
		/// An unknown name throws KeyNotFoundException here, while Silverlight's FindName returns
		/// null.
		/// </summary>
		public object FindName(string name)
		{
			return this.names[name];
		}
	}

	public class RoutedEventArgs : EventArgs
	{
	}

	public class DataTemplate
	{
		public UIElement Content { get; set; }
	}

	public class ResourceDictionary : Dictionary<object, object>
	{
	}

	public enum TextWrapping
	{
		NoWrap,
		Wrap
	}
}

namespace System.Windows.Data
{
	public class Binding
	{
		public string Path { get; set; }

		/// <summary>
		/// Silverlight's Binding has no such method; here the path is taken as one property name
		/// and read by reflection.
		/// </summary>
		public object GetValue(object source)
		{
			return source.GetType().GetProperty(this.Path).GetValue(source);
		}
	}
}

namespace System.Windows.Controls
{
	public class UserControl : FrameworkElement
	{
		public UIElement Content { get; set; }
	}

	public class ItemsControl : FrameworkElement
	{
		public virtual IEnumerable ItemsSource { get; set; }
		/// <summary>
		/// This is the ItemsSource cast to IList, so it is null until ItemsSource is set, whereas
		/// Silverlight's Items is never null.
		/// </summary>
		public IList Items => (IList)this.ItemsSource;
		public DataTemplate ItemTemplate { get; set; }
		public string DisplayMemberPath { get; set; }
		public ItemContainerGenerator ItemContainerGenerator => new ItemContainerGenerator(this);

		protected internal virtual FrameworkElement ContainerFromItem(object item)
		{
			return null;
		}
	}

	public class ItemContainerGenerator
	{
		private readonly ItemsControl owner;

		public ItemContainerGenerator(ItemsControl owner)
		{
			this.owner = owner;
		}

		public FrameworkElement ContainerFromIndex(int index)
		{
			return index >= 0 && index < this.owner.Items.Count ? this.ContainerFromItem(this.owner.Items[index]) : null;
		}

		public FrameworkElement ContainerFromItem(object item)
		{
			return this.owner.ContainerFromItem(item);
		}
	}

	public enum SelectionMode
	{
		Single,
		Multiple,
		Extended
	}

	// Makes no containers, so a drop on one of its items lands on the list itself.
	public class ListBox : ItemsControl
	{
		public SelectionMode SelectionMode { get; set; }
		public IList SelectedItems { get; } = new List<object>();
	}

	// There is no layout: the attached row and column are taken and dropped.
	public class Grid : FrameworkElement
	{
		public List<UIElement> Children { get; } = new List<UIElement>();
		public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
		public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
		public string Background { get; set; }

		public static void SetRow(UIElement element, int value)
		{
		}

		public static void SetColumn(UIElement element, int value)
		{
		}

		public static void SetColumnSpan(UIElement element, int value)
		{
		}
	}

	public class RowDefinition
	{
		public string Height { get; set; }
	}

	public class ColumnDefinition
	{
		public string Width { get; set; }
	}

	public class TextBlock : FrameworkElement
	{
		public object Text { get; set; }
		public TextWrapping TextWrapping { get; set; }
		public string Margin { get; set; }
	}
}

namespace System.Windows.Threading
{
	public class Dispatcher
	{
		private readonly Queue<Action> queue = new Queue<Action>();

		public void BeginInvoke(Action action)
		{
			this.queue.Enqueue(action);
		}

		// The host runs what was queued once the current gesture is done.
		public void Run()
		{
			while (this.queue.Count > 0)
			{
				this.queue.Dequeue()();
			}
		}
	}
}

namespace System.Windows.Browser
{
	public static class HtmlPage
	{
		public static HtmlWindow Window { get; } = new HtmlWindow();
	}

	// The page's script engine is not here: a script goes to standard error, where a browser's console would show it.
	public class HtmlWindow
	{
		public void Eval(string code)
		{
			Console.Error.WriteLine(code);
		}
	}
}

namespace System.Windows.Markup
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class XmlnsDefinitionAttribute : Attribute
	{
		public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace)
		{
			this.XmlNamespace = xmlNamespace;
			this.ClrNamespace = clrNamespace;
		}

		public string XmlNamespace { get; }
		public string ClrNamespace { get; }
	}
}
