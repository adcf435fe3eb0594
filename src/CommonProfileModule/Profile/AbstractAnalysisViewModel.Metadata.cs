namespace CommonProfileModule.Profile {
    using DravaRia.AtgCommunication;
    using PelraVia.DefaultDataDescriptions;
    using PelraVia.GeneratedCode;
    using BsonParser;
    using CommonDAVFramework;
    using global::CommonProfileModule.Profile.Dual;
    using CommonUIInterface.I18n;
    using CommonUIInterfaces.I18n;
    using log4net;
    using Prism.Mvvm;
    using System.Linq;
    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.Interfaces;

    /// <summary>
    /// Abstract template of an analysis view model.
    /// </summary>
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting {

        #region Private Attributes
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractAnalysisViewModel));

        #endregion Private Attributes

        #region Public Attributes

        /// <summary>
        /// A path in metadata tree where the description of the data is added.
        /// </summary>
        public string MetaDataDataPath {
            // Channel numbers other than 1 and 2 fall back to channel 1, so the metadata of an
            // out-of-range channel overwrites channel 1 entries instead of failing.
            get {
                switch (ChannelNumber) {
                    case 1:
                        return "Data.Channel1";
                    case 2:
                        return "Data.Channel2";
                    default:
                        return "Data.Channel1";
                }
            }
        }

        /// <summary>
        /// A path in metadata tree where the description for the gui is added.
        /// </summary>
        public string MetaDataGuiPath {
            // Uses the same fallback as MetaDataDataPath, so data and GUI descriptions of an
            // unknown channel both land under channel 1.
            get {
                switch (ChannelNumber) {
                    case 1:
                        return "GUI.Channels.1";
                    case 2:
                        return "GUI.Channels.2";
                    default:
                        return "GUI.Channels.1";
                }
            }
        }

        #endregion Public Attributes

        /// <summary>
        /// Writes EnergyInBandsAnalysis Metadata to container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="vibrMeasViewModel">The viberation measurement view model that uses this analysis.</param>
        protected void WriteEnergyInBandAnalysisMetadataToContainer(AtgContainer container, AbstractVibrationMeasurementViewModel vibrMeasViewModel) {
            // Resolved from the global service locator on each call, so a locator must be set up
            // before any profile is written.
            Ii18nManager i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();

            // Only measurement view models implementing IBandAnalysis carry a band unit; any other
            // one, or null, gets unit id 0 for all eight band values.
            IBandAnalysis bandAnalysis = vibrMeasViewModel as IBandAnalysis;
            // The same unit id is reused for every band value and for the physical quantity
            // written at the end, so all bands share one unit.
            ushort unitID = bandAnalysis == null ? (ushort)0 : i18NManager.GetUnitId(bandAnalysis.EnergyInBandUnitId);

            // Get metadata field
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);

            // Add the analysis id
            statusMetaData.SetElement(AnalyseIdPath + ".C", (ushort)4);

            // Add analysis name
            statusMetaData.SetElement(AnalyseNamePath + ".C", "EnergyInBand");

            // Channel-Defs
            BlockAddress SourceAddrVibration = new BlockAddress(34, (byte)ChannelNumber, 0);

            // EnergyInBand1:
            string bandPath = MetaDataDataPath + ".Analysis";
            // Band N reads element N-1 of Bndvalues from the status block at the channel's
            // address; the index and the "EnergyInBandN" key must stay in step.
            statusMetaData.SetElement(bandPath + ".EnergyInBand1.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[0]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand1.Value.U", unitID);

            // EnergyInBand2:
            statusMetaData.SetElement(bandPath + ".EnergyInBand2.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[1]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand2.Value.U", unitID);

            // EnergyInBand3:
            statusMetaData.SetElement(bandPath + ".EnergyInBand3.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[2]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand3.Value.U", unitID);

            // EnergyInBand4:
            statusMetaData.SetElement(bandPath + ".EnergyInBand4.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[3]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand4.Value.U", unitID);

            // EnergyInBand5:
            statusMetaData.SetElement(bandPath + ".EnergyInBand5.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[4]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand5.Value.U", unitID);

            // EnergyInBand6:
            statusMetaData.SetElement(bandPath + ".EnergyInBand6.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[5]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand6.Value.U", unitID);

            // EnergyInBand7:
            statusMetaData.SetElement(bandPath + ".EnergyInBand7.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[6]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand7.Value.U", unitID);

            // EnergyInBand8:
            statusMetaData.SetElement(bandPath + ".EnergyInBand8.Value.DS", BlockDataSourceHelper.CreateBlockDataSource(SourceAddrVibration, (StatusAnalysis block) => block._PeakValues[7]));
            statusMetaData.SetElement(bandPath + ".EnergyInBand8.Value.U", unitID);

            // ---------------------- Band limits -----------------------------
            const string UNIT_HERTZ = "unit_hertz";

            // Save config value as unit [Hz]
            // EnergyInBand1
            statusMetaData.SetElement(bandPath + ".EnergyInBand1.FrequencyRangeMin.C", Band1RangeMin);
            // Band limits are always tagged as hertz, independent of the unit chosen for the band
            // values.
            statusMetaData.SetElement(bandPath + ".EnergyInBand1.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand2
            statusMetaData.SetElement(bandPath + ".EnergyInBand2.FrequencyRangeMin.C", Band2RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand2.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand3
            statusMetaData.SetElement(bandPath + ".EnergyInBand3.FrequencyRangeMin.C", Band3RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand3.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand4
            statusMetaData.SetElement(bandPath + ".EnergyInBand4.FrequencyRangeMin.C", Band4RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand4.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand5
            statusMetaData.SetElement(bandPath + ".EnergyInBand5.FrequencyRangeMin.C", Band5RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand5.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand6
            statusMetaData.SetElement(bandPath + ".EnergyInBand6.FrequencyRangeMin.C", Band6RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand6.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand7
            statusMetaData.SetElement(bandPath + ".EnergyInBand7.FrequencyRangeMin.C", Band7RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand7.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand8
            statusMetaData.SetElement(bandPath + ".EnergyInBand8.FrequencyRangeMin.C", Band8RangeMin);
            statusMetaData.SetElement(bandPath + ".EnergyInBand8.FrequencyRangeMin.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand1
            statusMetaData.SetElement(bandPath + ".EnergyInBand1.FrequencyRangeMax.C", Band1RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand1.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand2
            statusMetaData.SetElement(bandPath + ".EnergyInBand2.FrequencyRangeMax.C", Band2RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand2.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand3
            statusMetaData.SetElement(bandPath + ".EnergyInBand3.FrequencyRangeMax.C", Band3RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand3.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand4
            statusMetaData.SetElement(bandPath + ".EnergyInBand4.FrequencyRangeMax.C", Band4RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand4.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand5
            statusMetaData.SetElement(bandPath + ".EnergyInBand5.FrequencyRangeMax.C", Band5RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand5.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand6
            statusMetaData.SetElement(bandPath + ".EnergyInBand6.FrequencyRangeMax.C", Band6RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand6.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand7
            statusMetaData.SetElement(bandPath + ".EnergyInBand7.FrequencyRangeMax.C", Band7RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand7.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));
            // EnergyInBand8
            statusMetaData.SetElement(bandPath + ".EnergyInBand8.FrequencyRangeMax.C", Band8RangeMax);
            statusMetaData.SetElement(bandPath + ".EnergyInBand8.FrequencyRangeMax.U", i18NManager.GetUnitId(UNIT_HERTZ));

            // Must run before SetStatusMetaData, because it edits the same document that is
            // written back on the next line.
            WritePhysicalQuantity(statusMetaData, unitID);

            // write current metadata field to container
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// Read all values for the analysis energy in bands.
        /// </summary>
        /// <param name="container">The container that contains the description.</param>
        protected virtual void ReadEnergyInBandsAnalysisFromContainer(AtgContainer container) {
            // Set first, so the selection already shows the band analysis even when one of the
            // checks below throws.
            SelectedAnalysis = AnalysisEnum.EnergyInBandAnalysis;

            // Get analysis block
            AnalysisBand analysisBand = container.GetBlock<AnalysisBand>(_ba_Analysis);

            // Eight band settings are expected; a block with fewer entries throws on indexing
            // before any check runs, with earlier ranges already assigned.
            Band1RangeMin = analysisBand.Bandanalysesetting[0].Lowerfrequency;
            Band1RangeMax = analysisBand.Bandanalysesetting[0].Upperfrequency;
            Band2RangeMin = analysisBand.Bandanalysesetting[1].Lowerfrequency;
            Band2RangeMax = analysisBand.Bandanalysesetting[1].Upperfrequency;
            Band3RangeMin = analysisBand.Bandanalysesetting[2].Lowerfrequency;
            Band3RangeMax = analysisBand.Bandanalysesetting[2].Upperfrequency;
            Band4RangeMin = analysisBand.Bandanalysesetting[3].Lowerfrequency;
            Band4RangeMax = analysisBand.Bandanalysesetting[3].Upperfrequency;
            Band5RangeMin = analysisBand.Bandanalysesetting[4].Lowerfrequency;
            Band5RangeMax = analysisBand.Bandanalysesetting[4].Upperfrequency;
            Band6RangeMin = analysisBand.Bandanalysesetting[5].Lowerfrequency;
            Band6RangeMax = analysisBand.Bandanalysesetting[5].Upperfrequency;
            Band7RangeMin = analysisBand.Bandanalysesetting[6].Lowerfrequency;
            Band7RangeMax = analysisBand.Bandanalysesetting[6].Upperfrequency;
            Band8RangeMin = analysisBand.Bandanalysesetting[7].Lowerfrequency;
            Band8RangeMax = analysisBand.Bandanalysesetting[7].Upperfrequency;

            // The FFT settings are fixed for this analysis: block size 2048, Hamming or Hanning
            // window, 2 averages and evaluation type 2. Any other value aborts reading with
            // ProfileConstandException.
            if (analysisBand.Fftsetting.Blocksize != 2048) {
                throw new ProfileConstandException(@"analysisBand.Fftsetting.Blocksize");
            }

            // Both window types are accepted, so a profile may use either without being rejected.
            if (analysisBand.Fftsetting.Windowtype != WindowTypes.HAMMING && analysisBand.Fftsetting.Windowtype != WindowTypes.HANNING) {
                throw new ProfileConstandException(@"analysisBand.Fftsetting.Windowtype");
            }

            if (analysisBand.Fftsetting.Numberofaverages != 2) {
                throw new ProfileConstandException(@"analysisBand.Fftsetting.Numberofaverages");
            }

            // This check, like the data source check after it, runs only after all band limits
            // have been copied, so a rejected profile still leaves its ranges in the view model.
            if (analysisBand.Fftsetting.Evaluationtype != 2)
            {
                throw new ProfileConstandException(@"analysisBand.Fftsetting.Evaluationtype != 2");
            }

            // The analysis must be fed by the FFT sample output of the dynamic vibration
            // measurement; any other source is refused.
            if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample) {
                throw new ProfileConstandException(@"analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
            }
        }

        /// <summary>
        /// Writes the order analysis metadata (analysis id 1, name) with the physical quantity of
        /// the order peaks to the container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="vibrMeasViewModel">The viberation measurement view model that uses this analysis.</param>
        protected void WriteOrderAnalysisMetadataToContainer(AtgContainer container, AbstractVibrationMeasurementViewModel vibrMeasViewModel) {
            Ii18nManager i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();

            // Without an order analysis view model, or without its peak unit, unit id 0 is used.
            IOrderAnalysis orderAnalysis = vibrMeasViewModel as IOrderAnalysis;
            ushort unitID = orderAnalysis?.PeakUnitId == null ? (ushort)0 : i18NManager.GetUnitId(orderAnalysis.PeakUnitId);

            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
            statusMetaData.SetElement(AnalyseIdPath + ".C", (ushort)1);
            statusMetaData.SetElement(AnalyseNamePath + ".C", "Order");
            WritePhysicalQuantity(statusMetaData, unitID);
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// Writes No Metadata Analysis to container.
        /// </summary>
        /// <param name="container">The container the ise configured to.</param>
        protected void WriteNoAnalysisMetadataToContainer(AtgContainer container) {
            // Get metadata field
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);

            // Analysis Id
            statusMetaData.SetElement(AnalyseIdPath + ".C", (ushort)0);

            // Analysis name
            statusMetaData.SetElement(AnalyseNamePath + ".C", "None"); // KEIN I18N

            // write current metadata field to container
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// Writes the physical quantity for the metadata.
        /// </summary>
        /// <param name="bson">The Metadata document from the container.</param>
        /// <param name="unitId">The metadata for the analysed unit.</param>
        protected void WritePhysicalQuantity(BsonDocument bson, ushort unitId) {
            // The physical quantity is derived from the unit id, so unit id 0 from a missing
            // IBandAnalysis also decides the quantity written here.
            PhysicalQuantity pq = Units.GetPhysicalQuantity(unitId);
            bson.SetElement(MetaDataDataPath + ".Analysis.PhysicalQuantity.C", (byte)pq.Id);
        }
    }

    /// <summary>
    /// Abstract template of an analysis view model.
    /// </summary>
    /// <typeparam name="T">The type of vibration measurement value the analysis is used for</typeparam>
    public abstract class AbstractAnalysisViewModel<T> : AbstractAnalysisViewModel
        where T : AbstractVibrationMeasurementViewModel {

        /// <summary>
        /// Write the current values to the container (profile)
        /// </summary>
        /// <param name="container">Container</param>
        /// <param name="vibrMeasViewModel">The <see cref="AbstractVibrationMeasurementViewModel"/></param>
        public abstract void WriteToContainer(AtgContainer container, T vibrMeasViewModel = null);

        /// <summary>
        /// Reads the Container (profile) and updates all properties in this instance
        /// </summary>
        /// <param name="container">Container</param>
        /// <param name="vibrMeasViewModel">The <see cref="AbstractVibrationMeasurementViewModel"/></param>
        public abstract void ReadFromContainer(AtgContainer container, T vibrMeasViewModel = null);

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAnalysisViewModel"/> class.
        /// </summary>
        public AbstractAnalysisViewModel() : base() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAnalysisViewModel"/> class.
        /// </summary>
        /// <param name="channelNumber">The channel number for which this analysis is used.</param>
        /// <param name="feeder">The config of sensor that feeds this analysis.</param>
        /// <param name="validAnalysisTypes">The analysis type.</param>
        public AbstractAnalysisViewModel(int channelNumber, ISensorInput feeder, params AnalysisEnum[] validAnalysisTypes) : base(channelNumber, feeder, validAnalysisTypes) {
        }

        /// <inheritdoc />
        public override void WriteToContainer(AtgContainer container, AbstractVibrationMeasurementViewModel vibrMeasViewModel = null) {
            // Measurement view models of another type, or null, are ignored silently and nothing
            // is written.
            if (vibrMeasViewModel is T specificVibrMeasViewModel) {
                WriteToContainer(container, specificVibrMeasViewModel);
            }
        }

        /// <inheritdoc />
        public override void ReadFromContainer(AtgContainer container, AbstractVibrationMeasurementViewModel vibrMeasViewModel = null) {
            // As for writing, a mismatched or null measurement view model leaves this instance
            // unchanged.
            if (vibrMeasViewModel is T specificVibrMeasViewModel) {
                ReadFromContainer(container, specificVibrMeasViewModel);
            }
        }
    }
}
