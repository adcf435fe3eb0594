/*
 * Dual-input profile that only passes both part factories on to the base dual profile from the
 * BrinoLia namespace and adds no behavior of its own.
 */
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;

namespace GalriLio.ProfileDixon;
public class Dixon4MonitorDualProfile : BrinoLia.ProfileDixon.Dixon2MonitorDualProfile
{
  public Dixon4MonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2) : base(inputMeasure1, inputMeasure2)
  {
  }
}
