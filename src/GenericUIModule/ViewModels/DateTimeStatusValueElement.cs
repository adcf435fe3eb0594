/*
 * Holds a date-time status value that is either a fixed constant or read from a date-time data
 * source, and exposes it as culture-formatted date, time and combined strings. Incoming status
 * blocks reach HandleChange, which asks the source to decode them and stores the result. The
 * constant form instead listens for culture changes so that the formatted strings are raised again
 * on the UI thread.
 */
using System;
using System.Collections.Generic;
using GenericUIModule.ViewModels;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using Prism.Events;

namespace GenericUIModule.ViewModels
{
    public class DateTimeStatusValueElement : AbstractStatusValueElement<DateTime>
    {
        /// <summary>
        /// Null for the constant constructor; IsConstandValue and both data-source lists test that
        /// null.
        /// </summary>
        private IDateTimeDataSource dataSource;

        public DateTimeStatusValueElement(string name, ushort? uid, DateTime constant)
            : base(name, uid, constant)
        {
            // Prism runs RefreshValues on the UI thread; the token is kept so the finalizer can
            // dispose the subscription.
            cultureChangedSubscription = EventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(RefreshValues, ThreadOption.UIThread);
        }

        private readonly SubscriptionToken cultureChangedSubscription;

        ~DateTimeStatusValueElement()
        {
            cultureChangedSubscription?.Dispose();
        }

        public DateTimeStatusValueElement(string name, ushort? uid, IDateTimeDataSource dataSource, bool onlyIfActive = false, double? trendingDuration = null)
            : base(name, uid, onlyIfActive, trendingDuration)
        {
            this.dataSource = dataSource;
        }

        /// <summary>
        /// Ignores the culture argument. Raising the three notifications makes bound views read the
        /// strings again, and the formatter builds them from Value each time.
        /// </summary>
        private void RefreshValues(string currentCulture)
        {
            RaisePropertyChanged(nameof(DisplayDate));
            RaisePropertyChanged(nameof(DisplayTime));
            RaisePropertyChanged(nameof(DisplayDateAndTime));
        }

        public override void HandleChange(object block)
        {
            if (dataSource != null)
            {
                DataStateEnum type;
                DateTime value = DateTime.MinValue;
                type = dataSource.HandleStatusUpdata(out value, block);
                // NewData and InvalidData both store whatever the source wrote to value; unchanged
                // or unknown data leaves Value and the strings as they were.
                switch (type)
                {
                    case DataStateEnum.NewData:
                        Value = value;
                        RefreshValues(null);
                        break;
                    case DataStateEnum.InvalidData:
                        Value = value;
                        RefreshValues(null);
                        break;
                    case DataStateEnum.UnchangedData:
                    case DataStateEnum.UnknownData:
                    default:
                        break;
                }
            }
        }



        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            // Empty when OnlyIfActive is set, so the source is listed only for the active state.
            get { return (dataSource != null && !OnlyIfActive) ? new List<IDataSource> { dataSource } : new List<IDataSource>(); }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return (dataSource != null) ? new List<IDataSource> { dataSource } : new List<IDataSource>(); }
        }


        public string DisplayDateAndTime
        {
            get { return DateAndTimeFormater.ToDisplayDateTime(Value); }
        }

        public string DisplayDate
        {
            get { return DateAndTimeFormater.ToDisplayDateTime(Value, DateTimeFormatEnum.DateOnly); }
        }

        public string DisplayTime
        {
            get { return DateAndTimeFormater.ToDisplayDateTime(Value, DateTimeFormatEnum.TimeOnly); }
        }

        public override bool IsConstandValue
        {
            get { return dataSource == null; }
        }
    }

}
