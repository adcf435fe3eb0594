// Stand-in for DevExpress.Xpf.Ribbon (DevExpress WPF ribbon, not served here) as plain WPF classes: the
// ribbon keeps its page categories, pages and groups, the selected page and the application menu (a
// backstage view holding its items), and shows them with standard controls (tabs, group boxes, a popup).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>
    /// This stub defines only Office2010. DevExpress's RibbonStyle also has other styles, such as
    /// Office2007.
    /// </summary>
    public enum RibbonStyle
    {
        Office2010
    }

    /// <summary>
    /// Shows its pages as tabs (each tab the page's groups, each group its item links through the
    /// templates in the group's resources) beside an application button that opens the application
    /// menu (a backstage view) in a popup.
    /// </summary>
    public class RibbonControl : ContentControl
    {
        public static readonly DependencyProperty ApplicationButtonTextProperty =
            DependencyProperty.Register(nameof(ApplicationButtonText), typeof(string), typeof(RibbonControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedPageProperty =
            DependencyProperty.Register(nameof(SelectedPage), typeof(RibbonPage), typeof(RibbonControl), new PropertyMetadata(null, OnSelectedPageChanged));

        public static readonly DependencyProperty ApplicationMenuProperty =
            DependencyProperty.Register(nameof(ApplicationMenu), typeof(object), typeof(RibbonControl), new PropertyMetadata(null, OnApplicationMenuChanged));

        private readonly TabControl _tabs = new TabControl();
        private readonly Button _applicationButton = new Button { Padding = new Thickness(8, 2, 8, 2), VerticalAlignment = VerticalAlignment.Top };
        /// <summary>
        /// In this stub the backstage opens in a popup placed below the ribbon. In DevExpress the
        /// backstage view covers the window's client area.
        /// </summary>
        private readonly Popup _backstage = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public RibbonControl()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_applicationButton, Dock.Left);
            panel.Children.Add(_applicationButton);
            panel.Children.Add(_tabs);
            Content = panel;
            _applicationButton.SetBinding(ContentProperty, new Binding(nameof(ApplicationButtonText)) { Source = this });
            _applicationButton.Click += (s, e) => OpenBackstage();
            _backstage.PlacementTarget = this;
            _tabs.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource == _tabs)
                {
                    SelectedPage = (_tabs.SelectedItem as TabItem)?.Tag as RibbonPage;
                }
            };
            Categories.CollectionChanged += (s, e) =>
            {
                foreach (var category in e.NewItems?.Cast<RibbonPageCategoryBase>() ?? Enumerable.Empty<RibbonPageCategoryBase>())
                {
                    category.Pages.CollectionChanged += (o, a) => RebuildTabs();
                }

                RebuildTabs();
            };
        }

        /// <summary>Raised when the user opens the application menu, before it shows.</summary>
        public event EventHandler BackstageOpened;

        public ObservableCollection<RibbonPageCategoryBase> Categories { get; } = new ObservableCollection<RibbonPageCategoryBase>();

        public string ApplicationButtonText
        {
            get => (string)GetValue(ApplicationButtonTextProperty);
            set => SetValue(ApplicationButtonTextProperty, value);
        }

        public RibbonPage SelectedPage
        {
            get => (RibbonPage)GetValue(SelectedPageProperty);
            set => SetValue(SelectedPageProperty, value);
        }

        public object ApplicationMenu
        {
            get => GetValue(ApplicationMenuProperty);
            set => SetValue(ApplicationMenuProperty, value);
        }

        private void OpenBackstage()
        {
            if (ApplicationMenu is BackstageViewControl backstage)
            {
                BackstageOpened?.Invoke(this, EventArgs.Empty);
                backstage.IsOpen = true;
            }
        }

        private static void OnApplicationMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (RibbonControl)d;
            BindingOperations.ClearBinding(ribbon._backstage, Popup.IsOpenProperty);
            ribbon._backstage.Child = null;
            if (e.NewValue is BackstageViewControl backstage)
            {
                var pane = new ContentPresenter { Margin = new Thickness(8) };
                pane.SetBinding(ContentPresenter.ContentProperty, new Binding("SelectedTab.ControlPane") { Source = backstage });
                var host = new DockPanel { Background = SystemColors.WindowBrush, MinWidth = 400, MinHeight = 300 };
                DockPanel.SetDock(backstage, Dock.Left);
                backstage.MinWidth = backstage.TabPaneMinWidth;
                host.Children.Add(backstage);
                host.Children.Add(pane);
                ribbon._backstage.Child = new Border { BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Child = host };
                ribbon._backstage.SetBinding(Popup.IsOpenProperty, new Binding(nameof(BackstageViewControl.IsOpen)) { Source = backstage, Mode = BindingMode.TwoWay });
            }
        }

        private static void OnSelectedPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (RibbonControl)d;
            var tab = ribbon._tabs.Items.OfType<TabItem>().FirstOrDefault(t => t.Tag == e.NewValue);
            if (tab != null && !tab.IsSelected)
            {
                tab.IsSelected = true;
            }
        }

        private void RebuildTabs()
        {
            _tabs.Items.Clear();
            foreach (var page in Categories.SelectMany(c => c.Pages))
            {
                var tab = new TabItem { Tag = page };
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(RibbonPage.Caption)) { Source = page });
                tab.SetBinding(VisibilityProperty, new Binding(nameof(RibbonPage.IsVisible)) { Source = page, Converter = new BooleanToVisibilityConverter() });
                var groups = new StackPanel { Orientation = Orientation.Horizontal };
                tab.Content = groups;
                FillGroups(page, groups);
                page.Groups.CollectionChanged += (s, e) => FillGroups(page, groups);
                _tabs.Items.Add(tab);
            }

            OnSelectedPageChanged(this, new DependencyPropertyChangedEventArgs(SelectedPageProperty, null, SelectedPage));
        }

        private static void FillGroups(RibbonPage page, Panel groups)
        {
            groups.Children.Clear();
            foreach (var group in page.Groups)
            {
                var items = new ItemsControl { ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel))) };
                items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(RibbonPageGroup.ItemLinksSource)) { Source = group });
                var box = new GroupBox { Content = items, Resources = group.Resources, Margin = new Thickness(2) };
                box.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(RibbonPageGroup.Caption)) { Source = group });
                box.SetBinding(VisibilityProperty, new Binding(nameof(RibbonPageGroup.IsVisible)) { Source = group, Converter = new BooleanToVisibilityConverter() });
                groups.Children.Add(box);
            }
        }
    }

    public abstract class RibbonPageCategoryBase : FrameworkContentElement
    {
        public ObservableCollection<RibbonPage> Pages { get; } = new ObservableCollection<RibbonPage>();
    }

    public class RibbonDefaultPageCategory : RibbonPageCategoryBase
    {
    }

    public class RibbonPage : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(RibbonPage), new PropertyMetadata(null));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(RibbonPage), new PropertyMetadata(true));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();
    }

    public class RibbonPageGroup : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(string), typeof(RibbonPageGroup), new PropertyMetadata(null));

        /// <summary>
        /// This stub stores Glyph but never draws it. DevExpress shows a group's glyph when the
        /// group is collapsed.
        /// </summary>
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(RibbonPageGroup), new PropertyMetadata(null));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(RibbonPageGroup), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemLinksSourceProperty =
            DependencyProperty.Register(nameof(ItemLinksSource), typeof(IEnumerable), typeof(RibbonPageGroup), new PropertyMetadata(null));

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        /// <summary>The group's items (their bar items come from the templates in the group's resources).</summary>
        public IEnumerable ItemLinksSource
        {
            get => (IEnumerable)GetValue(ItemLinksSourceProperty);
            set => SetValue(ItemLinksSourceProperty, value);
        }
    }

    /// <summary>The backstage (application menu): its items, the selected tab and whether it is open.</summary>
    public class BackstageViewControl : ItemsControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(BackstageViewControl), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedTabProperty =
            DependencyProperty.Register(nameof(SelectedTab), typeof(BackstageTabItem), typeof(BackstageViewControl), new PropertyMetadata(null));

        public double TabPaneMinWidth { get; set; }

        public RibbonStyle RibbonStyle { get; set; }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public BackstageTabItem SelectedTab
        {
            get => (BackstageTabItem)GetValue(SelectedTabProperty);
            set => SetValue(SelectedTabProperty, value);
        }
    }

    public class BackstageItem : ContentControl
    {
        public RibbonStyle RibbonStyle { get; set; }
    }

    public class BackstageSeparatorItem : BackstageItem
    {
    }

    public class BackstageItemWithImage : BackstageItem
    {
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(BackstageItemWithImage), new PropertyMetadata(null));

        /// <summary>
        /// This stub stores the glyph but does not draw it, so the item shows only its Content.
        /// DevExpress draws the glyph beside the item's text.
        /// </summary>
        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }
    }

    /// <summary>A backstage tab: its caption is the Content, its page the ControlPane; a click selects it.</summary>
    public class BackstageTabItem : BackstageItemWithImage
    {
        public static readonly DependencyProperty ControlPaneProperty =
            DependencyProperty.Register(nameof(ControlPane), typeof(object), typeof(BackstageTabItem), new PropertyMetadata(null));

        public object ControlPane
        {
            get => GetValue(ControlPaneProperty);
            set => SetValue(ControlPaneProperty, value);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (ItemsControl.ItemsControlFromItemContainer(this) is BackstageViewControl backstage)
            {
                backstage.SelectedTab = this;
            }
        }
    }

    /// <summary>A backstage button: a click runs its Command.</summary>
    public class BackstageButtonItem : BackstageItemWithImage
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(BackstageButtonItem), new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (Command?.CanExecute(null) == true)
            {
                Command.Execute(null);
            }
        }
    }
}
