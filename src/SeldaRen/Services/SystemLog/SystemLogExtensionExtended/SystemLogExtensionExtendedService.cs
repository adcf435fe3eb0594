/*
 * Defines the extended log item shown in the system-log grid, plus grid customizations and a
 * record for a gap in the sequence. An item splits its raw parameter string at record-separator
 * characters. It builds its display message on demand by parsing a per-event definition byte
 * table, which is built once from the global resource dictionary; if parsing fails, it logs the
 * error and shows a translated error text. MyTableView clears all column filters when developer
 * mode changes, and it hands out filter columns that reject ordering comparisons on Message.
 * MissingEventObj holds the bounds of a gap between two sequence numbers.
 */
namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;

    using CommonServiceLocator;
    using Prism.Events;
    using CommonUIInterface.AppHandling;
    using log4net;

    using CommonDeviceInterface.LogEvent;
    using DevExpress.Xpf.Grid;

    using global::SeldaRen.Services.SystemLog.SystemLogExtension;

    public class SystemLogItemExtended : SystemLogItem
    {
        /// <summary>
        /// Builds the definition byte table from the global dictionary on the first
        /// UpdateMessageAndChannelName call, unless UpdateTranslations has built it already; items
        /// are read from a file before the dictionary is needed.
        /// </summary>
        private static void EnsureTranslations()
        {
            // Under the lock, concurrent first calls build the table only once.
            lock (translationsLock)
            {
                if (RawEventDefinitionBytes == null)
                {
                    UpdateTranslations(ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal"));
                }
            }
        }

        public static void UpdateTranslations(ResourceDictionary globalRes)
        {
            _globalRes = globalRes;
            // A fresh dictionary replaces the old one, so each call rebuilds every definition from
            // the given resources. A duplicate definition id makes Add throw.
            RawEventDefinitionBytes = new Dictionary<ushort, byte[]>();
            foreach (var def in LogEventDefinitions)
            {
                RawEventDefinitionBytes.Add(def.Id, def.GetEventBytes(globalRes).ToArray());
            }
        }

        public SystemLogItemExtended(
            SysLogLevel logLevel,
            DateTime time,
            uint seqNr,
            string unsplittedParameters,
            byte channel,
            byte rack,
            byte slot,
            ushort eventNr,
            uint extendedId,
            LogSource logSource,
            SysLogAccessLevel accessLevel = SysLogAccessLevel.Developer) : base(logLevel, accessLevel, time, seqNr, unsplittedParameters)
        {
            // A null parameter string yields an empty array; a string of "a", the separator and
            // "b" yields two parameters.
            ParamArray = unsplittedParameters == null ? new string[0] : unsplittedParameters.Split(recordSeperator);
            ChannelNo = channel;
            Slot = slot;
            Rack = rack;
            ExtendedId = extendedId;
            EventNr = eventNr;
            LogSource = logSource;
        }

        public void UpdateMessageAndChannelName()
        {
            EnsureTranslations();
            try
            {
                // The event number selects the definition bytes, and ExtendedId and the parameters
                // fill the parse context. An unknown event number makes the dictionary lookup
                // throw, which lands in the catch.
                Message = TextParser.ParseStringExp(new Tokenizer(RawEventDefinitionBytes[EventNr].ToArray()), new Context((int)ExtendedId, ParamArray));
            }
            catch (Exception ex)
            {
                var paramString = string.Join(";", ParamArray);
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"Error while parsing system event with id {EventNr}, ExtendedId {ExtendedId} and parameters: {paramString}", ex);
                }

                // The fallback text formats the lblErrorParsingSystemEvent resource with the event
                // number, the extended id and the parameters joined by semicolons.
                Message = string.Format(_globalRes["lblErrorParsingSystemEvent"] as string, EventNr, ExtendedId, paramString);
            }
            // The converter is created on first use and then shared by all items.
            Channel = (ChannelToDisplayNameConv ??= new Converter.ChannelToDisplayNameConverter()).Convert(ChannelNo, null, null, null) as string;
        }

        public string FilterTime => CommonUIInterface.DateAndTime.DateAndTimeFormater.ToDisplayTimeWithMilliseconds(Time);

        public string Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
                RaisePropertyChanged("Channel");
            }
        }

        private string[] ParamArray { get; }

        public byte ChannelNo { get; }

        public byte Slot { get; }

        public byte Rack { get; }

        public uint ExtendedId { get; }

        public ushort EventNr { get; }

        public LogSource LogSource { get; }

        public DateTime LocalTime
        {
            get
            {
                if (!_localTime.HasValue)
                {
                    var localTime = Time.ToLocalTime();
                    // Keeps only the local time of day, on a fixed date, and caches it after the
                    // first read. A local time of 14:05:09.250 keeps 14:05:09 and loses the
                    // milliseconds.
                    _localTime = new DateTime(1970, 1, 1, localTime.Hour, localTime.Minute, localTime.Second, DateTimeKind.Local);
                }
                return _localTime.Value;
            }
        }

        public DateTime LocalDate
        {
            get
            {
                var time = Time;
                // Only UTC times are converted; local or unspecified times give their own date.
                if (time.Kind == DateTimeKind.Utc)
                {
                    time = Time.ToLocalTime();
                }
                return time.Date;
            }
        }

        private static Converter.ChannelToDisplayNameConverter ChannelToDisplayNameConv;
        private static readonly object translationsLock = new object();
        private string _channel;
        private DateTime? _localTime;

        private static Dictionary<ushort, byte[]> RawEventDefinitionBytes;

        private static readonly IEnumerable<EventDef> LogEventDefinitions = LogEventDefs.GetEventDefs();
        private const char recordSeperator = '\u001E';
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static ResourceDictionary _globalRes;
    }

    public class MyTableView : TableView
    {
        public MyTableView()
        {
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(
                new Action<bool>(OnDeveloperModeChanged)
            );
        }
        private void OnDeveloperModeChanged(bool active)
        {
            // A developer mode change in either direction clears the filter on every column.
            foreach (var column in Grid.Columns)
            {
                Grid.ClearColumnFilter(column);
            }
        }
        protected override GridFilterColumn CreateFilterColumn(ColumnBase column, bool useDomainDataSourceRestrictions, bool useWcfSource)
        {
            return new MyGridFilterColumn(column, useDomainDataSourceRestrictions, useWcfSource);
        }
    }

    public class MyGridFilterColumn : GridFilterColumn
    {
        public MyGridFilterColumn(ColumnBase column, bool useDomainDataSourceRestrictions, bool useWcfSource) : base(column, useDomainDataSourceRestrictions, useWcfSource)
        {
        }

        public override bool IsValidClause(DevExpress.Data.Filtering.Helpers.ClauseType clause)
        {
            // Message columns reject greater and less clauses and leave every other clause to the
            // base rules.
            if (FieldName == "Message")
            {
                if (clause == DevExpress.Data.Filtering.Helpers.ClauseType.Greater
                    || clause == DevExpress.Data.Filtering.Helpers.ClauseType.GreaterOrEqual
                    || clause == DevExpress.Data.Filtering.Helpers.ClauseType.Less
                    || clause == DevExpress.Data.Filtering.Helpers.ClauseType.LessOrEqual)
                {
                    return false;
                }
            }
            return base.IsValidClause(clause);
        }
    }
}

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedLostEventsView
{
    public class MissingEventObj
    {
        public uint End { get; }
        public uint Begin { get; }
        public uint Count { get; }

        public MissingEventObj(uint end = 0, uint begin = 0)
        {
            End = end;
            Begin = begin;
            // Count is how many sequence numbers lie strictly between Begin and End; Begin 10 and
            // End 15 give 4, which are 11 to 14. In an unchecked context the uint subtraction
            // wraps, so the defaults of 0 and 0 give 4294967295.
            Count = End - Begin - 1;
        }
    }
}
