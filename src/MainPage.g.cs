// What Silverlight's build generates from MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace TreeViewDragDropImprovements
{
	public partial class MainPage : UserControl
	{
		internal Grid LayoutRoot;
		internal RadTabControl usageTab;
		internal RadTreeView leftTreeView;
		internal ListBox listBox;
		internal RadTreeView rightTreeView;

		public void InitializeComponent()
		{
			Application.LoadComponent(this, new Uri("/TreeViewDragDropImprovements;component/MainPage.xaml", UriKind.Relative));
			this.LayoutRoot = (Grid)this.FindName("LayoutRoot");
			this.usageTab = (RadTabControl)this.FindName("usageTab");
			this.leftTreeView = (RadTreeView)this.FindName("leftTreeView");
			this.listBox = (ListBox)this.FindName("listBox");
			this.rightTreeView = (RadTreeView)this.FindName("rightTreeView");
		}
	}
}
