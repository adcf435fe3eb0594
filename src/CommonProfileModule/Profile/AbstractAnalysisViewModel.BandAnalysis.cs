/*
 * Moves band-analysis settings between the view model's eight BandN range properties and the
 * AnalysisBand block of an AtgContainer, and writes status metadata that describes the band
 * results. The two write methods copy BandN min/max into Bandanalysesetting slot N-1 and set fixed
 * FFT values and the data source; they differ only in window type and evaluation type. The read
 * method copies the ranges back and throws ProfileConstandException when the FFT values or data
 * source differ from the band-analysis write, so a block written for energy in bands is rejected.
 * The metadata method gets the status metadata document, fills in analysis identity, per-band
 * value sources, units and ranges, and passes it back to ProfileHelper.SetStatusMetaData.
 */
using System.Windows.Controls;

using DravaRia.AtgCommunication;

using PelraVia.GeneratedCode;

using CommonDAVFramework.Attributes;

using CommonUIInterfaces.I18n;


using Prism.Mvvm;
using PelraVia.DefaultDataDescriptions;
using WendyProfileModule.Interfaces;
using WendyProfileModule;

namespace CommonProfileModule.Profile
{
    public abstract partial class AbstractAnalysisViewModel : BindableBase, WendyBaseInterface.WendyProfile.IResetCustomSetting
    {
        /// <summary>
        /// Writes the band-analysis configuration into the block fetched through _ba_Analysis. The
        /// FFT constants set here are the exact values ReadBandAnalysisFromContainer demands, so
        /// changing one side without the other makes profiles unreadable.
        /// </summary>
        protected virtual void WriteBandAnalysisToContainer(AtgContainer container)
        {
            // The code below indexes Bandanalysesetting from 0 to 7, so the block must hold at
            // least eight band entries or the indexing throws.
            AnalysisBand analysisBand = container.GetBlock<AnalysisBand>(_ba_Analysis);

            // Band1 maps to index 0 and Band8 to index 7, lower frequency from RangeMin and upper
            // from RangeMax; nothing here checks that min is below max.
            analysisBand.Bandanalysesetting[0].Lowerfrequency = Band1RangeMin;
            analysisBand.Bandanalysesetting[0].Upperfrequency = Band1RangeMax;
            analysisBand.Bandanalysesetting[1].Lowerfrequency = Band2RangeMin;
            analysisBand.Bandanalysesetting[1].Upperfrequency = Band2RangeMax;
            analysisBand.Bandanalysesetting[2].Lowerfrequency = Band3RangeMin;
            analysisBand.Bandanalysesetting[2].Upperfrequency = Band3RangeMax;
            analysisBand.Bandanalysesetting[3].Lowerfrequency = Band4RangeMin;
            analysisBand.Bandanalysesetting[3].Upperfrequency = Band4RangeMax;
            analysisBand.Bandanalysesetting[4].Lowerfrequency = Band5RangeMin;
            analysisBand.Bandanalysesetting[4].Upperfrequency = Band5RangeMax;
            analysisBand.Bandanalysesetting[5].Lowerfrequency = Band6RangeMin;
            analysisBand.Bandanalysesetting[5].Upperfrequency = Band6RangeMax;
            analysisBand.Bandanalysesetting[6].Lowerfrequency = Band7RangeMin;
            analysisBand.Bandanalysesetting[6].Upperfrequency = Band7RangeMax;
            analysisBand.Bandanalysesetting[7].Lowerfrequency = Band8RangeMin;
            analysisBand.Bandanalysesetting[7].Upperfrequency = Band8RangeMax;

            //Fft Setting
            analysisBand.Fftsetting.Blocksize = 2048;
            // The Hanning window is what separates this setup from WriteEnergyInBandsToContainer,
            // which writes a flat-top window instead.
            analysisBand.Fftsetting.Windowtype = WindowTypes.HANNING;
            analysisBand.Fftsetting.Numberofaverages = 2;
            // Evaluation type 1 is checked on read; the energy-in-bands write uses 2.
            analysisBand.Fftsetting.Evaluationtype = 1;

            //Set DataSource - Raw-Signalblock
            analysisBand.Datasource = _ba_MeasureVibDyn_ValueFftSample;
        }

