/*
 * Holds the settings of one trigger condition and moves them between a BsonDocument and this
 * object, under keys built as path + ".Condition.<Field>". ReadFromBson reads back what
 * WriteToBson writes, but it returns null for conditions that lack a working direction, a
 * rack/slot address or a Uid. GetReportItems turns the values into localized ReportItem rows for
 * one report group.
 */
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonUIInterfaces.I18n;
using System.Collections.Generic;
using System.Windows;

namespace SyvaTec.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    public class TriggerCondition
    {
        public bool Enabled { get; set; }

        public byte WorkingDirection { get; set; }

        public byte Rack { get; set; }

        public byte Slot { get; set; }

        public ushort Uid { get; set; }

        public byte FunctionId { get; set; }
        public float Param1 { get; set; }
        public float Param2 { get; set; }

        /// <summary>
        /// Each property goes under its own key string: path "Groups.0" gives
        /// "Groups.0.Condition.Rack". The Uid key is spelled "UId", and ReadFromBson uses the same
        /// spelling, so the two must change together.
        /// </summary>
        public void WriteToBson(BsonDocument bson, string path)
        {
            bson.SetElement(path + ".Condition.Enabled", Enabled);
            bson.SetElement(path + ".Condition.WorkingDirection", WorkingDirection);
            bson.SetElement(path + ".Condition.Rack", Rack);
            bson.SetElement(path + ".Condition.Slot", Slot);
            bson.SetElement(path + ".Condition.UId", Uid);
            bson.SetElement(path + ".Condition.FunctionId", FunctionId);
            bson.SetElement(path + ".Condition.Param1", Param1);
            bson.SetElement(path + ".Condition.Param2", Param2);
        }

        /// <summary>
        /// Reads the keys WriteToBson produces and passes false or 0 as the fallback for each one.
        /// It then checks whether the resulting condition is usable.
        /// </summary>
        public static TriggerCondition ReadFromBson(BsonDocument bson, string path)
        {
            var retVal = new TriggerCondition();

            retVal.Enabled = bson.GetElementValueOrFallback<bool>(path + ".Condition.Enabled", false);
            retVal.WorkingDirection = bson.GetElementValueOrFallback<byte>(path + ".Condition.WorkingDirection", 0);
            retVal.Rack = bson.GetElementValueOrFallback<byte>(path + ".Condition.Rack", 0);
            retVal.Slot = bson.GetElementValueOrFallback<byte>(path + ".Condition.Slot", 0);
            retVal.Uid = bson.GetElementValueOrFallback<ushort>(path + ".Condition.UId", 0);
            retVal.FunctionId = bson.GetElementValueOrFallback<byte>(path + ".Condition.FunctionId", 0);
            retVal.Param1 = bson.GetElementValueOrFallback<float>(path + ".Condition.Param1", 0);
            retVal.Param2 = bson.GetElementValueOrFallback<float>(path + ".Condition.Param2", 0);

            // The result is null when WorkingDirection is 0, when Rack and Slot are both 0, or
            // when Uid is 0. For example, Rack 0, Slot 3, Uid 5, direction 1 is kept, while Rack
            // 0, Slot 0 is dropped even if Enabled is true. A document missing these keys
            // therefore yields null, so callers must handle null.
            if (retVal.WorkingDirection == 0 || (retVal.Rack == 0 && retVal.Slot == 0) || retVal.Uid == 0)
            {
                return null;
            }
            return retVal;
        }

        /// <summary>
        /// Returns six rows, all in GroupOrder 10 and ordered by PropsOrder 10 to 60. Enabled,
        /// rack, slot and working direction come first as strings, then Param1 and Param2 as
        /// numeric values. Uid and FunctionId are not reported.
        /// </summary>
        public List<ReportItem> GetReportItems(string groupName)
        {
            // Each label lookup is cast with as string, so an entry that is not a string gives a
            // null Description or StringValue.
            var localDic = new I18NResourceDictionary();
            localDic.ModuleId = "SharedDictionaries_Gobal";

            return new List<ReportItem>()
            {
                new ReportItem()
                {
                    // groupName serves both as the displayed group and as its key.
                    Group = groupName,
                    GroupKey = groupName,
                    Description = localDic["lblEnabled"] as string,
                    StringValue = Enabled ? localDic["lblYes"] as string : localDic["lblNo"] as string,
                    GroupOrder = 10,
                    PropsOrder = 10,
                },
                new ReportItem()
                {
                    Group = groupName,
                    GroupKey = groupName,
                    Description = localDic["lblRack"] as string,
                    StringValue = Rack.ToString(),
                    GroupOrder = 10,
                    PropsOrder = 20,
                },
                new ReportItem()
                {
                    Group = groupName,
                    GroupKey = groupName,
                    Description = localDic["lblSlot"] as string,
                    StringValue = Slot.ToString(),
                    GroupOrder = 10,
                    PropsOrder = 30,
                },
                new ReportItem()
                {
                    Group = groupName,
                    GroupKey = groupName,
                    Description = localDic["lblWorkingDirection"] as string,
                    StringValue = WorkingDirection.ToString(),
                    GroupOrder = 10,
                    PropsOrder = 40,
                },
                new ReportItem()
                {
                    Group = groupName,
                    GroupKey = groupName,
                    Description = localDic["lblParam1"] as string,
                    NumericValue = Param1,
                    GroupOrder = 10,
                    PropsOrder = 50,
                },
                new ReportItem()
                {
                    Group = groupName,
                    GroupKey = groupName,
                    Description = localDic["lblParam2"] as string,
                    NumericValue = Param2,
                    GroupOrder = 10,
                    PropsOrder = 60,
                },
            };
        }
    }
}
