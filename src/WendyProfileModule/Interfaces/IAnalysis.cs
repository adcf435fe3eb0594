namespace WendyProfileModule.Interfaces
{
    /// <summary>
    /// Marks a measurement that offers an analysis (band, order or PeakVue).
    /// </summary>
    public interface IAnalysis
    {
    }
}
