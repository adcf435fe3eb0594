namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// State returned by a data source update.
    /// </summary>
    public enum DataStateEnum
    {
        NoData,
        NewData,
        InvalidData,
        UnchangedData,
        UnknownData,
        // The names the block data sources of WendyBaseInterface return.
        Success = NewData,
        Failed = InvalidData
    }
}
