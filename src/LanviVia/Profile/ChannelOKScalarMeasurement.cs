/*
 * Presents a "Channel OK" measurement with one scalar source, "ChannelOKCombined", read from block
 * address (13, 1, 0). The constructor first creates that address and then the source that points
 * to it. ScalarSources exposes the source. Every Measurement*Source property and
 * MeasurementNotOkBlockDataSource returns null. The display names are looked up by key in the
 * "LanviVia" resource dictionary of the i18n manager. That manager is resolved from the service
 * locator when the object is constructed.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using System.Collections.Generic;
using LanviVia;
using BsonParser;
using DravaRia.AtgCommunication;
using CommonServiceLocator;
using System.ComponentModel;
using Prism.Mvvm;
using CommonDeviceInterface.ComponentsDatabase;
using WendyProfileModule.Interfaces;

namespace LanviVia.Profile
{
    public class ChannelOKScalarMeasurement : BindableBase, IScalarMeasurement, IDigitalOutNameSettings
    {
        /// <summary>
        /// This public field is the key for DisplayName. It is set to the same key that
        /// MeasurementKey returns, so both names resolve to one entry unless the field is changed.
        /// </summary>
        public string displayNameId;

        COKScalarSource channelOK;
        private BlockAddress _ba_channelOK;

        /// <summary>Interface for the internationalization</summary>
        private Ii18nManager i18nManager =
            ServiceLocator.Current.GetInstance<Ii18nManager>();

        List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        private ChannelEnum _measureChannel = ChannelEnum.NoChannel;

        public ChannelOKScalarMeasurement()
        {
            displayNameId = "lblChannelOK";
            // Block addresses must exist before the scalar sources, because InitScalarSources
            // copies _ba_channelOK into the source's Source. In the other order, Source would be
            // null.
            InitBlockAddresses();
            InitScalarSources();
        }

        private void InitBlockAddresses()
        {
            _ba_channelOK = new BlockAddress(13, 1, 0);
        }
        void InitScalarSources()
        {
            // The source name is "ChannelOKCombined", the module id is "LanviVia" and the display
            // string id is "lblChannelOKCombined". The object initializer links the source to the
            // channel-OK block address.
            channelOK = new COKScalarSource("ChannelOKCombined", 
                "LanviVia", "lblChannelOKCombined") 
                { Source = _ba_channelOK };
            _scalarSources.Add(channelOK);
        }

        /// <summary>AtgDevice members</summary>
        #region AtgDevice members
        public void WriteToContainer(AtgContainer configContainer)
        {
            
        }
        #endregion
        /// <summary>ScalarMeasurements members</summary>
        #region ScalarMeasurements members
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            // Returns the list itself, so callers see the single source added in
            // InitScalarSources.
            get { return _scalarSources; }
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return null; }
        }

        // not implemented in the DigitalOut cards
        public BlockAddress MeasurementNotOkSource
        {
            get { return null; }
        }

        // not implemented in the DigitalOut cards
        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return null; }
        }

        // not implemented in the DigitalOut cards
        public BlockAddress MeasurementOkSource
        {
            get { return null; }
        }

        // not implemented in the DigitalOut cards
        public BlockAddress MeasurementDelayedOkSource
        {
            get { return null; }
        }

        // not implemented in the DigitalOut cards
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }


        /// <summary>Measurement display name</summary>
        public string DisplayName
        {
            // The "as string" cast gives null when the dictionary entry is not a string.
            get { return this.i18nManager.GetResourceDictionary("LanviVia")[this.displayNameId] as string; }
        }

        public string MeasurementDisplayName
        {
            get { return this.i18nManager.GetResourceDictionary("LanviVia")[this.MeasurementKey] as string; }
        }

        public string MeasurementKey
        {
            get { return "lblChannelOK"; }
        }

        public string Name
        {
            get { return "Channel OK"; }
        }

        public string MetaDataGuiPath
        {
            get { return "GUI.Channels.Combined"; }
        }

        public string MetaDataDataPath
        {
            get { return "Data.ChannelCombined"; }
        }
        /// <summary>Value for the channel relation greather than 100 means no relation</summary>
        public ChannelEnum MeasureChannel
        {
            // No code here reassigns _measureChannel, so this always returns
            // ChannelEnum.NoChannel.
            get { return _measureChannel; }
        }

        public string I18NKey { get {return "lblDout_X_COK"; } }

        public IEnumerable<object> ParamsList
        {
            get
            {
                // A new empty list is built on each call, so no parameters are ever supplied.
                return new List<string>();
            }
        }
        #endregion
    }

}
