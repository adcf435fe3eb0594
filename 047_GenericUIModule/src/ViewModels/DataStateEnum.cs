namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// State returned by a data source update.
    /// </summary>
    public enum DataStateEnum
    {
        NoData,
        NewData,
        InvalidData
    }
}
