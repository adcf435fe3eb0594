using BsonParser;
using GenericUIModule.ViewModels;
using System;

namespace SpeedyConverterModule.StatusParser
{
    public class NummericBsonDataSource : INummericDataSource
    {
        private string pathToValue;

        /// <summary>
        /// Stays typeof(Object) unless set elsewhere, so callers get no specific numeric type from
        /// here.
        /// </summary>
        private Type _numDataType = typeof(Object);

        public NummericBsonDataSource(string pathToValue)
        {
            this.pathToValue = pathToValue;
        }

        public Type NumericDataType { get { return _numDataType; } }
    }
}
