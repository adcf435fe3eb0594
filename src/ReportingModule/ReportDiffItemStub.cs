/*
 * Provides a fixed set of configuration-difference rows for the diff report: it passes them
 * through ConfigDiffReportSource and returns that source's ReportData sorted. Each row pairs two
 * sides of a setting, in StringValue1/NumericValue1/Unit1 and StringValue2/NumericValue2/Unit2,
 * and is placed by Group, GroupKey, GroupOrder and PropsOrder. IsSupportedReportType accepts every
 * report source type, so a caller that checks support before calling GetReportData never gets
 * false. The sample values mix equal and differing sides, blank strings, missing groups and
 * descriptions, and out-of-order entries, so a layout bound to this data receives many shapes of
 * row.
 */
using CommonAdministrativeInterface.Reporting;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ReportingModule
{
    /// <summary>
    /// Holds no state. Every call to GetReportData constructs all input items anew, so separate
    /// calls never share ConfigDiffItem objects.
    /// </summary>
    public class ReportDiffItemStub
    {
        /// <summary>
        /// The type parameter serves only as a compile-time constraint: T must implement
        /// IReportSource, and the method body never looks at it.
        /// </summary>
        public bool IsSupportedReportType<T>()
            where T : IReportSource
        {
            // Unconditional answer: true for every T that satisfies the constraint.
            return true;
        }

        /// <summary>
        /// Returns a lazily evaluated ordered sequence. ReportData is read once here, but the
        /// OrderBy/ThenBy sort runs each time the caller enumerates the result, so enumerating
        /// twice sorts twice.
        /// </summary>
        public IEnumerable<ConfigDiffItem> GetReportData()
        {
            // Twenty-eight entries go into the report source. GroupOrder 5 and 10 repeat the same
            // four descriptions with PropsOrder 10 to 40. Group lblDigitalOutputs, at GroupOrder
            // 900, splits into GroupKey DO1, DO2 and DO3. Groups Administration and lblBasic both
            // appear under GroupKey aaaFirstGroup, which spans GroupOrder 20, 30 and 150.
            // TestGroup sits at GroupOrder 0 and 40. ReportItem5 and ReportItem18 have an empty
            // Group, and one entry at GroupOrder 150 has an empty Description.
            IEnumerable<ConfigDiffItem> reportData = new ConfigDiffReportSource(new List<ConfigDiffItem>()
            {
                new ConfigDiffItem
                {
                    // Value cases covered below: both sides blank (ReportItem4 at GroupOrder 10,
                    // ReportItem9); only one side blank; a NaN NumericValue1 in ReportItem8; a
                    // long two-sentence StringValue1 in ReportItem10; and units of µm next to
                    // empty unit text. The text THISONESHOULDBEEMPTY appears on one side of four
                    // entries. Some entries omit fields: TestItem Empty has no numbers or units,
                    // and ReportItem20 and ReportItem21 have no StringValue2. Omitted properties
                    // keep the ConfigDiffItem defaults.
                    GroupOrder = 5,
                    PropsOrder = 10,
                    Description = "ReportItem1",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "True",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
               new ConfigDiffItem
                {
                    GroupOrder = 5,
                    PropsOrder = 20,
                    Description = "ReportItem2",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "TestAdmin",
                    NumericValue1 = 2,
                    StringValue2 = "TestAdmin",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
                new ConfigDiffItem
                {
                    GroupOrder = 5,
                    PropsOrder = 30,
                    Description = "ReportItem3",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "THISONESHOULDBEEMPTY",
                    NumericValue1 = 3,
                    StringValue2 = "TestEmpty 1",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 5,
                    PropsOrder = 40,
                    Description = "ReportItem4",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "Test Empty 2",
                    NumericValue1 = 1,
                    StringValue2 = "THISONESHOULDBEEMPTY",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 10,
                    PropsOrder = 10,
                    Description = "ReportItem1",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "True",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
               new ConfigDiffItem
                {
                    GroupOrder = 10,
                    PropsOrder = 20,
                    Description = "ReportItem2",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "TestAdmin",
                    NumericValue1 = 2,
                    StringValue2 = "",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
                new ConfigDiffItem
                {
                    GroupOrder = 10,
                    PropsOrder = 30,
                    Description = "ReportItem3",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "",
                    NumericValue1 = 3,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 10,
                    PropsOrder = 40,
                    Description = "ReportItem4",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue1 = "",
                    NumericValue1 = 1,
                    StringValue2 = "",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 0,
                    PropsOrder = 0,
                    Description = "TestItem Empty",
                    Group = "TestGroup",
                    GroupKey = "TestGroup",
                    StringValue1 = "THISONESHOULDBEEMPTY",
                    StringValue2 = "Test1",
                },
                new ConfigDiffItem
                {
                    GroupOrder = 20,
                    PropsOrder = 90,
                    Description = "ReportItem5",
                    Group = "",
                    GroupKey = "",
                    StringValue1 = "Blub.1",
                    NumericValue1 = 1,
                    StringValue2 = "True",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 40,
                    PropsOrder = 10,
                    Description = "ReportItem6",
                    Group = "TestGroup",
                    GroupKey = "TestGroup",
                    StringValue1 = "True",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
                new ConfigDiffItem
                {
                    GroupOrder = 40,
                    PropsOrder = 20,
                    Description = "ReportItem7",
                    Group = "TestGroup",
                    GroupKey = "TestGroup",
                    StringValue1 = "TestAdmin",
                    NumericValue1 = 2,
                    StringValue2 = "",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
                new ConfigDiffItem
                {
                    GroupOrder = 40,
                    PropsOrder = 30,
                    Description = "ReportItem8",
                    Group = "TestGroup",
                    GroupKey = "TestGroup",
                    StringValue1 = "Test2",
                    NumericValue1 = double.NaN,
                    StringValue2 = "THISONESHOULDBEEMPTY",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 40,
                    PropsOrder = 40,
                    Description = "ReportItem9",
                    Group = "TestGroup",
                    GroupKey = "TestGroup",
                    StringValue1 = "",
                    NumericValue1 = 1,
                    StringValue2 = "",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 40,
                    PropsOrder = 50,
                    Description = "ReportItem10",
                    Group = "TestGroup",
                    GroupKey = "TestGroup",
                    StringValue1 = "Hier steht ein ziemlich langer Wert. Der ist soo lang, der muss in zwei Zeilen!!!",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 900,
                    PropsOrder = 60,
                    Description = "ReportItem11",
                    Group = "lblDigitalOutputs",
                    GroupKey = "DO1",
                    StringValue1 = "True",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
               new ConfigDiffItem
                {
                    GroupOrder = 900,
                    PropsOrder = 50,
                    Description = "ReportItem12",
                    Group = "lblDigitalOutputs",
                    GroupKey = "DO1",
                    StringValue1 = "TestAdmin",
                    NumericValue1 = 1,
                    StringValue2 = "Test1",
                    NumericValue2 = 1,
                    Unit1 = "",
                    Unit2 = ""
                },
                new ConfigDiffItem
                {
                    GroupOrder = 900,
                    PropsOrder = 40,
                    Description = "ReportItem13",
                    Group = "lblDigitalOutputs",
                    GroupKey = "DO2",
                    StringValue1 = "",
                    NumericValue1 = 2,
                    StringValue2 = "HalliHallo21",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 900,
                    PropsOrder = 30,
                    Description = "ReportItem14",
                    Group = "lblDigitalOutputs",
                    GroupKey = "DO3",
                    StringValue1 = "",
                    NumericValue1 = 1,
                    StringValue2 = "Test31",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 900,
                    PropsOrder = 20,
                    Description = "ReportItem15",
                    Group = "lblDigitalOutputs",
                    GroupKey = "DO2",
                    StringValue1 = "",
                    NumericValue1 = 2,
                    StringValue2 = "HalliHallo22",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 900,
                    PropsOrder = 10,
                    Description = "ReportItem16",
                    Group = "lblDigitalOutputs",
                    GroupKey = "DO3",
                    StringValue1 = "",
                    NumericValue1 = 1,
                    StringValue2 = "Test32",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 150,
                    PropsOrder = 60,
                    Description = "ReportItem17",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue1 = "False",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
               new ConfigDiffItem
                {
                    GroupOrder = 150,
                    PropsOrder = 80,
                    Description = "ReportItem18",
                    Group = "",
                    GroupKey = "aaaFirstGroup",
                    StringValue1 = "TestAdmin.1",
                    NumericValue1 = 2,
                    StringValue2 = "True",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 150,
                    PropsOrder = 70,
                    Description = "",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue1 = "Bla.1",
                    NumericValue1 = 3,
                    StringValue2 = "False",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 20,
                    PropsOrder = 100,
                    Description = "ReportItem19",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    StringValue1 = "Basic1",
                    NumericValue1 = 1,
                    StringValue2 = "False",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
               new ConfigDiffItem
                {
                    GroupOrder = 20,
                    PropsOrder = 110,
                    Description = "ReportItem20",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    NumericValue1 = 2,
                    StringValue1 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                new ConfigDiffItem
                {
                    GroupOrder = 30,
                    PropsOrder = 120,
                    Description = "ReportItem21",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    NumericValue1 = 3,
                    StringValue1 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                },
                 new ConfigDiffItem
                {
                    GroupOrder = 30,
                    PropsOrder = 130,
                    Description = "ReportItem22",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    StringValue1 = "Basic4",
                    NumericValue1 = 1,
                    StringValue2 = "HalliHallo",
                    NumericValue2 = 1,
                    Unit1 = "µm",
                    Unit2 = "µm"
                }
            }).ReportData;

            // Sorted by GroupOrder, then PropsOrder. If ReportData keeps the entries as set above,
            // TestItem Empty (0/0) comes first, and ReportItem5 (20/90) precedes ReportItem19 and
            // ReportItem20 (20/100, 20/110). The GroupOrder 900 entries, listed from PropsOrder 60
            // down to 10, come out reversed, from ReportItem16 to ReportItem11. The 150 block
            // becomes ReportItem17, then the entry without a description (70), then ReportItem18
            // (80). Every GroupOrder/PropsOrder pair here is distinct, so the order does not
            // depend on sort stability.
            return reportData.OrderBy(d => d.GroupOrder).ThenBy(d => d.PropsOrder);
        }
    }
}
