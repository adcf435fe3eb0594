/*
 * ProfileConfigGroup whose display name can be set from outside after construction, since the base
 * setter is protected. Both constructors forward their arguments unchanged to the matching base
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CommonAdministrativeInterface.Reporting;

namespace CommonDeviceInterface.Profile;

public class UserNamedProfileConfigGroup : ProfileConfigGroup
{
    public UserNamedProfileConfigGroup(FrameworkElement ui, GroupSummary groupSummary, Func<int, List<ReportItem>> _GetReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> _GetSubGroups = null) :
        base(ui, groupSummary, _GetReportItemList, _GetSubGroups)
    {
    }

    public UserNamedProfileConfigGroup(Func<object, FrameworkElement> _createUIFunc, object _createUIFuncParameter, GroupSummary groupSummary, Func<int, List<ReportItem>> _GetReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> _GetSubGroups = null) :
        base(_createUIFunc, _createUIFuncParameter, groupSummary, _GetReportItemList, _GetSubGroups)
    {
    }

    public void SetDisplayName(string displayName)
    {
        // Goes through the base setter, which raises PropertyChanged for DisplayName, so bound
        // views and later report group names use the new value.
        DisplayName = displayName;
    }
}
