// Stand-in for Silverlight's XAML parser: builds the elements of a XAML resource by reflection.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
	/// <summary>
	/// Handles attributes, property elements, child content, x:Name, x:Key and two markup
	/// extensions; unlike Silverlight's parser, any other markup extension is read as plain text.
	/// </summary>
	internal class XamlLoader
	{
		private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

		private readonly object root;
		private readonly Assembly[] assemblies;

		private XamlLoader(object root)
		{
			this.root = root;
			this.assemblies = root.GetType().Assembly.GetReferencedAssemblies().Select(Assembly.Load).ToArray();
		}

		// "/A;component/F.xaml" is the resource "A.F.xaml" of the component's assembly.
		public static void Load(object component, Uri resourceLocator)
		{
			var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
			using (var stream = component.GetType().Assembly.GetManifestResourceStream(parts[0] + "." + parts[1].Replace('/', '.')))
			{
				new XamlLoader(component).Apply(component, XElement.Load(stream));
			}
		}

		private Type TypeOf(XNamespace xmlns, string name)
		{
			if (xmlns.NamespaceName.StartsWith("clr-namespace:"))
			{
				var parts = xmlns.NamespaceName.Substring(14).Split(";assembly=");
				return Assembly.Load(parts[1]).GetType(parts[0] + "." + name);
			}
			return this.assemblies
				.SelectMany(assembly => assembly.GetCustomAttributes<XmlnsDefinitionAttribute>()
					.Where(definition => definition.XmlNamespace == xmlns.NamespaceName)
					.Select(definition => assembly.GetType(definition.ClrNamespace + "." + name)))
				.First(type => type != null);
		}

		private void Apply(object target, XElement element)
		{
			if (element.Attribute(X + "Name") is XAttribute name)
			{
				((FrameworkElement)this.root).names[name.Value] = target;
			}
			foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X))
			{
				var parts = attribute.Name.LocalName.Split('.');
				if (parts.Length == 2)
				{
					// An attached property: Owner.Property calls Owner.SetProperty(target, value).
					var owner = this.TypeOf(attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace, parts[0]);
					var setter = owner.GetMethod("Set" + parts[1]);
					setter.Invoke(null, new[] { target, this.Value(attribute.Value, setter.GetParameters()[1].ParameterType) });
				}
				else
				{
					var property = target.GetType().GetProperty(parts[0]);
					property.SetValue(target, this.Value(attribute.Value, property.PropertyType));
				}
			}
			foreach (var child in element.Elements())
			{
				var parts = child.Name.LocalName.Split('.');
				if (parts.Length == 2)
				{
					foreach (var item in child.Elements())
					{
						this.Add(target, parts[1], item);
					}
				}
				else
				{
					this.Add(target, target.GetType().GetProperty("Children") != null ? "Children" : "Content", child);
				}
			}
		}

		// Adds to the property's dictionary or collection, or sets it.
		private void Add(object target, string propertyName, XElement element)
		{
			var type = this.TypeOf(element.Name.Namespace, element.Name.LocalName);
			var value = Activator.CreateInstance(type);
			this.Apply(value, element);
			var property = target.GetType().GetProperty(propertyName);
			switch (property.GetValue(target))
			{
				case IDictionary dictionary:
					dictionary.Add(element.Attribute(X + "Key").Value, value);
					break;
				case IList list:
					list.Add(value);
					break;
				default:
					property.SetValue(target, value);
					break;
			}
			if (value is FrameworkElement child && target is FrameworkElement parent)
			{
				child.Parent = parent;
			}
		}

		private object Value(string text, Type type)
		{
			if (text.StartsWith("{Binding "))
			{
				// "{Binding Title}" gives the path Title, but "{Binding Path=Title}", which
				// Silverlight accepts, would give the path "Path=Title".
				return new Binding { Path = text.Substring(9, text.Length - 10) };
			}
			if (text.StartsWith("{StaticResource "))
			{
				var key = text.Substring(16, text.Length - 17);
				// Looks only in the root's resources and then the application's; Silverlight also
				// searches the elements in between.
				return ((FrameworkElement)this.root).Resources.TryGetValue(key, out var resource) ? resource : Application.Current.Resources[key];
			}
			return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
