using System.Collections.Generic;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace FenbeRio.ConfigDifference
{
    /// <summary>
    /// The parts of a Dixon monitor card's configuration that the card takes while it runs
    /// (DixonMonitorDevice.CheckTunableChanges); any other difference needs a full configuration.
    /// </summary>
    public static class DixonMonitorWhiteList
    {
        public static List<IWhiteListEntry> WhiteList { get; }

        static DixonMonitorWhiteList()
        {
            // The limit values of a monitoring block: multiplier, suppression, latching,
            // thresholds with their hysteresis, and delay.
            var monitoring = new WhiteListEntry<Monitoring>();
            monitoring.AddExpr(x => x._MultiplierValue);
            monitoring.AddExpr(x => x._EnableLimitSuppr);
            monitoring.AddExpr(x => x._EnableLatching);
            monitoring.AddExpr(x => x._Threshold._UpperLimitValue);
            monitoring.AddExpr(x => x._Threshold._UpperHysteresisValue);
            monitoring.AddExpr(x => x._Threshold._LowerLimitValue);
            monitoring.AddExpr(x => x._Threshold._LowerHysteresisValue);
            monitoring.AddExpr(x => x._DelayTimeMs);

            // BasisInfo and the metadata blocks of every size go along; DefaultWhiteListEntry,
            // the last, takes every other block.
            WhiteList = new List<IWhiteListEntry>
            {
                monitoring,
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
                new WhiteListEntryMetaDataZip20k(),
                new WhiteListEntryMetaDataZip24k(),
                new WhiteListEntryMetaDataZip28k(),
                new WhiteListEntryMetaDataZip32k(),
                new DefaultWhiteListEntry()
            };
        }
    }
}
