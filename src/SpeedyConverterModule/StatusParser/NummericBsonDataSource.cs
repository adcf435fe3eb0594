/*
 * Reads a number of any BSON numeric element type from a status document at a fixed path and
 * returns it as a double.
 */
using BsonParser;
using GenericUIModule.ViewModels;
using System;

namespace SpeedyConverterModule.StatusParser
{
    public class NummericBsonDataSource : INummericDataSource
    {
        private string pathToValue;

        /// <summary>
        /// Nothing in this class assigns it, so NumericDataType always reports Object.
        /// </summary>
        private Type _numDataType = typeof(Object);

        public NummericBsonDataSource(string pathToValue)
        {
            this.pathToValue = pathToValue;
        }

        public Type NumericDataType { get { return _numDataType; } }

        /// <summary>
        /// Any numeric element at the path gives its value; a missing path or another element type
        /// gives NaN.
        /// </summary>
        public DataStateEnum HandleStatusUpdata(out double value, object newState)
        {
            if (newState is BsonDocument bsonDocument)
            {
                BSonElement element = bsonDocument.GetElement(pathToValue);
                // Reflection reads a Value property so every element type can be handled without
                // naming each one. A missing element gives null and falls through to NaN.
                object elementValue = element?.GetType().GetProperty("Value")?.GetValue(element);
                // String, bool and DateTime are IConvertible too, so they are excluded explicitly.
                // For example, an element holding int 42 passes and yields 42.0.
                if (elementValue is IConvertible && !(elementValue is string || elementValue is bool || elementValue is DateTime))
                {
                    value = Convert.ToDouble(elementValue);
                    return DataStateEnum.NewData;
                }
            }
            value = double.NaN;
            return DataStateEnum.NoData;
        }
    }
}
