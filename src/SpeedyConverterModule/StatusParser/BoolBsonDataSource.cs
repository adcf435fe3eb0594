/*
 * Reads a boolean from a BSON status document at a fixed path.
 */
using BsonParser;
using GenericUIModule.ViewModels;

namespace SpeedyConverterModule.StatusParser
{
    public class BoolBsonDataSource : IBooleanDataSource
    {
        private string pathToValue;

        public BoolBsonDataSource(string pathToValue)
        {
            this.pathToValue = pathToValue;
        }

        public DataStateEnum HandleStatusUpdata(out bool value, object newState)
        {
            // Only a BsonBoolElement at the path counts. Anything else, including a non-document
            // state, gives false with NoData.
            if (newState is BsonDocument bsonDocument && bsonDocument.GetElement(pathToValue) is BsonBoolElement element)
            {
                value = element.Value;
                return DataStateEnum.NewData;
            }
            value = false;
            return DataStateEnum.NoData;
        }
    }
}
