/*
 * TimeData status value that is either a fixed constant or read from a time data source.
 * HandleChange asks the source to decode a status block. It sets Value to the result on new data,
 * sets it to null on invalid data and otherwise leaves it unchanged. The source counts as needed
 * while the element is active, and while it is inactive unless onlyIfActive was set; with no
 * source the value counts as constant.
 */
using BsonParser;
using log4net;

namespace GenericUIModule.ViewModels
{
    using System.Collections.Generic;

    public class TimeDataStatusValueElement : AbstractStatusValueElement<TimeData>
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TimeDataStatusValueElement));

        /// <summary>
        /// Interface for the data source of the value
        /// </summary>
        private ITimeDataDataSource dataSource;

        public TimeDataStatusValueElement(string name, ushort? uid, TimeData constant)
            : base(name, uid, constant)
        {
        }

        public TimeDataStatusValueElement(string name, ushort? uid, ITimeDataDataSource dataSource,
            bool onlyIfActive = false,
            double? trendingDuration = null,
            bool? importantValue = null)
            : base(name, uid, onlyIfActive, trendingDuration, importantValue)
        {
            this.dataSource = dataSource;
        }

        public override void HandleChange(object block)
        {
            if (this.dataSource != null)
            {
                TimeData data;
                switch (this.dataSource.HandleStatusUpdata(out data, block))
                {
                    case DataStateEnum.NewData:
                        this.Value = data;
                        break;

                    case DataStateEnum.InvalidData:
                        // Invalid data clears the value instead of keeping the previous time.
                        this.Value = null;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Each read builds a new list, which is empty when there is no source.
        /// </summary>
        public override IEnumerable<IDataSource> NeededDataSourcesInactive => (this.dataSource != null && !this.OnlyIfActive) ? new List<IDataSource>() { this.dataSource } : new List<IDataSource>();

        public override IEnumerable<IDataSource> NeededDataSourcesActive => (this.dataSource != null) ? new List<IDataSource>() { this.dataSource } : new List<IDataSource>();

        public override bool IsConstandValue => this.dataSource == null;
    }
}
