// What Silverlight's build generates from App.xaml.
using System;
using System.Windows;

namespace TreeViewDragDropImprovements
{
	public partial class App : Application
	{
		public void InitializeComponent()
		{
			Application.LoadComponent(this, new Uri("/TreeViewDragDropImprovements;component/App.xaml", UriKind.Relative));
		}
	}
}
