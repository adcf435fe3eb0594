/*
 * Two item lists for the same group are set up: an installed list passed as it is, and a declared
 * list reached through an IReportable. ConfigDiffReportable pairs them by Description into one
 * diff row per item, with side 1 from the installed list and side 2 from the declared one. A side
 * that lacks an item gets empty text and a NaN number.
 */
using System.Collections.Generic;
using System.Linq;
using CommonAdministrativeInterface.Reporting;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.DeviceInterface
{
    /// <summary>
    /// The configuration difference report data of CommonAdministrativeInterface.Reporting.
    /// </summary>
    [TestClass]
    public class ReportingTests
    {
        /// <summary>
        /// All items share the group, key and orders, so rows differ only by description and
        /// values.
        /// </summary>
        private static ReportItem Item(string description, string text = null, double? number = null)
        {
            return new ReportItem { Group = "Network", GroupKey = "lblNet", GroupOrder = 3, PropsOrder = 10, Description = description, StringValue = text, NumericValue = number };
        }

        [TestMethod]
        public void ConfigDiff_PairsInstalledAndDeclaredItems()
        {
            var installed = new List<ReportItem> { Item("Address", "10.0.0.1"), Item("Mask bits", number: 24), Item("Gateway", "10.0.0.254") };
            var declared = new ConfigReportSource(new List<ReportItem> { Item("Address", "10.0.0.2"), Item("Mask bits", number: 16), Item("Port", number: 502) });
            // The installed list comes first and the declared source second, matching the Value1
            // and Value2 sides in the asserts.
            var reportable = new ConfigDiffReportable(new object[] { installed, new SourceReportable(declared) });

            Assert.IsTrue(reportable.IsSupportedReportType<ConfigDiffReportSource>());
            var items = reportable.GetReportData<ConfigDiffReportSource>().ReportData.ToDictionary(x => x.Description);

            // Worked: Address and Mask bits are paired, Gateway exists only on the installed side
            // and Port only on the declared side, which gives 4 rows.
            Assert.AreEqual(4, items.Count);
            // The group key is the GroupOrder 3 prefixed to "lblNet".
            Assert.AreEqual("3lblNet", items["Address"].GroupKey);
            Assert.AreEqual("10.0.0.1", items["Address"].StringValue1);
            Assert.AreEqual("10.0.0.2", items["Address"].StringValue2);
            Assert.AreEqual(24.0, items["Mask bits"].NumericValue1);
            Assert.AreEqual(16.0, items["Mask bits"].NumericValue2);
            // A side without the item has no text and no number.
            Assert.AreEqual("", items["Gateway"].StringValue2);
            Assert.IsTrue(double.IsNaN(items["Gateway"].NumericValue2));
            Assert.AreEqual("", items["Port"].StringValue1);
            Assert.AreEqual(502.0, items["Port"].NumericValue2);
            // A report type the diff does not support gives null.
            Assert.IsNull(reportable.GetReportData<ModbusReportSource>());
        }

        /// <summary>
        /// This wraps one ConfigReportSource. It reports support for any requested type that
        /// ConfigReportSource can be assigned to and returns the source cast to it; its change
        /// event does nothing.
        /// </summary>
        private class SourceReportable : IReportable
        {
            private readonly ConfigReportSource source;

            public SourceReportable(ConfigReportSource source)
            {
                this.source = source;
            }

            public event System.EventHandler SupportedReportTypeChanged { add { } remove { } }

            public bool IsSupportedReportType<T>() where T : IReportSource => typeof(T).IsAssignableFrom(typeof(ConfigReportSource));

            public T GetReportData<T>() where T : IReportSource => (T)(object)source;
        }
    }
}
