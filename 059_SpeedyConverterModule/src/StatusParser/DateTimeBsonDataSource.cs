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
    }
}
