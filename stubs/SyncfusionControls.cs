// Stand-in for Syncfusion's WPF controls (a paid library that no registry serves here): only the
// ribbon and tree members the program uses, built on the plain WPF controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]

namespace Syncfusion.Windows.Tools.Controls
{
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// A tab strip of RibbonTabs; this stand-in has no backstage, so BackStageButton stays null.
    /// </summary>
    public class Ribbon : TabControl
    {
        public Button BackStageButton { get; set; }
    }

    [ContentProperty("Children")]
    public class RibbonTab : TabItem
    {
        private readonly StackPanel _bars = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTab()
        {
            Content = _bars;
        }

        public string Caption
        {
            get => Header as string;
            set => Header = value;
        }

        public UIElementCollection Children => _bars.Children;
    }

    [ContentProperty("Children")]
    public class RibbonBar : GroupBox
    {
        private readonly StackPanel _items = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonBar()
        {
            Content = _items;
            Margin = new Thickness(2);
        }

        public UIElementCollection Children => _items.Children;
    }

    public class RibbonButton : Button
    {
        public RibbonButton()
        {
            Margin = new Thickness(2);
            Padding = new Thickness(6, 2, 6, 2);
        }

        public string Label
        {
            get => Content as string;
            set => Content = value;
        }
    }

    public class LoadonDemandEventArgs : EventArgs
    {
        public LoadonDemandEventArgs(TreeViewItemAdv treeViewItem)
        {
            TreeViewItem = treeViewItem;
        }

        public TreeViewItemAdv TreeViewItem { get; }
    }

    /// <summary>
    /// Raises LoadOnDemand when an item whose IsLoadOnDemand is true is expanded or selected. An item
    /// with no children shows no expander here, so selecting it is what loads it. The event is raised
    /// after the selection has reached the item's bindings.
    /// </summary>
    public class TreeViewAdv : TreeView
    {
        public event EventHandler<LoadonDemandEventArgs> LoadOnDemand;

        public TreeViewAdv()
        {
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnItemOpened));
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnItemOpened));
        }

        private void OnItemOpened(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TreeViewItemAdv item && item.IsLoadOnDemand)
            {
                Dispatcher.BeginInvoke(new Action(() => LoadOnDemand?.Invoke(this, new LoadonDemandEventArgs(item))));
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItemAdv();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeViewItemAdv;
        }
    }

    public class TreeViewItemAdv : TreeViewItem
    {
        public static readonly DependencyProperty IsLoadOnDemandProperty =
            DependencyProperty.Register("IsLoadOnDemand", typeof(bool), typeof(TreeViewItemAdv));

        public bool IsLoadOnDemand
        {
            get => (bool)GetValue(IsLoadOnDemandProperty);
            set => SetValue(IsLoadOnDemandProperty, value);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItemAdv();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeViewItemAdv;
        }
    }
}
