/*
 * Exports a factory that creates Dixon6 dynamic-pressure channel parts, decides which devices they
 * support and recognizes matching stored configurations. It keeps a comma-separated list of
 * supported evaluations in the current culture and rebuilds it when the culture changes.
 * FitsToConfig checks both the profile part name and the version stored for the channel.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonProfileModule.Common;
using JalteRo.Profile.Dual.DynamicPressure;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using ElroNor.Common;
using Dixon6BaseInterface;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Windows;
using CommonDeviceInterface.Device;
using Prism.Commands;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using Prism.Events;

namespace ElroNor.Profile.Dual.DynamicPressure
{
    /// <summary>
    /// Exported under the abstract factory type, so it is found together with the other
    /// single-channel part factories.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6DynamicPressureSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        private readonly Ii18nManager _i18nManager;

        /// <summary>
        /// Passes the resource namespace, label key, part name and part version to the base class.
        /// </summary>
        [ImportingConstructor]
        public Dixon6DynamicPressureSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) : base("ElroNor", "lblDynamicPressure", Dixon6DynamicPressureSingleChannelPart.PROFILE_PART_NAME_DIXON6, Dixon6DynamicPressureSingleChannelPart.PROFILE_PART_VERSION_DIXON6)
        {
            _i18nManager = i18nManager;
            // The culture handler runs on the UI thread; the list is also built once at
            // construction, so it is set before any culture change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }
        /// <summary>
        /// Each call returns a new part for the given channel, built from the two feeders.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6DynamicPressureSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        /// <summary>
        /// Either of the two monitor-card device types is accepted; a null device passes a null
        /// DeviceType to both comparisons.
        /// </summary>
        public override bool SupportsDevice(IWendyDevice device)
        {
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Looks up six labels in the ElroNor resources for the current culture and joins them with
        /// ", ".
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary dict = _i18nManager.GetResourceDictionary("ElroNor");
            List<string> evaluationList = new List<string>();
            evaluationList.Add(dict["lblPressure0P"] as string);
            evaluationList.Add(dict["lblPressurePP"] as string);
            evaluationList.Add(dict["lblPressureRMS"] as string);
            evaluationList.Add(dict["lblVoltageInput0P"] as string);
            evaluationList.Add(dict["lblVoltageInputPP"] as string);
            evaluationList.Add(dict["lblVoltageInputRMS"] as string);
            string values = "";
            foreach (string evaluation in evaluationList)
            {
                values += evaluation + ", ";
            }
            // Removes the trailing ", " left by the loop; for example "A, B, " becomes "A, B". The
            // list always has six entries, so the string is never shorter than two characters
            // here.
            values = values.Substring(0, values.Length - 2);
            SupportedEvaluations = values;
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Reads the profile info block at address (10, 0x01); if that block is missing, the
            // config does not fit.
            BasisInfo configProfileInfoBlock = configContainer.GetBlock<BasisInfo>(10, 0x01);
            if (configProfileInfoBlock != null)
            {
                var profileVersion = configProfileInfoBlock.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                // The stored part name must equal ProfilePartName and the stored version must pass
                // IsValidProfileVersion; if either fails, the method returns false.
                if (configProfileInfoBlock.GetValue<string>(AbstractSingleChannelPartFactory
                    .GetProfilePartNamePath(channelNo)) == ProfilePartName &&
                    Dixon6DynamicPressureSingleChannelPart.IsValidProfileVersion(profileVersion))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
