/*
 * Defines the single channel profile part for a channel with no measurement function, the
 * MEF-exported factory that creates it, and a setup wizard page. The part creates a measurement
 * view model and a sensor-input view model for its channel. WriteToContainer stamps the part name
 * and version into the basis info block and fills the channel's data log request block.
 * ReadFromContainer checks the same name and version and throws on a mismatch. The factory checks
 * the same name and version in FitsToConfig, but returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using DryIoc;
using DryIoc.MefAttributedModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using ZalmevanBaseInterface;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Common;
using CommonProfileModule.Profile;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using DryIoc;
using DryIoc.MefAttributedModel;
using Prism.Commands;
using Prism.Mvvm;
using BsonParser;
using DravaRia.AtgCommunication;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Dual.NoFunction
{
    [I18N("CommonProfileModule")]
    public class NoFunctionSingleChannelPart : AbstractSingleChannelPart
    {
        /// <summary>
        /// Written by WriteToContainer and required by ReadFromContainer and FitsToConfig. The
        /// alternative name "NoFunctionSingleChannelPart" is also accepted on reading.
        /// </summary>
        public const string PROFILE_PART_NAME = "WendyNoFunction";
        public const string PROFILE_PART_VERSION = "0.0";

        private BlockAddress _ba_BasisInfo;

        private NoFunctionSensorInputViewModel _sensorInputViewModel;
        private NoFunctionMeasurementViewModel _noFunctionMeasurementViewModel;
        private AbstractConfigProfile _profile;

        /// <summary>
        /// This constructor only passes channel 1 to the base. The view models and the basis info
        /// address are created only by the constructor that takes a channel number.
        /// </summary>
        public NoFunctionSingleChannelPart() : base(1)
        {
        }



        public NoFunctionSingleChannelPart(byte channelNo) : base(channelNo)
        {
            _noFunctionMeasurementViewModel = new NoFunctionMeasurementViewModel(Convert.ToInt32(ChannelNo));
            // The sensor predicate accepts only EddyCurrentSensor components.
            _sensorInputViewModel = new NoFunctionSensorInputViewModel(Convert.ToInt32(ChannelNo), x => x is EddyCurrentSensor);

            InitBlockAddress();
        }


        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(0x0A, 0x01, 0x00);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {

            // This part contributes no config groups of its own, so the returned list is empty.
            var groups = new List<ProfileConfigGroup>
            {

            };

            return groups;


        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // Reads the basis info block and the channel's name and version paths, then checks the
            // name before the version. Versions are compared as strings, so a stored "0.00" fails
            // against "0.0" and throws ProfileConstandException("ProfileVersion").
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var profilePartVersionNo = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            if (basisInfo.GetValue<string>(profilePartNamePath) != ProfilePartName && basisInfo.GetValue<string>(profilePartNamePath) != "NoFunctionSingleChannelPart" )
                throw new ProfileConstandException("ProfileName");

            if (basisInfo.GetValue<string>(profilePartVersionNo) != ProfilePartVersion)
                throw new ProfileConstandException("ProfileVersion");
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            // The name and version are written under the channel's paths so that ReadFromContainer
            // and FitsToConfig can recognise this part later.
            basisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo), ProfilePartName);
            basisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo), ProfilePartVersion);
            var ba = new BlockAddress(0, 0, 0);


            // The data log request block for this channel carries the channel number as its second
            // byte, so channel 2 gives (0x46, 0x02, 0x00). DataLogReqHelper sets it with the
            // address (0, 0, 0) built above.
            var ba2 = new BlockAddress(0x46, ChannelNo, 0x00);
            WendyProfileModule.Common.DataLogReqHelper.SetDataLogReq(configContainer.GetBlock<DataLogReq>(ba2), ba);
        }

    
        /// <summary>
        /// Uses the same key as the factory label and the measurement view model's MeasurementKey.
        /// </summary>
        public override string MeasurementKey { get { return "lblNoFunction"; } }



        public NoFunctionMeasurementViewModel MeasurementViewModel
        {
            get { return _noFunctionMeasurementViewModel; }
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            // A new setup page is created on each call.
            return new NoFunctionSingleChannelSetupViewModel();
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

   


        public override AbstractConfigProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
    }


    /// <summary>
    /// The Export attribute makes this factory discoverable by MEF as an
    /// AbstractCommonSingleChannelPartFactory.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class NoFunctionSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        public NoFunctionSingleChannelPartFactory()
        : base(CommonProfileModule.ModuleKey, "lblNoFunction", NoFunctionSingleChannelPart.PROFILE_PART_NAME, NoFunctionSingleChannelPart.PROFILE_PART_VERSION)
        {
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI)
        {
            // Creates a part for the given channel. The feeder digital-in argument is not passed
            // on.
            return new NoFunctionSingleChannelPart(channelNo);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Each check creates a fresh device-type object and compares it with the device's
            // type. The first match among the four types returns true.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType)
                   || new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType)
                   || new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType)
                   || new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }
 
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // This is the same block (0x0A, 0x01) that the part reads and writes. If the block is
            // missing, the method returns false.
            var basisInfo = configContainer.GetBlock<BasisInfo>(0x0A, 0x01);
            if (basisInfo == null)
                return false;

            // Keys are built inline, so channel 2 checks "ProfilePart2Version" and then
            // "ProfilePart2Name". Unlike ReadFromContainer, the version is checked before the
            // name, and a mismatch returns false instead of throwing.
            if (basisInfo.GetValue<string>("ProfilePart" + channelNo + "Version") != NoFunctionSingleChannelPart.PROFILE_PART_VERSION)
                return false;

            if (basisInfo.GetValue<string>("ProfilePart" + channelNo + "Name") != NoFunctionSingleChannelPart.PROFILE_PART_NAME && basisInfo.GetValue<string>("ProfilePart" + channelNo + "Name") != "NoFunctionSingleChannelPart")
                return false;

            return true;
        }
}

public class NoFunctionSingleChannelSetupViewModel : BindableBase, IWizardSubPage
    {
        /// <summary>
        /// The setup page always allows moving on, and Apply stores nothing.
        /// </summary>
        public bool NextIsActive { get { return true; } }

        public void Apply()
        {
        }

        public object Content
        {
            get
            {
                // Each read of Content constructs a new view instance.
                return new NoFunctionSingleChannelSetupView();
            }
        }
    }

}
