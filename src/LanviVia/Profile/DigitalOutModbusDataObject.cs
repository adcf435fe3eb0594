/*
 * Keeps a digital output channel's chosen data source and function in the status metadata BSON of
 * a configuration container, and leaves the limit settings to the chosen function.
 * WriteToContainer stores the source address and function id under paths that include the channel
 * number, lets the function write its own block, and keeps the returned block address.
 * ReadFromContainer does the reverse: it matches the stored values against the available sources
 * and functions, reads the limits through the matched function, and calls the change detector
 * last. Circuit mode is reported as hidden.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using log4net;
using System.Reflection;
using WendyProfileModule.Interfaces;

namespace LanviVia.Profile
{
    public class DigitalOutModbusDataObject : DigitalOutDataObject
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private BlockAddress _ba_basisInfo;
        public DigitalOutModbusDataObject(byte _channelNo, IScalarMeasurement[] feeder)
            : base(_channelNo, feeder)
        {
            _ba_basisInfo = new BlockAddress(BlockAddress.COMPONENT_METADATA, 0x01, 0x0000);
        }

        public override System.Windows.Visibility CircuitModeVisible
        {
            get
            {
                return System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Left empty, so the call at the end of WriteToContainer adds nothing beyond the two
        /// elements written there.
        /// </summary>
        protected override void WriteStatusMetaDataToContainer(AtgContainer configContainer)
        {
        }

        public override String OutputType
        {
            // The label comes from the "LanviVia" resource dictionary; the "as" cast yields null
            // if that entry is not a string.
            get { return i18nManager.GetResourceDictionary("LanviVia")["lblSoftware"] as string; }
        }

        public override void WriteToContainer(AtgContainer configContainer, Boolean limitSuppression)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            BsonDocument stsMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // The source address is stored as an unsigned integer, and ReadFromContainer converts
            // each available source with the same ToUInt to find a match.
            stsMetaData.SetElement(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), SelectedDataSource.Item2.Source.ToUInt());
            stsMetaData.SetElement(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), SelectedFunction.FuncId);
            // Puts the changed document back into the container so the two new elements become
            // part of its status metadata.
            ProfileHelper.SetStatusMetaData(configContainer, stsMetaData);

            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("write: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            BlockAddress ba = null;
            AbstractScalarSource scalarSource = SelectedDataSource.Item2;
            // ChannelNo is passed in two argument positions and zero is passed for the delay; the
            // function reports the block it wrote through ba.
            SelectedFunction.WriteToContainer(configContainer, ChannelNo, ChannelNo, SelectedDataSource.Item1, scalarSource, limitSuppression, InnerLimitA, InnerLimitB, InnerHysteresis, 0, out ba);
            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("result after Write: : {0}", ba));
            }
            ResultBlock = ba;

            WriteStatusMetaDataToContainer(configContainer);
        }

        public override void ReadFromContainer(AtgContainer configContainer, Boolean limitSuppression)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            // read structure
            BsonDocument stsMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            UInt32 dataScrAddrAsUInt = 0;
            // If the element is missing, the value falls back to 0, and 0 is then matched like any
            // other address.
            dataScrAddrAsUInt = stsMetaData.GetElementValueOrFallback<UInt32>(String.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), 0);

            // If no available source has the stored address, reading throws with the formatted
            // path unless ProfileHelper.checkInactive() returns true, in which case the first
            // source is used. First() throws if the list is empty.
            if (!AvailableDataSources.Any(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt))
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo));
                }

                SelectedDataSource = AvailableDataSources.First();
            }
            else
            {
                SelectedDataSource = AvailableDataSources.First(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt);
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("read: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            System.UInt16 fctId = 0x0000;
            // A missing function id falls back to 0x0000 and goes through the same match-or-throw
            // check as the source.
            fctId = stsMetaData.GetElementValueOrFallback<UInt16>(String.Format(SELECTED_FCT_PATH_NEW, ChannelNo), 0x0000);

            if (!AvailableFunctions.Any(x => x.FuncId == fctId))
            {
                if (!ProfileHelper.checkInactive())
                {
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo));
                }
                SelectedFunction = AvailableFunctions.First();
            }
            else
            {
                SelectedFunction = AvailableFunctions.First(x => x.FuncId == fctId);
            }

            // read contents
            Double innerLimitA;
            Double innerLimitB;
            Double innerHysteresis;
            float innerDelayTime;
            BlockAddress ba = null;
            // Runs only after both selections are resolved, because the function reads its limits
            // for the selected measurement and source.
            SelectedFunction.ReadFromContainer(configContainer, ChannelNo, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, out innerLimitA, out innerLimitB, out innerHysteresis, out innerDelayTime, out ba);
            InnerLimitA = innerLimitA;
            InnerLimitB = innerLimitB;
            InnerHysteresis = innerHysteresis;
            ResultBlock = ba;

            // Called last, after the selections, limits and ResultBlock have all been assigned
            // from the container.
            _changeDetector.SetOriginals();
        }
    }
}
