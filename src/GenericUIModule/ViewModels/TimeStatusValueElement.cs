/*
 * Keeps a time span value up to date from one time data source and tells the status framework
 * which sources it needs. HandleChange passes each incoming block to the source and copies the
 * span it returns into Value for new or invalid data, leaving Value unchanged for any other state.
 * A missing source makes the element a constant, with empty need lists.
 */
using System;
using System.Collections.Generic;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Status value holding a time span, fed by a time data source.
    /// </summary>
    public class TimeStatusValueElement : AbstractStatusValueElement<TimeSpan>
    {
        private ITimeDataSource dataSource;

        public TimeStatusValueElement(string name, ushort? uid, ITimeDataSource dataSource, bool onlyIfActive = false, double? trendingDuration = null, bool? importantValue = null)
            : base(name, uid, onlyIfActive, trendingDuration, importantValue)
        {
            this.dataSource = dataSource;
        }

        public override void HandleChange(object block)
        {
            if (dataSource != null)
            {
                TimeSpan value;
                switch (dataSource.HandleStatusUpdata(out value, block))
                {
                    case DataStateEnum.NewData:
                    case DataStateEnum.InvalidData:
                        Value = value;
                        break;
                }
            }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            // An element marked OnlyIfActive asks for its source only through the active list.
            get { return (dataSource != null && !OnlyIfActive) ? new List<IDataSource> { dataSource } : new List<IDataSource>(); }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return (dataSource != null) ? new List<IDataSource> { dataSource } : new List<IDataSource>(); }
        }

        public override bool IsConstandValue
        {
            get { return dataSource == null; }
        }
    }
}
