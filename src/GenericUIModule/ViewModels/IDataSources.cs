using System;
using BsonParser;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// A UI level data source; the parser's CreateDataSource builds one per DS entry of the
    /// metadata, and the element reads its value through the typed IDataSource&lt;T&gt;.
    /// </summary>
    public interface IDataSource
    {
    }

    /// <summary>
    /// A UI level IDataSource for text.
    /// </summary>
    public interface ITextDataSource : IDataSource<string>
    {
    }

    /// <summary>
    /// A UI level IDataSource for switch states.
    /// </summary>
    public interface IBooleanDataSource : IDataSource<bool>
    {
    }

    /// <summary>
    /// A UI level IDataSource for a date and time.
    /// </summary>
    public interface IDateTimeDataSource : IDataSource<DateTime>
    {
    }

    /// <summary>
    /// A UI level IDataSource for a time span.
    /// </summary>
    public interface ITimeDataSource : IDataSource<TimeSpan>
    {
    }

    /// <summary>
    /// A UI level IDataSource for sampled time data (waveforms).
    /// </summary>
    public interface ITimeDataDataSource : IDataSource<TimeData>
    {
    }
}
