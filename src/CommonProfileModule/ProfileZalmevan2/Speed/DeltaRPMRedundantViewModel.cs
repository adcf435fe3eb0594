/*
 * Defines a delta-RPM view model for a redundant speed configuration. It takes two speed
 * measurements and a redundant scalar measurement, passes the first measurement to the base view
 * model and keeps the other two in fields. It then overrides the base hooks: one configuration
 * group on the combined channel, a fixed event path, the redundancy's data source, the display
 * label, and a redundancy flag of true.
 */
using System.Collections.Generic;
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile.Speed;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using WendyProfilModule.Groups;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    public class DeltaRPMRedundantViewModel : DeltaRPMViewModel
    {
        private readonly AbstractSpeedMeasurementViewModel feederMeasurement2;
        private readonly RedundantScalarMeasurement redundancy;

        public DeltaRPMRedundantViewModel(AbstractSpeedMeasurementViewModel _feederMeasurement1,
            AbstractSpeedMeasurementViewModel _feederMeasurement2,
            RedundantScalarMeasurement _redundancy)
            : base(_feederMeasurement1)
        {
            feederMeasurement2 = _feederMeasurement2;
            redundancy = _redundancy;
        }

        protected override void InitConfigGroups()
        {
            // Assigns a new list, so any groups held before are dropped and only the group built
            // below remains.
            _configGroups = new List<ProfileConfigGroup>();

            // The group is matched by the patterns "^Delta$" and "^Delta_O$" on ChannelComb, and
            // its label comes from DisplayNameId ("lblDeltaRedundant").
            WendyDavConfigGroup machineToToothGroup = new WendyDavConfigGroup(this,
                "^Delta$", "^Delta_O$", @"CommonProfileModule", DisplayNameId,
                OverviewColumn.None,
                ChannelEnum.ChannelComb,
                GroupType.Undefined);
            _configGroups.Add(machineToToothGroup);
        }

        protected override string EventDataSourcePath => "Data.ChannelRedundant.DeltaRPM.State";

        protected override BlockAddress GetDeltaRPMDataSource()
        {
            // The delta-RPM values come from data source 1 of the redundancy measurement, not from
            // either feeder measurement.
            return redundancy.GetDatasource(1);
        }

        protected override string DisplayNameId => "lblDeltaRedundant";
        protected override bool IsRedundant => true;
    }

}
