using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using GenericUIModule.WidgetDescription;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using System;

namespace DixonProfileModule.Common
{
    /// <summary>
    /// Helper class to set meta data for several limits used in profile modules. 
    /// </summary>
    public class LimitHelper
    {
        
        /// <summary>
        /// Set meta data for Multiplier State
        /// </summary>
        /// <param name="bson">Profile BSON</param>
        /// <param name="guiPath">GUI Meta Data Path</param>
        /// <param name="measureChannel">Channel to get the measurement</param>
        /// <param name="channelNumber">ChannelNumber</param>
        /// <param name="referenceBlock">Monitoring Block, where flags/limits are part of</param>
        /// <param name="lblFlagName">Channel limit flag</param>
        /// <param name="flagParameter">Channel limit flag parameter</param>
        public static void SetMetaDataLimitMultiplier(BsonDocument bson, string guiPath, ChannelEnum measureChannel, int channelNumber, BlockAddress referenceBlock, string lblFlagName, string flagParameter)
        {
            // Without a monitoring block there is no function status slot to point at, so nothing
            // is written and no empty multiplier widget appears.
            if (referenceBlock == null)
                return;
            
            String flagPath = UIMetaDataPaths.LimitFlagsWidgetPath(guiPath, "Multiplier");
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, flagPath, 1, GuiWidgetOrder.LIMIT, "lblLimitLevelMultiplier");
            int funcRefIndex = referenceBlock.Index - 1;
            FunctionStateConst funcState = new FunctionStateConst();
            BlockAddress functionStatusAddress = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1); 
            // The lambda captures funcRefIndex, so the status word is picked when the data source
            // reads the block, not now; the slot index comes from the block index minus one, e.g.
            // block index 3 reads _FunctionStatus[2], and index 0 would give -1.
            BlockDataSource funcActiveDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(functionStatusAddress, blk => blk._FunctionStatus[funcRefIndex], 2, funcState.STATUS_FUNC_ACTIVE);
            // The key joins "LimitMultiplier" with the label and, if given, the parameter without
            // a separator, so each label and parameter pair gets its own flag entry; calling again
            // with the same pair overwrites that entry.
            flagPath = flagPath + ".Flags." + "LimitMultiplier" + (flagParameter == null ? lblFlagName : lblFlagName + flagParameter) + ".";
            bson.SetElement(flagPath + "Name.TT", lblFlagName);
            // TTP0 is written only with a parameter, so a flag without one keeps just the plain
            // label text.
            if (flagParameter != null)
            {
                bson.SetElement(flagPath + "Name.TTP0", flagParameter);
            }
            bson.SetElement(flagPath + "TrueColor.C", "Blue");
            bson.SetElement(flagPath + "FalseColor.C", "Gray");
            bson.SetElement(flagPath + "State.DS", funcActiveDataSource);
            // Order 20 puts the multiplier flag ahead of suppression flags, which start at 30.
            bson.SetElement(flagPath + "UIOrder.C", 20);
        }


        /// <summary>
        /// Set meta data for Suppression State and old Flag in dummy group/parameter with index reference
        /// </summary>
        /// <param name="bson">Profile BSON</param>
        /// <param name="guiPath">GUI Meta Data Path</param>
        /// <param name="measureChannel">Channel to get the measurement</param>
        /// <param name="channelNumber">ChannelNumber</param>
        /// <param name="supprActiveDataSource">Data Source for suppression active</param>
        /// <param name="lblFlagName">Channel limit flag</param>
        /// <param name="flagParameter">Channel limit flag parameter</param>
        /// <param name="addNotification">Suppression Notification on GUI</param>
        public static void SetMetaDataLimitSuppression(BsonDocument bson, string guiPath, ChannelEnum measureChannel, int channelNumber, BlockDataSource supprActiveDataSource, string lblFlagName, string flagParameter = null, bool addNotification = true, int UIOrderOffset = 0)
        {
            String flagPath = UIMetaDataPaths.LimitFlagsWidgetPath(guiPath, "Suppression");
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, flagPath, 1, GuiWidgetOrder.LIMIT, "lblLimitSuppression");
            // Unlike the multiplier key, this key has an underscore after the prefix; keys already
            // stored in profiles depend on the exact text.
            flagPath = flagPath + ".Flags." + "LimitSuppression_" + (flagParameter == null ? lblFlagName : lblFlagName + flagParameter) + ".";
            bson.SetElement(flagPath + "Name.TT", lblFlagName);
            if (flagParameter != null)
            {
                bson.SetElement(flagPath + "Name.TTP0", flagParameter);
            }
            bson.SetElement(flagPath + "TrueColor.C", "Blue");
            bson.SetElement(flagPath + "FalseColor.C", "Gray");
            bson.SetElement(flagPath + "State.DS", supprActiveDataSource);
            // UIOrderOffset lets callers that add several suppression flags to one widget keep
            // them in a set order after 30.
            bson.SetElement(flagPath + "UIOrder.C", 30 + UIOrderOffset);

            if (addNotification)
            {
                string notifierSuppression = "LimitSuppression";
                // The state is stored per channel number under one shared "LimitSuppression"
                // warning, so each channel adds its own data source, while text and order are the
                // same for all channels and are simply rewritten on each call.
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", notifierSuppression, channelNumber) + ".DS", supprActiveDataSource);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", notifierSuppression) + ".TT", "lblSuppressionActive");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", notifierSuppression) + ".C", 300);
            }
        }


        /// <summary>
        /// Set meta data for Suppression State and old Flag in dummy group/parameter with index reference
        /// </summary>
        /// <param name="bson">Profile BSON</param>
        /// <param name="guiPath">GUI Meta Data Path</param>
        /// <param name="measureChannel">Channel to get the measurement</param>
        /// <param name="channelNumber">ChannelNumber</param>
        /// <param name="referenceMonitor">Monitoring Block, where the suppression state is part of</param>
        /// <param name="lblFlagName">Channel limit flag</param>
        public static void SetMetaDataLimitSuppression(BsonDocument bson, string guiPath, ChannelEnum measureChannel, int channelNumber, AbstractBlock referenceMonitor, string lblFlagName)
        {            
            if (referenceMonitor == null)
                return; // Not all devices have all limits. For example B1 & C1.
            
            // The suppression state is taken from the monitoring block by its index, so callers
            // only pass the block.
            BlockDataSource supprActiveDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS(referenceMonitor.Index);
            // This overload never adds the warning notice, and it passes no flag parameter, so the
            // flag key uses the label alone.
            SetMetaDataLimitSuppression(bson, guiPath, measureChannel, channelNumber, supprActiveDataSource, lblFlagName, null, false);
        }




    }
}
