/*
 * Registers through MEF the factory that builds dynamic-pressure single-channel parts for the two
 * Zalmevan2 monitor device types. The constructor subscribes to culture changes and fills
 * SupportedEvaluations straight away, so the localized summary exists before first use. Create
 * then builds a DynamicPressureSingleChannelPart for a channel and its digital-input feeder.
 * Matching a stored configuration is left to the base class, which is given the name and version
 * passed to its constructor.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using ZalmevanBaseInterface;
using System.Collections.Generic;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class DynamicPressureSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// The name "Zalmevan2DynamicPressure" and version "0.0" passed to the base must match
        /// PROFILE_PART_NAME and PROFILE_PART_VERSION of DynamicPressureSingleChannelPart, which
        /// the part writes into the container and checks again on load.
        /// </summary>
        [ImportingConstructor]
        public DynamicPressureSingleChannelPartFactory(IEventAggregator eventAggregator)
        : base("CommonProfileModule", "lblDynamicPressure", "Zalmevan2DynamicPressure", "0.0")
        {
            // The localized evaluation list is rebuilt on the UI thread whenever the culture
            // changes.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new DynamicPressureSingleChannelPart(channelNo, _feederDi);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // A null device gives a null device type to both comparisons, and the second type is
            // tried only when the first does not match.
            return (new Zalmevan2MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new Zalmevan2HW8MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Joins the localized labels with ", " and cuts off the final separator, for example "0-P,
        /// P-P, RMS". A missing resource key becomes an empty entry.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            // Needs the service locator to be set up before the factory is constructed.
            var resDic = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");

            List<string> supevals = new List<string>();

            supevals.Add(resDic["lblPressure0P"] as string);
            supevals.Add(resDic["lblPressurePP"] as string);
            supevals.Add(resDic["lblPressureRMS"] as string);

            string supevalstr = "";
            foreach (string s in supevals)
            {
                supevalstr += s + ", ";
            }
            // With three labels the joined string always ends in ", ", so cutting two characters
            // never gives a negative length.
            supevalstr = supevalstr.Substring(0, supevalstr.Length - 2);

            SupportedEvaluations = supevalstr;
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Adds nothing to the base check, which compares the stored part name and version for
            // this channel.
            return base.FitsToConfig(channelNo, configContainer);
        }
    }
}
