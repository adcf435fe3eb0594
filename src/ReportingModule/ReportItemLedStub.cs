/*
 * Supplies a fixed, in-memory set of report entries and returns each one wrapped as a
 * ReportItemLed. GetReportData builds a list of ReportItem and ReportItemLed objects and hands it
 * to a StatusReportSource. It then reads back that source's ReportData and passes every entry
 * through the ReportItemLed constructor. The entries cover many display cases: text-only values,
 * numeric-only values and both together, a long text value, boolean-like values in several
 * spellings, numbers with many decimals, optional images loaded from pack URIs in the
 * ReportingModule assembly, and status entries that carry an LedColor name. IsSupportedReportType
 * accepts every report source type. Nothing is kept between calls, so each call builds its data
 * anew.
 */
using System.Collections.Generic;
using System.Linq;
using CommonAdministrativeInterface.Reporting;

namespace ReportingModule
{
    /// <summary>
    /// The class has no fields, so instances are interchangeable and its two methods can be called
    /// in any order and any number of times. Results depend only on the literal values written in
    /// GetReportData.
    /// </summary>
    public class ReportItemLedStub
    {
        /// <summary>
        /// T is only constrained to IReportSource and is never used in the body, so the answer
        /// cannot differ between source types. The constraint still turns a type argument that does
        /// not implement IReportSource into a compile error.
        /// </summary>
        public bool IsSupportedReportType<T>() where T : IReportSource
        {
            // The answer is yes whatever the type, so a caller that checks this before calling
            // GetReportData always goes ahead. A caller that relies on this check to reject some
            // sources gets no filtering from this class.
            return true;
        }

