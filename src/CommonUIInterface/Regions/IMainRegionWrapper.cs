namespace CommonUIInterface.Regions
{
    /// <summary>
    /// The region "MainRegion" of the shell.
    /// </summary>
    public interface IMainRegionWrapper : IRegionWrapper
    {
    }
}
