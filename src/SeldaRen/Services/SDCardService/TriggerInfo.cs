/*
 * Plain data record for a trigger with name, time, id and type, plus a localized label for the
 * type.
 */
using System;
using CommonUIInterfaces.I18n;

namespace SeldaRen.Services.SDCardService
{
    public class TriggerInfo
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private TriggerTypeEnum _triggerType = TriggerTypeEnum.Schedule;
        public TriggerTypeEnum TriggerType
        {
            get { return _triggerType; }
            set { _triggerType = value; }
        }

        /// <summary>
        /// Shared by all instances and created on first use with ModuleId "SeldaRen".
        /// </summary>
        private static System.Windows.ResourceDictionary _strings = null;

        static System.Windows.ResourceDictionary Strings
        {
            get
            {
                if (_strings == null)
                {
                    _strings = new I18NResourceDictionary { ModuleId = "SeldaRen" };
                }
                return _strings;
            }
        }
        public string TriggerTypeName
        {
            get
            {
                // Schedule, Event and Manual look up lblSchedule, lblEvent and lblManual, and fall
                // back to the key itself when the lookup gives no string. Logic and any undefined
                // value give an empty string.
                switch (TriggerType)
                {
                    case TriggerTypeEnum.Schedule: { return Strings["lblSchedule"] as string ?? "lblSchedule"; }
                    case TriggerTypeEnum.Event: { return Strings["lblEvent"] as string ?? "lblEvent"; }
                    case TriggerTypeEnum.Logic: { return ""; }
                    case TriggerTypeEnum.Manual: { return Strings["lblManual"] as string ?? "lblManual"; }
                    default: { return ""; }
                }
            }
        }

        private DateTime _time;
        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// An int outside 0 to 3 cast to this enum reaches the default branch of TriggerTypeName
        /// and gets an empty label.
        /// </summary>
        public enum TriggerTypeEnum
        {
        Schedule = 0,
        Event = 1,
        Logic = 2,
        Manual = 3,
        }
    }
}
