/*
 * Writes the metadata for each channel's limit flags widget into a BsonDocument, then adds three
 * flags beneath it: limit multiplier, limit suppression and suppression analysis. Each flag method
 * first calls SetMetaDataLimitWidget to register the widget and get its path. It then appends
 * ".Flags.<FlagName>." and writes a name label, blue and gray true/false colours, a state data
 * source and a UI order (20, 30 or 40). The multiplier and analysis flags build their own data
 * source over an element of a SystemStatus array. They write nothing at all when their reference
 * block is null.
 */
using System;
using CommonDeviceInterface.Profile;
using GenericUIModule.WidgetDescription;
using BsonParser;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;

namespace WendyProfileModule.Common
{
    public class LimitHelper
    {
        
        /// <summary>
        /// Registers the limit widget for one channel and returns its path, which the flag methods
        /// extend.
        /// </summary>
        public static string SetMetaDataLimitWidget(BsonDocument bson, string guiPath, ChannelEnum measureChannel, int channelNumber)
        {
            // Only channelNumber 2 selects the "2" path; 1, 3, 4, 0 and any other value use "1". A
            // combined channel 3 therefore writes label lblLimitLevel3 under the "1" widget path.
            string strChanNumber = "1";
            if (channelNumber == 2)
                strChanNumber = "2";
            string strPath = UIMetaDataPaths.LimitFlagsWidgetPath(guiPath, strChanNumber);
            string label;

            // The label carries the channel number only for a combined-channel measurement and
            // numbers 1 to 4; anything else falls back to level 0.
            if (measureChannel == ChannelEnum.ChannelComb)
            {
                switch (channelNumber)
                {
                    case 1:
                        label = "lblLimitLevel1";
                        break;
                    case 2:
                        label = "lblLimitLevel2";
                        break;
                    case 3:
                        label = "lblLimitLevel3";
                        break;
                    case 4:
                        label = "lblLimitLevel4";
                        break;
                    default:
                        label = "lblLimitLevel0";
                        break;
                }
            }
            else label = "lblLimitLevel0";

            // Each call rewrites the same widget entry, so calling several flag methods for one
            // channel is harmless.
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, strPath,
                1,
                GuiWidgetOrder.LIMIT,
                label,
                null, null, null, null);

            return strPath;
        }

        public static void SetMetaDataLimitMultiplier(BsonDocument bson, string guiPath, BlockAddress referenceBlock, ChannelEnum measureChannel, int channelNumber)
        {
            // A null block returns before the widget is registered, so nothing is written for this
            // channel.
            if (referenceBlock == null) return;
            string strPath = SetMetaDataLimitWidget(bson, guiPath, measureChannel, channelNumber);
            // The status array is read from zero, so a block with Index 3 reads
            // _FunctionStatus[2].
            int nReferenceIndex = referenceBlock.Index - 1;

            FunctionStateConst constState = new FunctionStateConst();
            // The data source watches the referenced function's entry in SystemStatus block 1 and
            // is built with the active-function constant.
            BlockDataSource ds = BlockDataSourceHelper.CreateBlockDataSource(
                new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1),
                (SystemStatus blk) => blk._FunctionStatus[nReferenceIndex],
                2,
                constState.STATUS_FUNC_ACTIVE);

            strPath += ".Flags.LimitMultiplier.";

            bson.SetElement(strPath + "Name.TT", "lblLimitMultiplier");
            bson.SetElement(strPath + "TrueColor.C", "Blue");
            bson.SetElement(strPath + "FalseColor.C", "Gray");
            bson.SetElement(strPath + "State.DS", ds);
            bson.SetElement(strPath + "UIOrder.C", 20);

            // This expands to "Data.IO.LimitmultiplierState". The same data source instance drives
            // both the widget flag and this device IO entry.
            string strDevicePath = string.Format("Data.IO.{0}State", "Limitmultiplier");
            bson.SetElement(strDevicePath + ".DS", ds);
        }

        public static void SetMetaDataLimitSuppression(BsonDocument bson, string guiPath, BlockDataSource supprActiveDataSource, ChannelEnum measureChannel, int channelNumber)
        {
            string strPath = SetMetaDataLimitWidget(bson, guiPath, measureChannel, channelNumber);
            strPath += ".Flags.LimitSuppression.";

            bson.SetElement(strPath + "Name.TT", "lblSuppression");
            bson.SetElement(strPath + "TrueColor.C", "Blue");
            bson.SetElement(strPath + "FalseColor.C", "Gray");
            bson.SetElement(strPath + "State.DS", supprActiveDataSource);
            bson.SetElement(strPath + "UIOrder.C", 30);


            // For channel 2 the key is
            // "GUI.Notification.Warning.LimitSuppression.State.2.State.DS". Each channel therefore
            // gets its own state entry under one shared warning.
            string strNotePath = string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "LimitSuppression", channelNumber);
            bson.SetElement(strNotePath + ".DS", supprActiveDataSource);
            // The warning text is common to all channels and is rewritten on each call.
            strNotePath = string.Format("GUI.Notification.Warning.{0}.Text", "LimitSuppression");
            bson.SetElement(strNotePath + ".TT", "lblSuppressionActive");
        }

        public static void SetMetaDataLimitSuppressionAnalysis(BsonDocument bson, string guiPath, AbstractBlock referenceMonitor, ChannelEnum measureChannel, int channelNumber)
        {
            // Same null handling as the multiplier: a missing monitor leaves the document
            // untouched.
            if (referenceMonitor == null) return;
            string strPath = SetMetaDataLimitWidget(bson, guiPath, measureChannel, channelNumber);
            int nReferenceIndex = referenceMonitor.Index - 1;

            MonitorStateConst state = new MonitorStateConst();
            // Reads the monitor's entry in _MonitoringStatus, offset by one as above, and is built
            // with the suppression-active monitor constant.
            BlockDataSource ds = BlockDataSourceHelper.CreateBlockDataSource(
                new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1),
                (SystemStatus blk) => blk._MonitoringStatus[nReferenceIndex],
                2,
                state._STATUS_MON_SUPPR_ACTIVE);

            strPath += ".Flags.LimitSuppressionAnalysis.";

            bson.SetElement(strPath + "Name.TT", "lblSuppressionAnalysis");
            bson.SetElement(strPath + "TrueColor.C", "Blue");
            bson.SetElement(strPath + "FalseColor.C", "Gray");
            bson.SetElement(strPath + "State.DS", ds);
            bson.SetElement(strPath + "UIOrder.C", 40);
        }
    }
}
