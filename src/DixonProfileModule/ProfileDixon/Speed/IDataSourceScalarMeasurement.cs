/*
 * Lets a scalar measurement return the block address behind a given value id.
 */
using DravaRia.AtgCommunication;

namespace DixonProfileModule.ProfileDixon.Speed;

public interface IDataSourceScalarMeasurement
{
    BlockAddress GetDatasource(int valueId);
}
