/*
 * Keeps a digital output channel's chosen data source and function in the container's status
 * metadata, under paths formatted with the channel number, and relies on the base class for the
 * function block itself. WriteToContainer stores the source address and function id, writes the
 * function block, adds log events for the returned block address and keeps it in ResultBlock.
 * ReadFromContainer reverses this: it matches the stored values against the available sources and
 * functions, reads limits, hysteresis, alarm delay and block address, and then resets change
 * tracking.
 */
namespace GalveTo.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using DravaRia.AtgCommunication;
    using BsonParser;
    using DixonProfileModule.ProfileDixon;
    using log4net;
    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.Interfaces;

    public class DigitalOutModbusDataObject : DigitalOutDataObject
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public DigitalOutModbusDataObject(byte _channelNo, IScalarMeasurement[] feeder, TempProcCJCViewModel cjcViewModel = null)
           : base(_channelNo, feeder, cjcViewModel)
        {
        }

        /// <summary>
        /// Always returns Hidden, so anything bound to it keeps the circuit-mode control out of
        /// sight for this output type.
        /// </summary>
        public override Visibility CircuitModeVisible
        {
            get
            {
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Empty override, so the last call in WriteToContainer adds nothing to the container for
        /// this class.
        /// </summary>
        protected override void WriteStatusMetaDataToContainer(AtgContainer configContainer, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
        }

        public override string OutputType
        {
            get
            {
                // The "as string" cast returns null if the resource entry is not a string.
                return i18nManager.GetResourceDictionary("GalveTo")["lblSoftware"] as string;
            }
        }

        public override void WriteToContainer(AtgContainer configContainer, bool limitSuppression, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            // The source is stored as a uint, and ReadFromContainer finds it again by comparing
            // each available source's ToUInt() with this value.
            metaData.SetElement(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), SelectedDataSource.Item2.Source.ToUInt());
            metaData.SetElement(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), SelectedFunction.FuncId); 
            ProfileHelper.SetStatusMetaData(configContainer, metaData);
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("write: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            // Runs after the status metadata is saved; the returned block address is both logged
            // as events and kept in ResultBlock.
            var bl = WriteFunctionToContainer(configContainer, limitSuppression);
            AddLogEvents(configContainer, bl); 
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("result after Write: : {0}", bl));
            }
            this.ResultBlock = bl;
            WriteStatusMetaDataToContainer(configContainer, allAvailableFunctions);
        }

        public override void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            // read metadata
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);

            // read and search for the selected datasource
            uint dataScrAddrAsUInt = metaData.GetElementValueOrFallback<uint>(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), (uint)0);
            Tuple<IScalarMeasurement, AbstractScalarSource> scr;

            // If no address was stored, the fallback 0 is compared like any other value, so a
            // source whose address converts to 0 would be chosen.
            scr = AvailableDataSources.FirstOrDefault(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt);
            if (scr == null)
            {
                // An unmatched address throws only when checkInactive() returns false; otherwise
                // the first available source is selected.
                if (!ProfileHelper.checkInactive())
                    throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo));

                SelectedDataSource = AvailableDataSources.First();
            }
            else
            {
                SelectedDataSource = scr;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("read: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }
          
            // Read and search for the assigned function
            ushort fctId = metaData.GetElementValueOrFallback<ushort>(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), (ushort)0);
            // Function ids are matched the same way as sources, with 0 as the fallback when no id
            // is stored.
            AbstractFunction fct = AvailableFunctions.FirstOrDefault(x => x.FuncId == fctId);

            if (fct == null)
            {
                // As with the source, a missing match throws unless checkInactive() returns true,
                // in which case the first function is used.
                if (!ProfileHelper.checkInactive())
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo));

                SelectedFunction = AvailableFunctions.First();
            }
            else
            {
                SelectedFunction = fct;
            }

            double limitA;
            double limitB;
            double hys;
            float alarmDelay;
            BlockAddress result;

            // The values come back through out parameters and are copied into the properties
            // afterwards; the alarm delay is applied through SetAlarmDelay.
            this.ReadFunctionFromContainer(
                configContainer: configContainer,
                limitSuppression: limitSuppression,
                innerLimitA: out limitA,
                innerLimitB: out limitB,
                innerHysteresis: out hys,
                innerAlarmDelay: out alarmDelay,
                blockAddress: out result);

            InnerLimitA = limitA;
            InnerLimitB = limitB;
            InnerHysteresis = hys;
            SetAlarmDelay(alarmDelay);
            ResultBlock = result;
            // Called last, after every property has been set, so the values just read become the
            // baseline for change detection.
            ChangeDetectorSetOriginals();
        }
    }
}
