/*
 * Delta RPM view model for the redundant speed profile. The base view model is built on the first
 * channel's measurement, while the delta RPM value is read from data source 1 of the redundant
 * measurement. Events come from the ChannelRedundant state path. Its single configuration group
 * uses channel value 100, the same value the redundant profile returns for every channel.
 */
using CommonDeviceInterface.Profile;
using WendyProfilModule.Groups;
using WendyProfileModule.Common;
using System.Collections.Generic;
using DravaRia.AtgCommunication;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class DeltaRPMRedundantViewModel : DeltaRPMViewModel
    {
        #region Private

        private AbstractSpeedMeasurementViewModel feederMeasurement2;
        RedundantScalarMeasurement redundancy;

        #endregion

        #region Constructor

        public DeltaRPMRedundantViewModel(AbstractSpeedMeasurementViewModel _feederMeasurement1, AbstractSpeedMeasurementViewModel _feederMeasurement2, RedundantScalarMeasurement _redundancy) : base(_feederMeasurement1)
        {
            feederMeasurement2 = _feederMeasurement2;
            redundancy = _redundancy;
        }

        #endregion

        #region Methods

        protected override void InitConfigGroups()
        {
            // A fresh list holding only this one group, so the base's groups are not kept.
            _configGroups = new List<ProfileConfigGroup>();

            WendyDavConfigGroup configGroup = new WendyDavConfigGroup(this, "^Delta$", "^Delta_O$", "DixonProfileModule", DisplayNameId, OverviewColumn.Processing, (ChannelEnum)100, (GroupType)12);
            _configGroups.Add(configGroup);
        }

        protected override string EventDataSourcePath => "Data.ChannelRedundant.DeltaRPM.State";

        protected override BlockAddress GetDeltaRPMDataSource()
        {
            return redundancy.GetDatasource(1);
        }

        protected override string DisplayNameId => "lblDeltaRedundant";

        protected override bool IsRedundant => true;

        #endregion
    }
}
