namespace GenericUIModule.ViewModels;

/// <summary>
/// A UI level IDataSource for numeric data.
/// </summary>
public interface INummericDataSource : IDataSource<double>, IDataSource
{
    /// <summary>
    /// Get the underlying data type (i.e. float or double)
    /// </summary>
    System.Type NumericDataType { get; }
}

/// <summary>
/// A UI level IDataSource for complex data sources.
/// </summary>
/// <typeparam name="T">The ViewData type</typeparam>
public interface IDataSource<T> : IDataSource
{
    /// <summary>
    /// Updates the DataProvider's value or informational reason.
    /// </summary>
    /// <param name="value">The output value ref parameter.</param>
    /// <param name="newState">The new state of the DataSource</param>
    /// <returns>The value's state: NoData (can't be represented by double, i.e. NaN or eof), NewData (new valid double value), or InvalidData (non-numeric value)</returns>
    DataStateEnum HandleStatusUpdata(out T value, object newState);
}