        /// <summary>
        /// Returns one ReportItemLed per entry that StatusReportSource exposes through ReportData.
        /// This method applies no filter or sort of its own, so which entries appear and in what
        /// order rests on that class. The list and every BitmapImage are created again on each
        /// call, so two calls give separate object graphs. ReportData is read while this method
        /// runs, but the Select is deferred. Each enumeration of the result calls the ReportItemLed
        /// constructor again and yields new wrapper objects. Callers that need stable instances
        /// should materialize the result once, for example with ToList.
        /// </summary>
        public IEnumerable<ReportItemLed> GetReportData()
        {
            // The list is typed List<ReportItem>, yet its last eleven entries are created as
            // ReportItemLed, so that type is accepted where a ReportItem is expected. Those
            // entries are wrapped again by new ReportItemLed(x) like all the others. They are the
            // only entries without a GroupKey. Their LedColor is null for "Unknown" and a colour
            // name for the rest. "White", "Gray", "Black" and "Undef" all carry "GRAY".
            // NumericValue 3 is shared from "Alarm" through "Black", so within the Status group
            // that number does not tell the colours apart.
            return new StatusReportSource(new List<ReportItem>
            {
                new ReportItem
                {
                    // Display Group and GroupKey need not match. The Administration entries use
                    // both "Administration" and "aaaFirstGroup" as keys, "Digital Out 1" and
                    // "Digital Out 2" share "lblDigitalOut2", and "Analog Out 1" and "Analog Out
                    // 2" share "lblAnalogOut1". "ReportItem5" appears twice in different groups,
                    // so Description alone does not identify an entry. The aaTrue group holds
                    // truth values as the text "1"/"0", as bool.ToString() text ("True"/"False"),
                    // as NumericValue 1/0 with null text, and as both at once; several leave
                    // NumericValue unset. Most entries set no Image.
                    Description = "ReportItem1",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue = "HalliHallo",
                    NumericValue = 1,
                    Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/velledex-logo.png"))
                    }
                },
                new ReportItem
                {
                    Description = "ReportItem2",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue = "TestAdmin",
                    NumericValue = 2,
                    Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led BLUE.png"))
                    }
                },
                new ReportItem
                {
                    Description = "ReportItem3",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue = "Bla",
                    NumericValue = 3,
                    Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led GREEN.png"))
                    }
                },
                new ReportItem
                {
                    Description = "ReportItem4",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue = "Blub",
                    NumericValue = 1
                },
                new ReportItem
                {
                    Description = "ReportItem5",
                    Group = "Administration",
                    GroupKey = "Administration",
                    StringValue = "Hier steht ein ziemlich langer Wert. Der ist soo lang, der muss in zwei Zeilen!!!",
                    NumericValue = 1
                },
                new ReportItem
                {
                    Description = "ReportItem1.1",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "HalliHallo.1",
                    NumericValue = 1
                },
                new ReportItem
                {
                    Description = "ReportItem2.1",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "TestAdmin.1",
                    NumericValue = 2
                },
                new ReportItem
                {
                    Description = "ReportItem3.1",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "Bla.1",
                    NumericValue = 3
                },
                new ReportItem
                {
                    Description = "ReportItem4.1",
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "Blub.1",
                    NumericValue = 1
                },
                new ReportItem
                {
                    Description = "ReportItem5",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "Basic1",
                    NumericValue = 1,
                    Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led RED.png"))
                    }
                },
                new ReportItem
                {
                    Description = "ReportItem6",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = null,
                    NumericValue = 2
                },
                new ReportItem
                {
                    Description = "ReportItem7",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = null,
                    NumericValue = 3
                },
                new ReportItem
                {
                    Description = "ReportItem123",
                    Group = "lblBasic",
                    GroupKey = "aaaFirstGroup",
                    StringValue = "Basic4",
                    NumericValue = 1
                },
                new ReportItem
                {
                    Description = "TrueValueString_1",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    StringValue = "1"
                },
                new ReportItem
                {
                    Description = "FalseValueString_0",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    StringValue = "0"
                },
                new ReportItem
                {
                    Description = "TrueValueString_True",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    StringValue = true.ToString()
                },
                new ReportItem
                {
                    Description = "FalseValueString_False",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    StringValue = false.ToString()
                },
                new ReportItem
                {
                    Description = "TrueValueNumeric_1",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    NumericValue = 1,
                    StringValue = null
                },
                new ReportItem
                {
                    Description = "FalseValueSumeric_0",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    NumericValue = 0,
                    StringValue = null
                },
                new ReportItem
                {
                    Description = "TrueValueNumeric_1_AndString",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    NumericValue = 1,
                    StringValue = true.ToString()
                },
                new ReportItem
                {
                    Description = "FalseValueSumeric_0_AndString",
                    Group = "aaTrue",
                    GroupKey = "aaTrue",
                    NumericValue = 0,
                    StringValue = false.ToString()
                },
                new ReportItem
                {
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
                    Description = "Analyse 1.3",
                    Group = "Analyse 1",
                    GroupKey = "lblAnalyse1",
                    StringValue = null,
                    NumericValue = 1.234
                },
                new ReportItem
                {
                    Description = "Analyse 1.4",
                    Group = "Analyse 1",
                    GroupKey = "lblAnalyse1",
                    StringValue = null,
                    NumericValue = 2.1,
                },
                new ReportItem
                {
                    Description = "Analyse 2.1",
                    Group = "Analyse 2",
                    GroupKey = "lblAnalyse2",
                    StringValue = null,
                    NumericValue = 2.100001
                },
                new ReportItem
                {
                    Description = "Analyse 2.2",
                    Group = "Analyse 2",
                    GroupKey = "lblAnalyse2",
                    StringValue = null,
                    NumericValue = 2.2399995,
                },
                new ReportItem
                {
                    Description = "Analyse 2.3",
                    Group = "Analyse 2",
                    GroupKey = "lblAnalyse2",
                    StringValue = null,
                    NumericValue = 2.234123456,
                     Image = new CustomImageSource
                    {
                        CustomBitmapImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ReportingModule;component/Resources/Led GREY.png"))
                    }
                },
                new ReportItem
                {
                    Description = "Analyse 2.4",
                    Group = "Analyse 2",
                    GroupKey = "lblAnalyse2",
                    StringValue = null,
                    NumericValue = 2.1987654
                },
                new ReportItem
                {
                    Description = "DigitalOut 1.1",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.1",
                    NumericValue = null
                },
                new ReportItem
                {
                    Description = "DigitalOut 1.2",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.23",
                    NumericValue = null
                },
                new ReportItem
                {
                    Description = "DigitalOut 1.3",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.234",
                    NumericValue = null
                },
                new ReportItem
                {
                    Description = "DigitalOut 1.4",
                    Group = "Digital Out 1",
                    GroupKey = "lblDigitalOut2",
                    StringValue ="2.1",
                    NumericValue = null
                },
                  new ReportItem
                {
                    Description = "DigitalOut 2.1",
                    Group = "Digital Out 2",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.1",
                    NumericValue = null
                },
                new ReportItem
                {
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
                    Description = "DigitalOut 2.3",
                    Group = "Digital Out 2",
                    GroupKey = "lblDigitalOut2",
                    StringValue = "1.234",
                    NumericValue = null
                },
                new ReportItem
                {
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
                    Description = "AnalogOut 1.1",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue = "1.1000001",
                    NumericValue = null
                },
                new ReportItem
                {
                    Description = "AnalogOut 1.2",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue = "1.2323456",
                    NumericValue = null
                },
                new ReportItem
                {
                    Description = "AnalogOut 1.3",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue = "1.23498765",
                    NumericValue = null
                },
                new ReportItem
                {
                    Description = "AnalogOut 1.4",
                    Group = "Analog Out 1",
                    GroupKey = "lblAnalogOut1",
                    StringValue ="2.1919191",
                    NumericValue = null
                },
                  new ReportItem
                {
                    Description = "AnalogOut 2.1",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut1",
                    StringValue = null,
                    NumericValue = 3.1
                },
                new ReportItem
                {
                    Description = "AnalogOut 2.2",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut1",
                    StringValue= null,
                    NumericValue = 3.23
                },
                new ReportItem
                {
                    Description = "AnalogOut 2.3",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut1",
                    StringValue = null,
                    NumericValue = 3.234
                },
                new ReportItem
                {
                    Description = "AnalogOut 2.4",
                    Group = "Analog Out 2",
                    GroupKey = "lblAnalogOut1",
                    StringValue = null,
                    NumericValue = 3.1
                },
                new ReportItemLed
                {
                    Description = "Unknown",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 0,
                    LedColor = null
                },
                new ReportItemLed
                {
                    Description = "OK",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 1,
                    LedColor = "GREEN"
                },
                new ReportItemLed
                {
                    Description = "Warning",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 2,
                    LedColor = "YELLOW"
                },
                new ReportItemLed
                {
                    Description = "Alarm",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "RED"
                },
                new ReportItemLed
                {
                    Description = "Blue",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "BLUE"
                },
                new ReportItemLed
                {
                    Description = "Cyan",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "CYAN"
                },
                new ReportItemLed
                {
                    Description = "Magenta",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "MAGENTA"
                },
                new ReportItemLed
                {
                    Description = "White",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "GRAY"
                },
                new ReportItemLed
                {
                    Description = "Gray",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "GRAY"
                },
                new ReportItemLed
                {
                    Description = "Black",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 3,
                    LedColor = "GRAY"
                },
                new ReportItemLed
                {
                    Description = "Undef",
                    Group = "Status",
                    StringValue = null,
                    NumericValue = 0,
                    LedColor = "GRAY"
                },
            }).ReportData.Select(x => new ReportItemLed(x));
        }
    }
}
