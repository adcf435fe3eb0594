/*
 * Packages a calibration verification for reporting: the constructor stores the header, tool data
 * and ISF error list, then works out the extreme linearity and ISF values and the measured
 * sensitivity. The class is also its own IReportable, returning itself as the report data when the
 * requested type fits. ReportDoubleValue wraps a single double for the ISF list.
 */
using CommonUIInterface.Properties;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonAdministrativeInterface.Reporting
{
    public class CaliVeriReportSource : AbstractReportSource, IReportable
    {

        public CaliVeriTools ToolInfo { get; private set; }
        public CaliVeriHeaderInformation HeaderInformation { get; private set; }
        public List<ReportDoubleValue> ISFErrorPercentage { get; private set; }
        public string MachineStudioVersion { get; private set; }

        public double MaxPosDslPercent { get; private set; }
        public double MaxNegDslPercent { get; private set; }
        public double MaxPosDslMicro { get; private set; }
        public double MaxNegDslMicro { get; private set; }
        public double MaxPosIsfPercent { get; private set; }
        public double MaxNegIsfPercent { get; private set; }

        public double SensitivityResult_VoltPerMm { get; private set; }


        public CaliVeriReportSource(CaliVeriHeaderInformation header, CaliVeriTools toolInfo, List<ReportDoubleValue> iSFErrorPercentage)
        {
            HeaderTitleKey = "lblHeaderCalibrationVerficationReport";
            SubHeaderTitleKey = "lblSubHeaderMonitorInformation";

            ToolInfo = toolInfo;
            HeaderInformation = header;

            MachineStudioVersion = new MyAssemblyInfo().InformationalVersion;


            ISFErrorPercentage = iSFErrorPercentage;

            // Max and Min throw on an empty sequence, so an empty ISF list yields zeros instead.
            if (ISFErrorPercentage.Any())
            {
                MaxPosIsfPercent = ISFErrorPercentage.Select(x => x.DoubleValue).Max();
                MaxNegIsfPercent = ISFErrorPercentage.Select(x => x.DoubleValue).Min();
            }
            else
            {
                MaxPosIsfPercent = 0;
                MaxNegIsfPercent = 0;
            }

            // These aggregates are not guarded, so ToolInfo.MeasuredVoltages must contain at least
            // one entry or Max throws.
            MaxPosDslPercent = ToolInfo.MeasuredVoltages.Select(x => x.DSL_Percentage).Max();
            MaxNegDslPercent = ToolInfo.MeasuredVoltages.Select(x => x.DSL_Percentage).Min();
            MaxPosDslMicro = ToolInfo.MeasuredVoltages.Select(x => x.DSL_Micrometer).Max();
            MaxNegDslMicro = ToolInfo.MeasuredVoltages.Select(x => x.DSL_Micrometer).Min();

            // The slope from the voltage span over the distance span. For voltages from -2 V to
            // -10 V over distances 0.25 to 2.25 mm: -(-10 - -2) / (2.25 - 0.25) = 8 / 2 = 4 V/mm.
            // Every MeasuredVoltage must have a value, because casting a null double? throws; if
            // all distances are equal, the division by zero yields infinity or NaN.
            SensitivityResult_VoltPerMm = (-1) * (ToolInfo.MeasuredVoltages.Select(x => (double)x.MeasuredVoltage).Min() - ToolInfo.MeasuredVoltages.Select(x => (double)x.MeasuredVoltage).Max()) / (ToolInfo.MeasuredVoltages.Select(x => x.Distance).Max() - ToolInfo.MeasuredVoltages.Select(x => x.Distance).Min());
        }

        public event EventHandler SupportedReportTypeChanged;

        public bool IsSupportedReportType<T>() where T : IReportSource
        {
            // True when T is CaliVeriReportSource or any base type or interface it implements,
            // such as IReportSource.
            return typeof(T).IsAssignableFrom(typeof(CaliVeriReportSource));
        }

        public T GetReportData<T>() where T : IReportSource
        {
            if (IsSupportedReportType<T>())
            {
                // The cast through object is needed because C# cannot convert this directly to an
                // unconstrained generic T.
                return (T)(object)this;
            }
            // This is null, since IReportSource types reached this way are reference types.
            return default(T);
        }
    }

    public class ReportDoubleValue
    {
        public double DoubleValue { get; private set; }
        public ReportDoubleValue(double doubleValue)
        {
            DoubleValue = doubleValue;
        }
    }
}
