/*
 * Holds the data for the configuration report and the configuration-diff report: each source
 * stores the items it is given, sets the resource keys for its header and sub-header titles, and
 * exposes a changes flag and a draft string for callers to set. A comparer decides when two diff
 * items count as the same entry, and the relay variant reuses the configuration source with its
 * own title key.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Items count as equal when any one of group, description or key matches; null properties
    /// throw.
    /// </summary>
    class ReportItemComparer : IEqualityComparer<ConfigDiffItem>
    {
        public bool Equals(ConfigDiffItem x, ConfigDiffItem y)
        {
            bool areEqual = false;
            // A null on either side, including both, gives false before any property is read.
            if (x == null || y == null) return false;
            // The |= operator does not short-circuit, so all three comparisons run even after one
            // matches. Example: Group "A" on both sides and descriptions "d1" and "d2" still give
            // true.
            areEqual |= x.Group.Equals(y.Group);
            areEqual |= x.Description.Equals(y.Description);
            areEqual |= x.GroupKey.Equals(y.GroupKey);

            return areEqual;
        }

        public int GetHashCode(ConfigDiffItem obj)
        {
            // The hash combines all three fields, so items equal by one field can hash differently
            // and hash-based sets may treat them as distinct.
            return (obj.Group + obj.Description + obj.GroupKey).GetHashCode(); ;
        }
    }

    public class ConfigDiffItem
    {
        public string Group { get; set; }

        public string GroupKey { get; set; }

        public int GroupOrder { get; set; }

        public int PropsOrder { get; set; }

        public string Description { get; set; }

        public string StringValue1 { get; set; }

        public double NumericValue1 { get; set; }

        public string Unit1 { get; set; }

        public string StringValue2 { get; set; }

        public double NumericValue2 { get; set; }

        public string Unit2 { get; set; }
    }

    public class ConfigDiffReportSource : AbstractReportSource
    {
        public ConfigDiffReportSource(IEnumerable<ConfigDiffItem> reportData)
        {
            // The sequence is kept as passed, not copied, so a deferred query runs again each time
            // ReportData is enumerated.
            ReportData = reportData;
            HeaderTitleKey = "lblHeaderConfigDiffReport";
            SubHeaderTitleKey = "lblSubHeaderMonitorInformation";
        }


        public IEnumerable<ConfigDiffItem> ReportData { get; private set; }

        /// <summary>
        /// Neither constructor sets HasChanges or Draft; they stay false and null until a caller
        /// assigns them.
        /// </summary>
        private bool _hasChanges;
        public bool HasChanges { get => _hasChanges; set => _hasChanges = value; }

        private string _draft = null;

        public string Draft { get => _draft; set => _draft = value; }
    }

    /// <summary>
    /// Same data as the configuration report, only with a different title.
    /// </summary>
    public class ConfigReportRelaySource : ConfigReportSource
    {
        public ConfigReportRelaySource(IEnumerable<ReportItem> reportData) : base(reportData)
        {
            // This runs after the base constructor and replaces its header key; the sub-header key
            // set there is kept.
            HeaderTitleKey = "lblHeaderConfigReportRelay";
        }
    }
    public class ConfigReportSource : AbstractReportSource
    {
        public ConfigReportSource(IEnumerable<ReportItem> reportData)
        {
            ReportData = reportData;
            HeaderTitleKey = "lblHeaderConfigReport";
            SubHeaderTitleKey = "lblSubHeaderMonitorInformation";
        }


        public IEnumerable<ReportItem> ReportData { get; private set; }

        private bool _hasChanges;
        public bool HasChanges { get => _hasChanges; set => _hasChanges = value; }

        private string _draft = null;

        public string Draft { get => _draft; set => _draft = value; }
    }
}
