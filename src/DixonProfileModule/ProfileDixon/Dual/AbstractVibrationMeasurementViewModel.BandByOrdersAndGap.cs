/*
 * Adds to the vibration measurement view model the band-by-orders value sources, the gap and
 * channel-status addresses, and the band range and profile hooks. InitBandByOrdersValueSources
 * fills the backing fields for eight band values and one validity flag, in two forms. One form is
 * a BlockAddress per value. The other is a BlockDataSource that reads one member of the
 * AnalysisBandOrderStatus block. The public properties only return those fields, so they hold no
 * value until the init method has run. The remaining members forward to the Analysis object, the
 * analysis view model, the profile or measurement status addresses defined elsewhere in the class.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.Interfaces;
using Prism.Mvvm;
using System.Reflection;
using System.Windows;
using log4net;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

#pragma warning disable 1591

namespace DixonProfileModule.ProfileDixon.Dual
{
    public abstract partial class AbstractVibrationMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement,
        IMeasurementChannelSpecificSubpart, global::DixonProfileModule.Interfaces.IOrderAnalysis, IAnalysisGap, global::DixonProfileModule.Interfaces.IBandAnalysis, ICommonBandAnalysis, global::DixonProfileModule.Interfaces.IPeakVueAnalysis,
        IGapVoltageSource, INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis, IProfilePart, IChannelOk, 
        ISubOverSpeedMRangeMeasurement, ISubOverSpeedMeasurement
    {
        /// <summary>
        /// One static logger shared by all instances, named after the declaring type found through
        /// reflection.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// All nine addresses use block 5 and the channel number cast to byte, so each channel gets
        /// its own set. Band N uses sub-index N (1 to 8), and validity uses 16.
        /// </summary>
        void InitBandByOrdersValueSources()
        {
            _bandByOrders1Source = new BlockAddress(5, (byte)ChannelNumber, 1);
            _bandByOrders2Source = new BlockAddress(5, (byte)ChannelNumber, 2);
            _bandByOrders3Source = new BlockAddress(5, (byte)ChannelNumber, 3);
            _bandByOrders4Source = new BlockAddress(5, (byte)ChannelNumber, 4);
            _bandByOrders5Source = new BlockAddress(5, (byte)ChannelNumber, 5);
            _bandByOrders6Source = new BlockAddress(5, (byte)ChannelNumber, 6);
            _bandByOrders7Source = new BlockAddress(5, (byte)ChannelNumber, 7);
            _bandByOrders8Source = new BlockAddress(5, (byte)ChannelNumber, 8);
            _isBandByOrdersValidSource = new BlockAddress(5, (byte)ChannelNumber, 16);


            // Every block data source below shares this channel-specific base address at index 0.
            // Each one differs only in which field of the decoded AnalysisBandOrderStatus it
            // selects.
            var baseAddress = new BlockAddress(34, (byte) ChannelNumber,0);
            
            // The lambda picks _BandValues[0] as a float, so band 1 maps to array slot 0 and band
            // 8 to slot 7.
            _bandByOrders1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[0], null, null);
            _bandByOrders2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[1], null, null);
            _bandByOrders3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[2], null, null);
            _bandByOrders4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[3], null, null);
            _bandByOrders5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[4], null, null);
            _bandByOrders6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[5], null, null);
            _bandByOrders7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[6], null, null);
            _bandByOrders8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(baseAddress, blk=>blk._BandValues[7], null, null);
            // The validity flag is read as a byte from _IsValid. Unlike the band values, it passes
            // (ushort)1 and 1u instead of nulls.
            _isBandByOrdersValidBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, byte>(baseAddress, blk=>blk._IsValid, (ushort)1, 1u);
        }

        public DravaRia.AtgCommunication.BlockAddress BandByOrders1Source { get { return _bandByOrders1Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders2Source { get { return _bandByOrders2Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders3Source { get { return _bandByOrders3Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders4Source { get { return _bandByOrders4Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders5Source { get { return _bandByOrders5Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders6Source { get { return _bandByOrders6Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders7Source { get { return _bandByOrders7Source; } }
        public DravaRia.AtgCommunication.BlockAddress BandByOrders8Source { get { return _bandByOrders8Source; } }
        public DravaRia.AtgCommunication.BlockAddress IsBandByOrdersValidSource { get { return _isBandByOrdersValidSource; } }

        public BlockDataSource BandByOrders1BlockDataSource { get { return _bandByOrders1BlockDataSource; } }
        public BlockDataSource BandByOrders2BlockDataSource { get { return _bandByOrders2BlockDataSource; } }
        public BlockDataSource BandByOrders3BlockDataSource { get { return _bandByOrders3BlockDataSource; } }
        public BlockDataSource BandByOrders4BlockDataSource { get { return _bandByOrders4BlockDataSource; } }
        public BlockDataSource BandByOrders5BlockDataSource { get { return _bandByOrders5BlockDataSource; } }
        public BlockDataSource BandByOrders6BlockDataSource { get { return _bandByOrders6BlockDataSource; } }
        public BlockDataSource BandByOrders7BlockDataSource { get { return _bandByOrders7BlockDataSource; } }
        public BlockDataSource BandByOrders8BlockDataSource { get { return _bandByOrders8BlockDataSource; } }
        public BlockDataSource IsBandByOrdersValidBlockDataSource { get { return _isBandByOrdersValidBlockDataSource; } }

        /// <summary>
        /// Band-by-orders energy uses the same unit as plain energy-in-band, so changing
        /// EnergyInBandUnitId changes both.
        /// </summary>
        public string EnergyInBandByOrdersUnitId { get { return EnergyInBandUnitId; } }
        
        /// <summary>
        /// The per-band "used" flags are read live from Analysis on every get. This type stores no
        /// copy and raises no change notification for them.
        /// </summary>
        public bool BandByOrdersBand1Used { get { return Analysis.BandByOrdersBand1Used; } }
        public bool BandByOrdersBand2Used { get { return Analysis.BandByOrdersBand2Used; } }
        public bool BandByOrdersBand3Used { get { return Analysis.BandByOrdersBand3Used; } }
        public bool BandByOrdersBand4Used { get { return Analysis.BandByOrdersBand4Used; } }
        public bool BandByOrdersBand5Used { get { return Analysis.BandByOrdersBand5Used; } }
        public bool BandByOrdersBand6Used { get { return Analysis.BandByOrdersBand6Used; } }
        public bool BandByOrdersBand7Used { get { return Analysis.BandByOrdersBand7Used; } }
        public bool BandByOrdersBand8Used { get { return Analysis.BandByOrdersBand8Used; } }


        /// <summary>
        /// Defaults to false. Derived classes override it to mark low-frequency measurements.
        /// </summary>
        public virtual bool IsLowFrequencyMeasurement => false;

        /// <summary>
        /// Gap voltage is off by default: the setter ignores its value and both sources are null. A
        /// derived class must override all three members to support gap voltage.
        /// </summary>
        public virtual bool GapVoltageActive { get { return false; } set { } }
        public virtual DravaRia.AtgCommunication.BlockAddress GapVoltageSource { get { return null; } }
        public virtual BlockDataSource GapVoltageBlockDataSource { get { return null; } }


        /// <summary>
        /// Maps channel number 1 to Channel1 and 2 to Channel2. Any other number, such as 3, also
        /// falls back to Channel1.
        /// </summary>
        public ChannelEnum MeasureChannelAnalysisGap {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        return ChannelEnum.Channel1;
                    case 2:
                        return ChannelEnum.Channel2;
                    default:
                        {
                            return ChannelEnum.Channel1;
                        }
                }
            }
        }

        /// <summary>
        /// The band range always starts at 0. Its upper end is the common band analysis range when
        /// that is a number. When it is NaN, MeasuringRange is used, so a NaN common range with
        /// MeasuringRange 10 gives 0 to 10.
        /// </summary>
        public double BandMeasuringRangeMin => 0;
        public double BandMeasuringRangeMax => !double.IsNaN(_analysisViewModel.CommonBandAnalysisMeasuringRange) ? _analysisViewModel.CommonBandAnalysisMeasuringRange : MeasuringRange;
        
        /// <summary>
        /// Stores any profile. Only for a DixonMonitorDualProfile does it subscribe to both
        /// key-function settings, so that a change to either one raises a SelectedKeySource change
        /// here.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                if (value is DixonMonitorDualProfile device)
                {
                    device.DigitalIn.Key1Fct.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(SelectedKeySource));
                    device.DigitalIn.Key2Fct.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(SelectedKeySource));
                }
            }
        }


        /// <summary>
        /// The channel status addresses are aliases of the measurement status addresses, exposed
        /// under the names that IChannelOk uses.
        /// </summary>
        public BlockAddress ChannelNotOkSource => MeasurementNotOkSource;
        public BlockAddress ChannelDelayedNotOkSource => MeasurementDelayedNotOkSource;
        public BlockAddress ChannelOkSource => MeasurementOkSource;
        public BlockAddress ChannelDelayedOkSource => MeasurementDelayedOkSource;

        /// <summary>
        /// The card-level warning is the static temperature alarm address of the dual profile, so
        /// it is the same for every channel.
        /// </summary>
        public BlockAddress GlobalCardWarning => DixonMonitorDualProfile.BA_TemperaturAlarm;
    }
}
