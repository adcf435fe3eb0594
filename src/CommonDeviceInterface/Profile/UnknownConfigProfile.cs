/*
 * Placeholder profile with no groups, no changes and no config: reads, writes and change marking
 * do nothing, and report items are always empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Profile;

public class UnknownConfigProfile : AbstractConfigProfile
{
    /// <summary>
    /// Every read throws NotImplementedException, as does ProfileVersion, so code reading either
    /// for this profile gets an exception.
    /// </summary>
    public override string ProfileName
    {
        get { throw new NotImplementedException("Unknown config profile"); }
    }

    public override string ProfileVersion
    {
        get { throw new NotImplementedException("Unknown config profile"); }
    }

    protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
    {
        return new List<ProfileConfigGroup>();
    }

    public override void WriteToContainer(IDeviceConfig config)
    {
    }

    public override void ReadFromContainer(IDeviceConfig config)
    {
    }

    public override IDeviceConfig CreateNewDefaultConfig()
    {
        // Returns null, so callers receive no default config object.
        return null;
    }

    public override bool HasChanges
    {
        get { return false; }
    }

    private ProfileConfigGroup selectedGroup;
    /// <summary>
    /// Plain backing field with no change notification.
    /// </summary>
    public override ProfileConfigGroup SelectedGroup
    {
        get { return selectedGroup; }
        set { selectedGroup = value; }
    }

    public override List<ReportItem> GetReportItems(int hierarchie)
    {
        return new List<ReportItem>();
    }

    public override void SetHasChanges()
    {
    }
}
