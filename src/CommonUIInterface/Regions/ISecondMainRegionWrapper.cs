namespace CommonUIInterface.Regions
{
    /// <summary>
    /// The region "SecondMainRegion" of the shell.
    /// </summary>
    public interface ISecondMainRegionWrapper : IRegionWrapper
    {
    }
}
