/*
 * Builds a fixed list of white-list entries once, in the static constructor, and exposes it
 * through the getter-only WhiteList property. The list holds selected Monitoring members, the
 * whole BasisInfo block, plain and Zip metadata entries, and a default entry last.
 */
namespace GalveTo.ConfigDifference
{
using System.Collections.Generic;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using FenbeRio.ConfigDifference;

/// <summary>
/// TempProcWhiteList-Class
/// </summary>
public static class DixonTempProcWhiteList
{
    /// <summary>
    /// Gets the white list
    /// </summary>
    public static List<IWhiteListEntry> WhiteList { get; }

    /// <summary>
    /// Initializes static members of the <see cref="DixonTempProcWhiteList"/> class.
    /// </summary>
    static DixonTempProcWhiteList()
    {
        // Collects member expressions on Monitoring: the multiplier, the limit-suppression and
        // latching flags, the four threshold limit and hysteresis values, and the delay time. No
        // other Monitoring member is added to this entry.
        var accel = new WhiteListEntry<Monitoring>();
        accel.AddExpr(x => x._MultiplierValue);
        accel.AddExpr(x => x._EnableLimitSuppr);
        accel.AddExpr(x => x._EnableLatching);
        accel.AddExpr(x => x._Threshold._UpperLimitValue);
        accel.AddExpr(x => x._Threshold._UpperHysteresisValue);
        accel.AddExpr(x => x._Threshold._LowerLimitValue);
        accel.AddExpr(x => x._Threshold._LowerHysteresisValue);
        accel.AddExpr(x => x._DelayTimeMs);

        // The Monitoring entry comes first and DefaultWhiteListEntry comes last. Between them are
        // plain metadata entries from 0k to 16k and Zip variants from 2k to 16k.
        WhiteList = new List<IWhiteListEntry>
        {
            accel,
            new WhiteListEntryEntireBlock<BasisInfo>(),
            new WhiteListEntryMetaData0k(),
            new WhiteListEntryMetaData2k(),
            new WhiteListEntryMetaData4k(),
            new WhiteListEntryMetaData8k(),
            new WhiteListEntryMetaData12k(),
            new WhiteListEntryMetaData16k(),
            new WhiteListEntryMetaDataZip2k(),
            new WhiteListEntryMetaDataZip4k(),
            new WhiteListEntryMetaDataZip8k(),
            new WhiteListEntryMetaDataZip12k(),
            new WhiteListEntryMetaDataZip16k(),
            new DefaultWhiteListEntry()
        };
    }
}
}
