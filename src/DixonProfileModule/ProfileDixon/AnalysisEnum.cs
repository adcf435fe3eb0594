/*
 * Analysis kinds, each bound to a display label key; values 0 to 6 are explicit, so stored numbers
 * stay stable if entries are reordered.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon
{
    [EnumItemDisplayName(AnalysisEnum.Inactive, "lblInactive")]
    [EnumItemDisplayName(AnalysisEnum.OrderAnalysis, "lblOrderAnalysisIncludingPeakPhase")]
    [EnumItemDisplayName(AnalysisEnum.BandAnalysis, "lblBandAnalysis")]
    [EnumItemDisplayName(AnalysisEnum.PeakVueAnalysis, "lblPeakVueAnalysis")]
    [EnumItemDisplayName(AnalysisEnum.EnergyInBandAnalysis, "lblEnergyInBandAnalysis")]
    [EnumItemDisplayName(AnalysisEnum.NotFirstOrderAnalysis, "lblNotFirstOrderAnalysis")]
    [EnumItemDisplayName(AnalysisEnum.EnergyInBandByOrdersAnalysis, "lblEnergyInBandByOrdersAnalysis")]
    public enum AnalysisEnum
    {
        /// <summary>
        /// Inactive is 0 and therefore the default for an unset field.
        /// </summary>
        Inactive = 0,
        OrderAnalysis = 1,
        BandAnalysis = 2,
        PeakVueAnalysis = 3,
        EnergyInBandAnalysis = 4,
        NotFirstOrderAnalysis = 5,
        /// <summary>
        /// A new kind would take the next number after 6, plus its own label attribute.
        /// </summary>
        EnergyInBandByOrdersAnalysis = 6
    }
}
