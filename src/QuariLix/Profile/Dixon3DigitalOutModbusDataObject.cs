/*
 * Stores and restores the configuration of one Modbus-side digital output in a container's status
 * metadata. WriteToContainer puts the selected source and function ID under keys that include the
 * channel number. It then writes the function block and log events through base methods and keeps
 * the resulting block. ReadFromContainer reads the same keys back and matches them against the
 * available sources and functions, then restores limits, hysteresis and delay. Circuit mode is
 * hidden, and the output type shows a software label.
 */
namespace QuariLix.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using DravaRia.AtgCommunication;
    using BsonParser;
    using DixonProfileModule.ProfileDixon;
    using GalveTo.Profile;
    using log4net;
    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.Interfaces;
    using static System.Reflection.MethodBase;

    public class Dixon3DigitalOutModbusDataObject : Dixon3DigitalOutDataObject
    {
        private static readonly ILog Log = LogManager.GetLogger(GetCurrentMethod().DeclaringType);

        /// <summary>
        /// All arguments go to the base; the view model builds these outputs without a CJC view
        /// model, so cjcViewModel stays null.
        /// </summary>
        public Dixon3DigitalOutModbusDataObject(byte _channelNo, IScalarMeasurement[] feeder, TempProcCJCViewModel cjcViewModel = null)
            : base (_channelNo, feeder, cjcViewModel)
        {
        }

        /// <summary>
        /// Always Hidden, so the circuit-mode control is not shown for this kind of output.
        /// </summary>
        public override System.Windows.Visibility CircuitModeVisible
        {
            get
            {
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// The body is empty, so the final call in WriteToContainer adds no further status metadata
        /// for this output.
        /// </summary>
        protected override void WriteStatusMetaDataToContainer(AtgContainer configContainer, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
        }

        public override string OutputType
        {
            get
            {
                // The text is the lblSoftware entry of the QuariLix resource dictionary; an entry
                // that is not a string becomes null through the as cast.
                return i18nManager.GetResourceDictionary("QuariLix")["lblSoftware"] as string;
            }
        }

        public override void WriteToContainer(AtgContainer configContainer, bool limitSuppression, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Keys include the channel number, so channel 7 writes Config.TempProc.DO7.DScr.C.
            // ReadFromContainer reads exactly these keys, so the format strings in both methods
            // must stay in step.
            statusMetaData.SetElement(string.Format("Config.TempProc.DO{0}.DScr.C", base.ChannelNo), (uint)base.SelectedDataSource.Item2.Source.ToUInt());
            statusMetaData.SetElement(string.Format("Config.TempProc.DO{0}.Fct.C", base.ChannelNo), base.SelectedFunction.FuncId);
            // The metadata document is stored back before the function block is written.
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("write: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", ((IMeasurement)base.SelectedDataSource.Item1).DisplayName, base.SelectedDataSource.Item2.DisplayName, base.SelectedDataSource.Item2.Source));
            }
            // The block returned here is passed to AddLogEvents and then kept in ResultBlock.
            var block = WriteFunctionToContainer(configContainer, limitSuppression);
            AddLogEvents(configContainer, block);
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"result after Write: : {block}");
            }
            ResultBlock = block;
            WriteStatusMetaDataToContainer(configContainer, allAvailableFunctions);
        }

        public override void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // A missing key yields 0, which is then matched against the available sources like any
            // stored value.
            uint storedSource = statusMetaData.GetElementValueOrFallback(string.Format("Config.TempProc.DO{0}.DScr.C", base.ChannelNo), (uint)0);
            var dataSource = base.AvailableDataSources.FirstOrDefault(delegate (Tuple<IScalarMeasurement, AbstractScalarSource> x) {
                return x.Item2.Source.ToUInt() == storedSource;
            });
            // When no source matches, this throws with the key name unless
            // ProfileHelper.checkInactive() returns true. In that case the first available source
            // is taken, and First throws if the list is empty.
            if (dataSource == null)
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format("Config.TempProc.DO{0}.DScr.C", base.ChannelNo));
                }
                base.SelectedDataSource = base.AvailableDataSources.First();
            }
            else
            {
                base.SelectedDataSource = dataSource;
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("read: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", ((IMeasurement) base.SelectedDataSource.Item1).DisplayName, base.SelectedDataSource.Item2.DisplayName, base.SelectedDataSource.Item2.Source));
            }
            // The function ID is read as a ushort with fallback 0. It is handled like the source:
            // match by FuncId, otherwise throw or fall back to the first available function.
            ushort storedFunctionId = statusMetaData.GetElementValueOrFallback<ushort>(string.Format("Config.TempProc.DO{0}.Fct.C", base.ChannelNo), (ushort)0);
            var function = base.AvailableFunctions.FirstOrDefault(delegate (AbstractFunction x) {
                return x.FuncId == storedFunctionId;
            });
            if (function == null)
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format("Config.TempProc.DO{0}.Fct.C", base.ChannelNo));
                }
                base.SelectedFunction = base.AvailableFunctions.First();
            }
            else
            {
                base.SelectedFunction = function;
            }
            double innerLimitA;
            double innerLimitB;
            double innerHysteresis;
            float alarmDelay;
            BlockAddress address;
            // Limits, hysteresis, delay and block address come back through out parameters and are
            // copied onto the object; this runs after SelectedFunction is set.
            ReadFunctionFromContainer(configContainer, limitSuppression, out innerLimitA, out innerLimitB, out innerHysteresis, out alarmDelay, out address);
            base.InnerLimitA = innerLimitA;
            base.InnerLimitB = innerLimitB;
            base.InnerHysteresis = innerHysteresis;
            SetAlarmDelay(alarmDelay);
            ResultBlock = address;
            // Called last, after every value from the container has been applied.
            ChangeDetectorSetOriginals();
        }
    }
}
