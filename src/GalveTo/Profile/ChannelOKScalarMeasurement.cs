/*
 * Exposes the combined channel-OK status as one scalar source bound to a fixed block address. The
 * constructor sets the display-name key, then builds the block address, then the source that reads
 * from it. All OK and not-OK block sources return null and WriteToContainer writes nothing, so
 * this measurement adds nothing to the configuration. Display names are looked up in the "GalveTo"
 * resource dictionary on every read.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    /// <summary>
    /// Measurement exposing the combined channel-OK status as a single scalar source. It offers no
    /// OK or not-OK block sources and writes nothing to the configuration.
    /// </summary>
    public class ChannelOKScalarMeasurement : BindableBase, IScalarMeasurement, IDigitalOutNameSettings
    {
        /// <summary>
        /// Public field read by DisplayName on each access, so changing it changes the shown name
        /// without raising a change notification.
        /// </summary>
        public string displayNameId;

        private readonly List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        private COKScalarSource channelOK;
        private BlockAddress _ba_channelOK;
        private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        /// <summary>
        /// Always the combined channel; MeasureChannel exposes it read-only.
        /// </summary>
        private CommonDeviceInterface.Profile.ChannelEnum _measureChannel = CommonDeviceInterface.Profile.ChannelEnum.ChannelComb;

        public ChannelOKScalarMeasurement()
        {
            displayNameId = "lblChannelOK";
            // InitBlockAddresses must run before InitScalarSources, or the source would be given a
            // null address.
            InitBlockAddresses();
            InitScalarSources();
        }

        private void InitBlockAddresses()
        {
            // Fixed address of the combined channel-OK block, used as the data source for the
            // scalar below.
            _ba_channelOK = new BlockAddress(13, 1, 0);
        }

        private void InitScalarSources()
        {
            channelOK = new COKScalarSource("ChannelOKCombined", "GalveTo", "lblChannelOKCombined") {Source = _ba_channelOK};
            _scalarSources.Add(channelOK);
        }

        public void WriteToContainer(AtgContainer configContainer)
        {
        }

        public IEnumerable<AbstractScalarSource> ScalarSources => _scalarSources;

        public BlockDataSource MeasurementNotOkBlockDataSource => null;

        public BlockAddress MeasurementNotOkSource => null;
        public BlockAddress MeasurementDelayedNotOkSource => null;

        public BlockAddress MeasurementOkSource => null;
        public BlockAddress MeasurementDelayedOkSource => null;

        public BlockAddress AdditionalMeasurementOkSource => null;

        /// <summary>
        /// The "as" cast yields null when the entry is not a string.
        /// </summary>
        public string DisplayName => i18nManager.GetResourceDictionary("GalveTo")[displayNameId] as string;

        public string MeasurementDisplayName => i18nManager.GetResourceDictionary("GalveTo")[MeasurementKey] as string;

        public string MeasurementKey => "lblChannelOK";

        public string Name => "Channel OK";

        public string MetaDataGuiPath => "GUI.Channels.Combined";

        public string MetaDataDataPath => "Data.ChannelCombined";

        public CommonDeviceInterface.Profile.ChannelEnum MeasureChannel => _measureChannel;

        public string I18NKey => "lblDout_X_COK";

        /// <summary>
        /// A new empty list is returned on every read.
        /// </summary>
        public IEnumerable<object> ParamsList => new List<string>();
    }

    /// <summary>
    /// Adds nothing to AbstractScalarSource; it only gives the channel-OK source its own type.
    /// </summary>
    public class COKScalarSource : AbstractScalarSource
    {
        public COKScalarSource(string name, string moduleId, string displayNameStringId) : base(name, moduleId, displayNameStringId)
        {
        }
    }
}
