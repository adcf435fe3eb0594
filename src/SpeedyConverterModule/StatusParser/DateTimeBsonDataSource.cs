/*
 * Reads a date at a fixed path from a status BSON document, for sources built from a "D@path"
 * entry.
 */
using System;
using BsonParser;
using GenericUIModule.ViewModels;

namespace SpeedyConverterModule.StatusParser
{
    /// <summary>
    /// Date source for the value at pathToValue, built for the "D" type.
    /// </summary>
    public class DateTimeBsonDataSource : IDateTimeDataSource
    {
        private string pathToValue;

        public DateTimeBsonDataSource(string pathToValue)
        {
            this.pathToValue = pathToValue;
        }

        public DataStateEnum HandleStatusUpdata(out DateTime value, object newState)
        {
            if (newState is BsonDocument bsonDocument && bsonDocument.GetElement(pathToValue) is BsonDateTimeElement element)
            {
                value = element.Value;
                return DataStateEnum.NewData;
            }
            // A missing path, another element type or a non-document state gives DateTime.MinValue
            // with NoData, so the value means something only with NewData.
            value = DateTime.MinValue;
            return DataStateEnum.NoData;
        }
    }
}
