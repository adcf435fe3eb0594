namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Trennlinie für das Ribbon-Menü
    /// </summary>
    public class RibbonApplicationSeparatorMenuItem : RibbonApplicationMenuItem
    {
    }
}
