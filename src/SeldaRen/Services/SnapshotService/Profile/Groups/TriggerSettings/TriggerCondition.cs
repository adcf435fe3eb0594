using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    public class TriggerCondition
    {
        private bool _enabled = false;
        private byte _workingDirection = 0;
        private byte _rack = 0;
        private byte _slot = 0;
        private ushort _uid = 0;
        private byte _functionId = 0;
        private float _param1 = 0;
        private float _param2 = 0;
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }
        public byte WorkingDirection { get { return _workingDirection; } set { _workingDirection = value; } }
        public byte Rack { get { return _rack; } set { _rack = value; } }
        public byte Slot { get { return _slot; } set {  _slot = value; } }
        public UInt16 Uid { get { return _uid; } set { _uid = value; } }
        public byte FunctionId { get { return _functionId; } set { _functionId = value; } }
        public float Param1 { get { return _param1; } set {  _param1 = value; } }
        public float Param2 { get { return _param2; } set { _param2 = value; } }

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

        public static TriggerCondition ReadFromBson(BsonDocument bson, string path)
        {
            var ret = new TriggerCondition();
            ret.Enabled = bson.GetElementValueOrFallback(path + ".Condition.Enabled", false);
            ret.WorkingDirection = bson.GetElementValueOrFallback(path + ".Condition.WorkingDirection", (byte)0);
            ret.Rack = bson.GetElementValueOrFallback(path + ".Condition.Rack", (byte)0);
            ret.Slot = bson.GetElementValueOrFallback(path + ".Condition.Slot", (byte)0);
            ret.Uid = bson.GetElementValueOrFallback(path + ".Condition.UId", (ushort)0);
            ret.FunctionId = bson.GetElementValueOrFallback(path + ".Condition.FunctionId", (byte)0);
            ret.Param1 = bson.GetElementValueOrFallback(path + ".Condition.Param1", (float)0);
            ret.Param2 = bson.GetElementValueOrFallback(path + ".Condition.Param2", (float)0);

            if(ret.WorkingDirection == 0 || ret.Rack == 0 && ret.Slot == 0 || ret.Uid == 0)
            {
                return null;
            }

            return ret;
        }

        public List<ReportItem> GetReportItems(string groupName)
        {
            ResourceDictionary resource = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" }; 

            return new List<ReportItem>()
            {
                new ReportItem(){ Group=groupName, GroupKey=groupName, Description = resource["lblEnabled"] as string, StringValue = Enabled? resource["lblYes"] as string : resource["lblNo"] as string ,GroupOrder =10, PropsOrder =10},
                new ReportItem(){ Group=groupName, GroupKey=groupName, Description = resource["lblRack"] as string, StringValue = Rack.ToString() ,GroupOrder =10, PropsOrder =20},
                new ReportItem(){ Group=groupName, GroupKey=groupName, Description = resource["lblSlot"] as string, StringValue = Slot.ToString() ,GroupOrder =10, PropsOrder =30},
                new ReportItem(){ Group=groupName, GroupKey=groupName, Description = resource["lblWorkingDirection"] as string, StringValue = WorkingDirection.ToString() ,GroupOrder =10, PropsOrder =40},
                new ReportItem(){ Group=groupName, GroupKey=groupName, Description = resource["lblParam1"] as string, NumericValue = Param1 ,GroupOrder =10, PropsOrder =50},
                new ReportItem(){ Group=groupName, GroupKey=groupName, Description = resource["lblParam2"] as string, NumericValue = Param2 ,GroupOrder =10, PropsOrder =60},
            };

        }
     }

}