        /// <summary>
        /// Builds the status metadata for a band analysis. It reads the metadata document, writes
        /// the analysis id and name, then for each of the eight bands a value data source with its
        /// unit and the min and max frequency with the hertz unit, then the physical quantity, and
        /// finally stores the document again.
        /// </summary>
        protected void WriteBandAnalysisMetadataToContainer(AtgContainer container,
            Dual.AbstractVibrationMeasurementViewModel vibrMeasViewModel)
        {
            // The i18n manager is resolved from the global service locator on every call, so a
            // registration must exist before this runs.
            Ii18nManager i18nManager =
                CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The view model is used through its IBandAnalysis interface; a null vibrMeasViewModel
            // gives a null here.
            IBandAnalysis bandAnalysis = vibrMeasViewModel;
            // With no band-analysis object the unit id falls back to 0, so a null view model
            // yields value units of 0 rather than an exception.
            ushort unitId = bandAnalysis != null ? i18nManager.GetUnitId(bandAnalysis.BandUnitId) : (ushort)0;

            // All SetElement calls below change this document; it is handed back to
            // ProfileHelper.SetStatusMetaData at the end of the method.
            BsonParser.BsonDocument metadata = ProfileHelper.GetStatusMetaData(container);
            // Stores the analysis id as the ushort constant 2 and, below, the name "Band", under
            // the shared id and name paths.
            metadata.SetElement(
                $"{AnalyseIdPath}.C",
                (ushort)2
            );
            metadata.SetElement(
                $"{AnalyseNamePath}.C",
                "Band"
            );

            // Address of the status block read by the value data sources: block number 34, the
            // channel number cast to byte, and 0 as the last component.
            const byte blockNumber = 34;
            BlockAddress analysisBandBlockAddress = new BlockAddress(blockNumber, (byte)ChannelNumber, (short)0);
            // Every key below hangs off this prefix; for example Band3's upper limit ends up at
            // MetaDataDataPath plus ".Analysis.Band3.FrequencyRangeMax.C".
            string path = $"{MetaDataDataPath}.Analysis";
            // Each band's value source selects one entry of _PeakValues from the StatusAnalysis
            // block at that address, BandN using index N-1, so all eight read the same block.
            metadata.SetElement(
                $"{path}.Band1.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[0])
            );
            // All eight bands share the single unit id computed above.
            metadata.SetElement($"{path}.Band1.Value.U", unitId);


            metadata.SetElement(
                $"{path}.Band2.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[1])
            );
            metadata.SetElement($"{path}.Band2.Value.U", unitId);

            metadata.SetElement(
                $"{path}.Band3.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[2])
            );
            metadata.SetElement($"{path}.Band3.Value.U", unitId);

            metadata.SetElement(
                $"{path}.Band4.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[3])
            );
            metadata.SetElement($"{path}.Band4.Value.U", unitId);

            metadata.SetElement(
                $"{path}.Band5.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[4])
            );
            metadata.SetElement($"{path}.Band5.Value.U", unitId);

            metadata.SetElement(
                $"{path}.Band6.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[5])
            );
            metadata.SetElement($"{path}.Band6.Value.U", unitId);

            metadata.SetElement(
                $"{path}.Band7.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[6])
            );
            metadata.SetElement($"{path}.Band7.Value.U", unitId);

            metadata.SetElement(
                $"{path}.Band8.Value.DS",
                BlockDataSourceHelper.CreateBlockDataSource(analysisBandBlockAddress,
                    (StatusAnalysis blk) => blk._PeakValues[7])
            );
            metadata.SetElement($"{path}.Band8.Value.U", unitId);

            // Frequency limits are stored as the current property values, not read from the
            // container, so they match the container only if WriteBandAnalysisToContainer used the
            // same values.
            metadata.SetElement($"{path}.Band1.FrequencyRangeMin.C",
                Band1RangeMin);
            // The hertz unit id is looked up again for every limit; all sixteen lookups use the
            // same key.
            metadata.SetElement(
                $"{path}.Band1.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band2.FrequencyRangeMin.C",
                Band2RangeMin);
            metadata.SetElement(
                $"{path}.Band2.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band3.FrequencyRangeMin.C",
                Band3RangeMin);
            metadata.SetElement(
                $"{path}.Band3.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band4.FrequencyRangeMin.C",
                Band4RangeMin);
            metadata.SetElement(
                $"{path}.Band4.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band5.FrequencyRangeMin.C",
                Band5RangeMin);
            metadata.SetElement(
                $"{path}.Band5.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band6.FrequencyRangeMin.C",
                Band6RangeMin);
            metadata.SetElement(
                $"{path}.Band6.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band7.FrequencyRangeMin.C",
                Band7RangeMin);
            metadata.SetElement(
                $"{path}.Band7.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band8.FrequencyRangeMin.C",
                Band8RangeMin);
            metadata.SetElement(
                $"{path}.Band8.FrequencyRangeMin.U",
                i18nManager.GetUnitId("unit_hertz")
            );

            // Upper limits follow the same pattern as the lower ones, Band1 through Band8.
            metadata.SetElement($"{path}.Band1.FrequencyRangeMax.C",
                Band1RangeMax);
            metadata.SetElement(
                $"{path}.Band1.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band2.FrequencyRangeMax.C",
                Band2RangeMax);
            metadata.SetElement(
                $"{path}.Band2.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band3.FrequencyRangeMax.C",
                Band3RangeMax);
            metadata.SetElement(
                $"{path}.Band3.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band4.FrequencyRangeMax.C",
                Band4RangeMax);
            metadata.SetElement(
                $"{path}.Band4.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band5.FrequencyRangeMax.C",
                Band5RangeMax);
            metadata.SetElement(
                $"{path}.Band5.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band6.FrequencyRangeMax.C",
                Band6RangeMax);
            metadata.SetElement(
                $"{path}.Band6.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band7.FrequencyRangeMax.C",
                Band7RangeMax);
            metadata.SetElement(
                $"{path}.Band7.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );
            metadata.SetElement($"{path}.Band8.FrequencyRangeMax.C",
                Band8RangeMax);
            metadata.SetElement(
                $"{path}.Band8.FrequencyRangeMax.U",
                i18nManager.GetUnitId("unit_hertz")
            );

            // The physical quantity gets the same unit id as the band values, so it is also 0 when
            // no band-analysis object was given.
            WritePhysicalQuantity(metadata, unitId);

            // Writes the modified document back into the container.
            ProfileHelper.SetStatusMetaData(container, metadata);
        }

        /// <summary>
        /// Loads a band-analysis profile into the view model. SelectedAnalysis and all sixteen
        /// range properties are set before any validation, so when a check below throws, these
        /// properties already hold the container's values.
        /// </summary>
        protected virtual void ReadBandAnalysisFromContainer(AtgContainer container)
        {
            SelectedAnalysis = AnalysisEnum.BandAnalysis;

            // Reads the same block that the write methods fill.
            AnalysisBand analysisBand = container.GetBlock<AnalysisBand>(_ba_Analysis);

            // Mirror of the write: index N-1 feeds BandN, lower frequency to RangeMin and upper to
            // RangeMax.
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

            //Fft Setting
            if (analysisBand.Fftsetting.Blocksize != 2048)
            {
                // Block size must be exactly 2048; the exception message names the field that
                // failed.
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("analysisBand.Fftsetting.Blocksize");
            }

            // The window must be Hanning, so a block written by WriteEnergyInBandsToContainer,
            // which uses flat top, fails here.
            if (analysisBand.Fftsetting.Windowtype != WindowTypes.HANNING)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException(
                    "analysisBand.Fftsetting.Windowtype");
            // The number of averages must be 2, the value both write methods set.
            if (analysisBand.Fftsetting.Numberofaverages != 2)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException(
                    "analysisBand.Fftsetting.Numberofaverages");
            // Evaluation type must be 1; energy-in-bands writes 2, so it would also fail here.
            if (analysisBand.Fftsetting.Evaluationtype != 1)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException(
                    "analysisBand.Fftsetting.Evaluationtype != 1");

            //Set DataSource - Raw-Signalblock
            if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException(
                    "analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
        }

        /// <summary>
        /// Writes the same eight band ranges into the same block as WriteBandAnalysisToContainer,
        /// but with a flat-top window and evaluation type 2; the block size, averages and data
        /// source are the same.
        /// </summary>
        protected virtual void WriteEnergyInBandsToContainer(AtgContainer container)
        {
            AnalysisBand analysisBand = container.GetBlock<AnalysisBand>(_ba_Analysis);

            analysisBand.Bandanalysesetting[0].Lowerfrequency = Band1RangeMin;
            analysisBand.Bandanalysesetting[0].Upperfrequency = Band1RangeMax;
            analysisBand.Bandanalysesetting[1].Lowerfrequency = Band2RangeMin;
            analysisBand.Bandanalysesetting[1].Upperfrequency = Band2RangeMax;
            analysisBand.Bandanalysesetting[2].Lowerfrequency = Band3RangeMin;
            analysisBand.Bandanalysesetting[2].Upperfrequency = Band3RangeMax;
            analysisBand.Bandanalysesetting[3].Lowerfrequency = Band4RangeMin;
            analysisBand.Bandanalysesetting[3].Upperfrequency = Band4RangeMax;
            analysisBand.Bandanalysesetting[4].Lowerfrequency = Band5RangeMin;
            analysisBand.Bandanalysesetting[4].Upperfrequency = Band5RangeMax;
            analysisBand.Bandanalysesetting[5].Lowerfrequency = Band6RangeMin;
            analysisBand.Bandanalysesetting[5].Upperfrequency = Band6RangeMax;
            analysisBand.Bandanalysesetting[6].Lowerfrequency = Band7RangeMin;
            analysisBand.Bandanalysesetting[6].Upperfrequency = Band7RangeMax;
            analysisBand.Bandanalysesetting[7].Lowerfrequency = Band8RangeMin;
            analysisBand.Bandanalysesetting[7].Upperfrequency = Band8RangeMax;

            //Fft Setting
            analysisBand.Fftsetting.Blocksize = (short)2048;
            // Flat top instead of Hanning is one of the two differences from the band-analysis
            // write.
            analysisBand.Fftsetting.Windowtype = WindowTypes.FLAT_TOP;
            analysisBand.Fftsetting.Numberofaverages = (short)2;
            // Evaluation type 2 instead of 1 is the other difference;
            // ReadBandAnalysisFromContainer rejects this value.
            analysisBand.Fftsetting.Evaluationtype = (short)2;

            //Set DataSource - Raw-Signalblock
            analysisBand.Datasource = _ba_MeasureVibDyn_ValueFftSample;
        }
    }
}
