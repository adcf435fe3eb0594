/*
 * A log entry whose level, access level, time and sequence number are fixed at construction. Only
 * Message can change, and changing it raises a notification.
 */
using System;

using DravaRia.AtgCommunication;

using Prism.Mvvm;

namespace SeldaRen.Services.SystemLog.SystemLogExtension
{
    public class SystemLogItem : Prism.Mvvm.BindableBase
    {
        private string _message;

        public SystemLogItem(SysLogLevel logLevel, SysLogAccessLevel accessLevel, DateTime time, UInt32 seqNr, String message)
        {
            this.LogLevel = logLevel;
            this.AccessLevel = accessLevel;
            this.Time = time;
            this.SeqNr = seqNr;
            this.Message = message;
        }

        public bool CheckLogLevel(SysLogLevel logLevel, SysLogAccessLevel accessLevel)
        {
            // Compares the enums by their underlying values. An item is shown only if both values
            // reach the thresholds. With SystemLogExtensionImpl's thresholds, that means an
            // AccessLevel at or above Developer and a LogLevel at or above Info, or at or above
            // Debug in developer mode.
            return (this.AccessLevel >= accessLevel && this.LogLevel >= logLevel);
        }

        public SysLogLevel LogLevel
        {
            get;
        }

        public SysLogAccessLevel AccessLevel
        {
            get;
        }

        public DateTime Time
        {
            get;
        }
        public UInt32 SeqNr
        {
            get;
        }
        public String Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }
    }
}
