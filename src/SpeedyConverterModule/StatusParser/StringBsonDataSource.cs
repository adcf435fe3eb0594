/*
 * Reads a string from a BSON status document at a fixed path, showing "-" when there is no usable
 * text.
 */
using BsonParser;
using GenericUIModule.ViewModels;
using System;

namespace SpeedyConverterModule.StatusParser
{
    public class StringBsonDataSource : ITextDataSource
    {
        private string pathToValue;

        public StringBsonDataSource(string pathToValue)
        {
            this.pathToValue = pathToValue;
        }

        public DataStateEnum HandleStatusUpdata(out string value, object newState)
        {
            if(newState is BsonDocument bsonDocument)
            {
                BSonElement element = bsonDocument.GetElement(pathToValue);
                if (element is BsonStringElement str)
                {
                    string _tmpValue = str.Value;
                    // A null or empty string is replaced by "-" but still counts as NewData.
                    value = String.IsNullOrEmpty(_tmpValue) ? "-" : _tmpValue;
                    return DataStateEnum.NewData;
                }
            }
            // A missing or non-string element also yields "-", with NoData.
            value = "-";
            return DataStateEnum.NoData;
        }
    }
}
