/*
 * Builds a DevExpress RibbonControl's pages, groups and backstage menu from the IRibbonManager got
 * from the service locator. OnAttached subscribes to the manager's tab and menu collections and
 * its show-item event, then builds both once. A collection change rebuilds the affected part
 * completely rather than patching it. RefreshTabs makes one RibbonPage per RibbonTab in a single
 * default category, keeping the tab in the page's Tag, and RefreshGroups fills each page from that
 * tab's groups. RefreshApplicationMenuItems rebuilds the backstage on attach, on changes, on each
 * backstage open and when the manager asks to show an item.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UIConverter;
using DevExpress.Xpf.Ribbon;
using Microsoft.Xaml.Behaviors;

namespace DeviceUtility.Ribbon;

/// <summary>
/// Class RibbonManagerBehavior.
/// Implements the <see cref="Behavior{T}" />
/// </summary>
/// <seealso cref="Behavior{T}" />
public class RibbonManagerBehavior : Behavior<RibbonControl>
{
    #region Private Fields
    /// <summary>
    /// Set in OnAttached, and every refresh method reads it, so nothing here works before the
    /// behavior is attached.
    /// </summary>
    private IRibbonManager _ribbonMgr;

    #endregion

    #region Private Methods
    private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RefreshTabs();
    }

    private void ApplicationMenuItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RefreshApplicationMenuItems();
    }

    #endregion

    #region Overridden Methods
    /// <summary>
    /// Called after the behavior is attached to the AssociatedObject.
    /// </summary>
    /// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
    protected override void OnAttached()
    {
        base.OnAttached();

        // It is resolved at attach time, so the service locator must already be configured when
        // the behavior attaches.
        _ribbonMgr = ServiceLocator.Current.GetInstance<IRibbonManager>();
        _ribbonMgr.OnShowRibbonApplicationMenuItem += RibbonMgr_OnShowRibbonApplicationMenuItem;
        ((INotifyCollectionChanged)_ribbonMgr.ApplicationMenuItems).CollectionChanged += ApplicationMenuItems_CollectionChanged;
        ((INotifyCollectionChanged)_ribbonMgr.Tabs).CollectionChanged += Tabs_CollectionChanged;

        // This is the initial build, because the collection events report only later changes.
        RefreshApplicationMenuItems();
        RefreshTabs();


        // Rebuilding on every backstage open re-reads item order and content each time the menu is
        // shown.
        AssociatedObject.BackstageOpened += AssociatedObject_BackstageOpened;
    }

    private void AssociatedObject_BackstageOpened(object sender, System.EventArgs e)
    {
        RefreshApplicationMenuItems();
    }

    /// <summary>
    /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
    /// </summary>
    /// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.BackstageOpened -= AssociatedObject_BackstageOpened;
        _ribbonMgr.OnShowRibbonApplicationMenuItem -= RibbonMgr_OnShowRibbonApplicationMenuItem;
        ((INotifyCollectionChanged)_ribbonMgr.ApplicationMenuItems).CollectionChanged -= ApplicationMenuItems_CollectionChanged;
        ((INotifyCollectionChanged)_ribbonMgr.Tabs).CollectionChanged -= Tabs_CollectionChanged;
    }

    /// <summary>
    /// The menu is rebuilt after opening, so the tab matching e exists and can be selected; only
    /// items with Content become tabs, so a button item opens the backstage without a selection.
    /// </summary>
    private void RibbonMgr_OnShowRibbonApplicationMenuItem(object? sender, RibbonApplicationMenuItem e)
    {
        (AssociatedObject.ApplicationMenu as BackstageViewControl)!.IsOpen = true;

        RefreshApplicationMenuItems(e);
    }

    private void RefreshTabs()
    {
        // Before the old pages are dropped, their tabs' BringToFrontEvent handlers are removed so
        // tabs that left the manager no longer call this behavior.
        var defaultCategory = AssociatedObject.Categories.FirstOrDefault();

        if (defaultCategory != null)
        {
            foreach (var page in defaultCategory.Pages)
            {
                var ribbonTab = (RibbonTab)page.Tag;

                ribbonTab.BringToFrontEvent -= BringToFrontEvent;
            }
        }

        // Because everything is cleared and rebuilt, any change to the tab collection resets the
        // selected page to the first one.
        AssociatedObject.Categories.Clear();

        var defCat = new RibbonDefaultPageCategory();

        var idx = 0;

        foreach (var tab in _ribbonMgr.Tabs)
        {
            tab.BringToFrontEvent += BringToFrontEvent;

            // Pages are named rti0, rti1 and so on in manager order, and Tag holds the RibbonTab
            // that BringToFrontEvent and RefreshGroups read back.
            var page = new RibbonPage
            {
                Tag = tab,
                Name = $"rti{idx++}"
            };

            var binding = new Binding(nameof(RibbonTab.Name))
            {
                Source = tab
            };
            // The caption and visibility follow the tab through bindings, so renaming or hiding a
            // tab needs no rebuild.
            page.SetBinding(RibbonPage.CaptionProperty, binding);

            var visibilityBinding = new Binding(nameof(RibbonTab.Visibility))
            {
                Converter = new VisibilityToEnableConverter(),
                Source = tab
            };
            page.SetBinding(RibbonPage.IsVisibleProperty, visibilityBinding);

            defCat.Pages.Add(page);

            // This anonymous handler captures this page and rebuilds only its groups when the
            // tab's group collection changes.
            tab.RibbonGroups.CollectionChanged += delegate { RefreshGroups(page); };

            RefreshGroups(page);
        }

        AssociatedObject.Categories.Add(defCat);

        if (defCat.Pages.Count > 0)
        {
            // Selection happens only when at least one page exists; the first page of the
            // just-added default category is chosen.
            AssociatedObject.SelectedPage = AssociatedObject.Categories.FirstOrDefault()?.Pages.FirstOrDefault();
        }
    }

    private void BringToFrontEvent(object sender, object e)
    {
        // The page is matched by reference to the tab object in its Tag. The null-forgiving
        // FirstOrDefault relies on RefreshTabs having added the default category.
        foreach (var page in AssociatedObject.Categories.FirstOrDefault()!.Pages.Where(page => (RibbonTab)page.Tag == e))
        {
            AssociatedObject.SelectedPage = page;
        }
    }

    private void RefreshGroups(RibbonPage ribbonPage)
    {
        // Groups are always recreated in full from the tab stored in the page's Tag.
        ribbonPage.Groups.Clear();

        foreach (var group in ((RibbonTab)ribbonPage.Tag).RibbonGroups)
        {
            var rpg = new RibbonPageGroup { Tag = group };

            var binding = new Binding(nameof(RibbonGroup.Name))
            {
                Source = group
            };
            rpg.SetBinding(RibbonPageGroup.CaptionProperty, binding);

            var smallImageBinding = new Binding(nameof(RibbonGroup.SmallImage))
            {
                Source = group
            };
            rpg.SetBinding(RibbonPageGroup.GlyphProperty, smallImageBinding);

            var visibilityBinding = new Binding(nameof(RibbonGroup.Visibility))
            {
                Source = group,
                Converter = new VisibilityToEnableConverter()
            };
            rpg.SetBinding(RibbonPageGroup.IsVisibleProperty, visibilityBinding);

            // The group's items come straight from group.RibbonItems through ItemLinksSource,
            // rendered with the RibbonButtonTemplates resources set on the group.
            rpg.Resources = new RibbonButtonTemplates();
            rpg.ItemLinksSource = group.RibbonItems;

            ribbonPage.Groups.Add(rpg);
        }
    }

    private void RefreshApplicationMenuItems(RibbonApplicationMenuItem? selectedItem = null)
    {
        BackstageViewControl bvc;
        // The backstage view is created only on the first call. Later calls clear and refill the
        // same instance, so the RibbonControl keeps one menu object.
        if (AssociatedObject.ApplicationMenu is not BackstageViewControl v)
        {
            bvc = new BackstageViewControl { TabPaneMinWidth = 155, RibbonStyle = RibbonStyle.Office2010 };

            // A resource reference to lblFILE makes the application button text follow resource
            // changes.
            AssociatedObject.SetResourceReference(RibbonControl.ApplicationButtonTextProperty, "lblFILE");

            AssociatedObject.ApplicationMenu = bvc;
        }
        else
        {
            bvc = v;
            bvc.Items.Clear();
        }

        // Items are added in ascending Order, and OrderBy is stable, so items with equal Order
        // keep the manager's sequence.
        foreach (var item in _ribbonMgr.ApplicationMenuItems.OrderBy(x => x.Order))
        {
            // Every item, separators included, gets a CloseMenu callback that closes this
            // backstage instance; it is reassigned on each rebuild.
            item.CloseMenu = () =>
            {
                bvc.IsOpen = false;
            };

            if (item is RibbonApplicationSeparatorMenuItem)
            {
                bvc.Items.Add(new BackstageSeparatorItem());
            }
            else if (((item as I18nRibbonApplicationMenuItem)?.Content) != null)
            {
                // Only I18nRibbonApplicationMenuItems with non-null Content become tabs, with a
                // ScrollViewer pane bound to Content. An item with null Content, or of another
                // type, falls through to the button branch.
                var backstageTabItem = new BackstageTabItem();
                backstageTabItem.RibbonStyle = RibbonStyle.Office2010;

                var nameBinding = new Binding(nameof(RibbonApplicationMenuItem.Name))
                {
                    Source = item
                };
                backstageTabItem.SetBinding(BackstageItem.ContentProperty, nameBinding);

                var sv = new ScrollViewer();

                var contentBinding = new Binding(nameof(I18nRibbonApplicationMenuItem.Content))
                {
                    Source = item
                };
                sv.SetBinding(ContentPresenter.ContentProperty, contentBinding);

                backstageTabItem.ControlPane = sv;

                bvc.Items.Add(backstageTabItem);

                // The item from the show-item event is matched by reference. With no item given,
                // null matches nothing and the control keeps its own selection.
                if (item == selectedItem)
                {
                    bvc.SelectedTab = backstageTabItem;
                }
            }
            else
            {
                // Button items bind name, command, visibility and icon to the item, so later
                // property changes on the item update the button in place.
                var backstageTabItem = new BackstageButtonItem();
                backstageTabItem.RibbonStyle = RibbonStyle.Office2010;

                var nameBinding = new Binding(nameof(RibbonApplicationMenuItem.Name))
                {
                    Source = item
                };
                backstageTabItem.SetBinding(BackstageItem.ContentProperty, nameBinding);

                var commandBinding = new Binding(nameof(RibbonApplicationMenuItem.Command))
                {
                    Source = item
                };

                backstageTabItem.SetBinding(BackstageButtonItem.CommandProperty, commandBinding);

                var visibleBinding = new Binding(nameof(RibbonApplicationMenuItem.Visible))
                {
                    Source = item
                };

                backstageTabItem.SetBinding(UIElement.VisibilityProperty, visibleBinding);

                var iconBinding = new Binding(nameof(RibbonApplicationMenuItem.Icon))
                {
                    Source = item
                };

                backstageTabItem.SetBinding(BackstageItemWithImage.GlyphProperty, iconBinding);

                bvc.Items.Add(backstageTabItem);
            }
        }
    }

    #endregion
}
