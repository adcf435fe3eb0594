/*
 * Defines the analysis kinds and the two-wire or four-wire connection type, with each value tied
 * by an attribute to a display label key.
 */
namespace CommonProfileModule.Profile
{
  using CommonDAVFramework.Attributes;

  [EnumItemDisplayNameAttribute(AnalysisEnum.Inactive,           "lblInactive",                      0)]
  [EnumItemDisplayNameAttribute(AnalysisEnum.OrderAnalysis,      "lblOrderAnalysisIncludingPeakPhase", 0)]
  [EnumItemDisplayNameAttribute(AnalysisEnum.BandAnalysis,       "lblBandAnalysis",                  0)]
  [EnumItemDisplayNameAttribute(AnalysisEnum.PeakVueAnalysis,    "lblPeakVueAnalysis",               0)]
  [EnumItemDisplayNameAttribute(AnalysisEnum.EnergyInBandAnalysis, "lblEnergyInBandAnalysis",                     0)]
  public enum AnalysisEnum
  {
    Inactive = 0,
    /// <summary>
    /// The numbers of OrderAnalysis (1) and PeakVueAnalysis (3) equal the AnalyseType constants of
    /// the order and PeakVue Modbus parsers.
    /// </summary>
    OrderAnalysis = 1,
    BandAnalysis = 2,
    PeakVueAnalysis = 3,
    EnergyInBandAnalysis = 4
  }

  [EnumItemDisplayNameAttribute(ConnectionTypeEnum.TwoWire,      "lblTwoWire", 0)]
  [EnumItemDisplayNameAttribute(ConnectionTypeEnum.FourWire,      "lblFourWire", 0)]
  public enum ConnectionTypeEnum
  {
    TwoWire = 0,
    FourWire = 1
  }
}
