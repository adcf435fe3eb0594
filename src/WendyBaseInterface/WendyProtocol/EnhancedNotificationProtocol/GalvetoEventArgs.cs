/*
 * Plain data carriers for device notifications: block removal, data streaming, user-rights
 * changes, log telegrams, card events, IP changes and general events. Most are settable property
 * bags with no logic. Only WendyLogEvent derives values, formatting its time for filtering and
 * caching a time-of-day copy. Some types derive from EventArgs, while the telegram types do not.
 */
using System;
using System.Collections.Generic;

namespace WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol
{
    #region EventArgs
    public class BlockRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Component and index are 16-bit here, unlike the byte ids in
        /// EnhancedInvalidBlockException.
        /// </summary>
        private ushort _component;
        private ushort _index;

        public ushort Component
        {
            get { return _component; }
            set { _component = value; }
        }

        public ushort Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }


    // Telegram 1.0
    public class DataStreamingEvent
    {
        public UInt16 Channel { get; set; }
        public UInt16 SampleRate { get; set; }
        public Single Scaling { get; set; }
        /// <summary>
        /// The sample number or sequence is held as a Single, not an integer type.
        /// </summary>
        public Single SampleNo_Sequence { get; set; }
        public UInt64 Time { get; set; }

        /// <summary>
        /// The class never creates the list, so Samples stays null until a caller assigns one.
        /// </summary>
        public List<UInt16> Samples { get; set; }
    }

    // Telegram 3.0
    public class UserRightsChangeEvent
    {
        public UInt64 UserRightsBitmask { get; set; }
    }

    // Telegram 32.0
    public class DixonLogEvent
    {
        public uint SeqNr { get; set; }
        public DateTime Time { get; set; }
        public byte LogLevel { get; set; }
        public byte Channel { get; set; }
        public byte RackId { get; set; }
        public byte SlotId { get; set; }
        public string Msg { get; set; }
        /// <summary>
        /// An event number and an extended id accompany the message, and neither is interpreted
        /// here.
        /// </summary>
        public UInt16 EventNr { get; set; }
        public uint ExtendedId { get; set; }
    }

    #endregion EventArgs

    #region GalvetoCardEvents, GalvetoLogEvents and GalvetoEvents

    /// <summary>
    /// Wraps all Event attributes of a card event from telegram 0.0 subtype.
    /// </summary>
    public class WendyCardEvent : EventArgs
    {
        #region Fields
        private DateTime _timeStamp;
        private uint _cardId;
        /// <summary>
        /// CardId and SubType are raw 32-bit values that this class maps to nothing; the text is
        /// held separately in Message.
        /// </summary>
        private uint _subType;
        private string _message;
        #endregion

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public uint CardId
        {
            get { return _cardId; }
            set { _cardId = value; }
        }

        public uint SubType
        {
            get { return _subType; }
            set { _subType = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }

    /// <summary>
    /// Holds the attributes of a log event
    /// </summary>
    public class WendyEvent : EventArgs
    {
        #region Fields
        private DateTime _time;
        private uint _eventsubtype;
        private string _msg;
        #endregion

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public uint Eventsubtype
        {
            get { return _eventsubtype; }
            set { _eventsubtype = value; }
        }

        public string Msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }

    /// <summary>
    /// Holds the attributes of an IP change event
    /// </summary>
    public class ChangeIpEvent : EventArgs
    {
        #region Fields
        /// <summary>
        /// The address is held as one 32-bit value, alongside two 16-bit port numbers.
        /// </summary>
        uint _ip;
        ushort _machineStudioPort;
        ushort _atgViewPort;
        #endregion

        public uint Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public ushort MachineStudioPort
        {
            get { return _machineStudioPort; }
            set { _machineStudioPort = value; }
        }
        public ushort AtgViewPort
        {
            get { return _atgViewPort; }
            set { _atgViewPort = value; }
        }
    }

    /// <summary>
    /// Holds all attribtes of a log event from telegram 6.0
    /// </summary>
    public class WendyLogEvent
    {
        /// <summary>
        /// Cache for TimeOnly that stays null until that property is first read.
        /// </summary>
        private DateTime? _timeOnly;
        public UInt32 MsgId { get; set; }
        public DateTime Time { get; set; }
        public byte LogLevel { get; set; }
        public byte AccessLevel { get; set; }
        public byte RackId { get; set; }
        public byte SlotId { get; set; }
        public string Msg { get; set; }


        public string FilterTime
        {
            get
            {
                // Recomputed on every read, so it always follows the current Time.
                return CommonUIInterface.DateAndTime.DateAndTimeFormater.ToDisplayTimeWithMilliseconds(Time);
            }
        }

        public DateTime TimeOnly
        {
            get
            {
                // Computed only once, so later changes to Time do not update TimeOnly. The time of
                // day is moved onto a fixed day and milliseconds are dropped, so 14:05:09.750
                // becomes 14:05:09 and values from different days compare by clock time alone.
                if (_timeOnly == null)
                    _timeOnly = new DateTime(1970, 1, 1, Time.Hour, Time.Minute, Time.Second, DateTimeKind.Utc);
                return _timeOnly.Value;
            }
        }
    }
    #endregion
}
