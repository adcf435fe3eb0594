/*
 * Adds a User group to the home ribbon tab. The group starts collapsed and is shown only when the
 * focused object is a system whose interface major version is at least 2. The constructor adds the
 * imported ribbon items whose parent name is UserRibbonGroup, in their order, and subscribes to
 * focus changes through a weak event handler.
 */
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using WendyBaseInterface.WendySystem;
using CommonDeviceInterface.Device;

namespace SyvaTec.Authentication;

[RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 81)]
public class UserRibbonGroup : I18nRibbonGroup {
    private readonly IObjectFocusManager _deviceFocusManager;

    [ImportingConstructor]
    public UserRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items, IObjectFocusManager deviceFocusManager)
        : base("SyvaTec", "lblUser") {
        _deviceFocusManager = deviceFocusManager;
        Visibility = Visibility.Collapsed;
        foreach (var item in items.Where(x => x.Item2.ParentName == nameof(UserRibbonGroup)).OrderBy(x => x.Item2.Order).Select(x => x.Item1)) {
            RibbonItems.Add(item);
        }

        PropertyChangedEventManager.AddHandler(_deviceFocusManager, OnFocusDeviceChanged, nameof(_deviceFocusManager.FocusedObject));
    }

    private void OnFocusDeviceChanged(object? sender, PropertyChangedEventArgs evt) {
        int? actualVersion = (_deviceFocusManager.FocusedObject as IWendySystem)?.InterfaceVersion?.Major;
        int expectedVersionMajor = 2;
        // A null version compares false, so the group collapses. That covers no focus, a
        // non-system object or a missing version. Example: major 1 collapses, while 2 or 3 shows.
        Visibility = actualVersion >= expectedVersionMajor ? Visibility.Visible : Visibility.Collapsed;
    }
}
