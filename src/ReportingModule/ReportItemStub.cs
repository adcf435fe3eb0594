/*
 * Supplies a fixed set of configuration-style report entries and returns them sorted for display.
 * GetReportData builds a list of ReportItem objects, each with a GroupOrder and a PropsOrder, and
 * passes it to a ConfigReportSource. It reads that source's ReportData and sorts the result by
 * those two numbers, so the order written in the list does not decide the output order.
 * IsSupportedReportType accepts every report source type. Nothing is kept between calls, so each
 * call builds its entries and images anew.
 */
using System.Collections.Generic;
using System.Linq;
using CommonAdministrativeInterface.Reporting;

namespace ReportingModule
{
    /// <summary>
    /// The class has no fields, so both methods can be called in any order and any number of times.
    /// Their results depend only on the literals in GetReportData.
    /// </summary>
    public class ReportItemStub
    {
        /// <summary>
        /// T is constrained to IReportSource but never used in the body, so the result is the same
        /// for every source type. A type argument that does not implement IReportSource is rejected
        /// at compile time.
        /// </summary>
        public bool IsSupportedReportType<T>() where T : IReportSource
        {
            // Because the answer is unconditionally yes, callers cannot use this method to exclude
            // any source type.
            return true;
        }

        /// <summary>
        /// Sorting looks only at GroupOrder and PropsOrder, never at Group or GroupKey, so a group
        /// stays contiguous only while no other group shares its GroupOrder. For example, "Basic"
        /// (100) and "Administration" (110) share GroupKey "aaaFirstGroup" but come out as two
        /// separate runs. "Analog Out 2" (65) is listed after "Analog Out 1" (70) yet comes out
        /// before it. The resulting group sequence is 30, 40, 60, 65, 70, 100, 110. ReportData is
        /// read during the call, but the sort is deferred and runs again on each enumeration of the
        /// result.
        /// </summary>
        public IEnumerable<ReportItem> GetReportData()
        {
            // The result is ordered by GroupOrder, and ThenBy orders items by PropsOrder within
            // each group. Items with identical keys in both fields keep their list order.
            return (new ConfigReportSource(new List<ReportItem>
            {
                new ReportItem
                {
                    // Within a group, PropsOrder decides the row order, not list position. Analyse
                    // 1.1 has 40 and Analyse 1.2 has 30, so 1.2 comes first. The Analog Out 2
                    // entries carry 40, 30, 20 and 10 and come out as 2.4, 2.3, 2.2, 2.1. The
                    // Administration entry with PropsOrder 70 comes before Profile (80) and SerNo
                    // (90) although it is listed last. Values spaced by ten leave free numbers
                    // between existing entries, so a new row can be placed there without
                    // renumbering the others.
                    GroupOrder=30,
                    PropsOrder=40,
                    Description = "Analyse 1.1",
                    Group = "Analyse 1",
                    GroupKey = "lblAnalyse1",
                    StringValue = null,
                    NumericValue = 1.1,
                     Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led GREEN.png"))
                    }
                },
                new ReportItem
                {
                    GroupOrder=30,
                    PropsOrder=30,
                    Description = "Analyse 1.2",
                    Group = "Analyse 1",
                    GroupKey = "lblAnalyse1",
                    StringValue = null,
                    NumericValue = 1.23,
                     Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led RED.png"))
                    }
                },
                  new ReportItem
                {
                      GroupOrder=40,
                      PropsOrder=10,
                    Description = "DigitalOut 1.1",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.1",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=40,
                    PropsOrder=20,
                    Description = "DigitalOut 1.2",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.23",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=40,
                    PropsOrder=30,
                    Description = "DigitalOut 1.3",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.234",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=40,
                    PropsOrder=40,
                    Description = "DigitalOut 1.4",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue ="2.1",
                    NumericValue = null
                },
                  new ReportItem
                {
                    GroupOrder=60,
                    PropsOrder=10,
                    Description = "DigitalOut 2.1",
                    Group = "Digital Out 2",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.1",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=60,
                    PropsOrder=20,
                    Description = "DigitalOut 2.2",
                    Group = "Digital Out 2",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.23",
                    NumericValue = null,
                     Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led GREEN.png"))
                    }
                },
                new ReportItem
                {
                    GroupOrder=60,
                    PropsOrder=30,
                    Description = "DigitalOut 2.3",
                    Group = "Digital Out 2",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.234",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=60,
                    PropsOrder=40,
                    Description = "DigitalOut 2.4",
                    Group = "Digital Out 2",
                    GroupKey = "lblDigitalOut2",
                    StringValue ="2.1",
                    NumericValue = null,
                     Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led YELLOW.png"))
                    }
                },
                new ReportItem
                {
                    GroupOrder=70,
                    PropsOrder=10,
                    Description = "AnalogOut 1.1",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue = "1.1000001",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=70,
                    PropsOrder=20,
                    Description = "AnalogOut 1.2",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue = "1.2323456",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=70,
                    PropsOrder=30,
                    Description = "AnalogOut 1.3",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue = "1.23498765",
                    NumericValue = null
                },
                new ReportItem
                {
                    GroupOrder=70,
                    PropsOrder=40,
                    Description = "AnalogOut 1.4",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue ="2.1919191",
                    NumericValue = null
                },
                  new ReportItem
                {
                    GroupOrder=65,
                    PropsOrder=40,
                    Description = "AnalogOut 2.1",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut21",
                    StringValue = null,
                    NumericValue = 3.1
                },
                new ReportItem
                {
                    GroupOrder=65,
                    PropsOrder=30,
                    Description = "AnalogOut 2.2",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut21",
                    StringValue= null,
                    NumericValue = 3.23
                },
                new ReportItem
                {
                    GroupOrder=65,
                    PropsOrder=20,
                    Description = "AnalogOut 2.3",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut21",
                    StringValue = null,
                    NumericValue = 3.234
                },
                new ReportItem
                {
                    GroupOrder=65,
                    PropsOrder=10,
                    Description = "AnalogOut 2.4",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut21",
                    StringValue = null,
                    NumericValue = 3.1
                },
                 new ReportItem
                {
                    GroupOrder=100,
                    PropsOrder=10,
                    Description = "Card name",
                    Group = "Basic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "The card name",
                },
                new ReportItem
                {
                    GroupOrder=100,
                    PropsOrder=20,
                    Description = "Machine",
                    Group = "Basic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "The machine name",
                },
                new ReportItem
                {
                    GroupOrder=100,
                    PropsOrder=30,
                    Description = "Area",
                    Group = "Basic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "The area"
                },
                new ReportItem
                {
                    GroupOrder=100,
                    PropsOrder=40,
                    Description = "Plant",
                    Group = "Basic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "The plant"
                },
                new ReportItem
                {
                    GroupOrder=110,
                    PropsOrder=80,
                    Description = "Profile",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "The profile"
                },
                new ReportItem
                {
                    GroupOrder=110,
                    PropsOrder=90,
                    Description = "SerNo",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "The serno"
                },
                 new ReportItem
                {
                    GroupOrder=110,
                    PropsOrder=70,
                    Description = "",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "THISONESHOULDBEEMPTY"
                },
            }).ReportData).OrderBy(d => d.GroupOrder).ThenBy(d => d.PropsOrder);
        }
    }
}
