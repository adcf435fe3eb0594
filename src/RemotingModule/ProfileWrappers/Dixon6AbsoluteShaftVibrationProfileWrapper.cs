/*
 * Exposes the settings of a Dixon 6 absolute shaft vibration profile as named remote parameters,
 * building on the Dixon 5 wrapper it derives from. Each override casts the view model it receives
 * to its Dixon 6 type and registers key, getter and setter lambdas through AddParam or
 * AddSelectionParam; selection parameters also supply a list of allowed strings. The lambdas
 * capture the view model instances, so reads and writes go to their live values. Which analysis
 * parameters exist is decided once, from the analysis types present when InitAnalysis runs.
 */
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using ElroNor.Profile;
using ElroNor.Profile.AbsoluteShaftVibration;
using System.Collections.Generic;

namespace RemotingModule.ProfileWrappers
{
    public class Dixon6AbsoluteShaftVibrationProfileWrapper : Dixon5AbsoluteShaftVibrationProfileWrapper
    {
        public Dixon6AbsoluteShaftVibrationProfileWrapper(Dixon6AbsoluteShaftVibrationProfile profile) : base(profile) { }

        /// <summary>
        /// Registers every analysis parameter itself rather than calling base.InitAnalysis. The
        /// cast throws InvalidCastException if the view model passed in is not a
        /// Dixon6AnalysisViewModel. The HasAnalysisType checks run only at this point, so a type
        /// added later gains no parameters unless this method runs again.
        /// </summary>
        protected override void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
        {
            Dixon6AnalysisViewModel d6Avm = (Dixon6AnalysisViewModel)avm;

            // The selection list comes from GetValidAnalysisList, and the setter turns the chosen
            // string back into an analysis through GetAnalysis.
            AddSelectionParam(Prefix + ".SelectedAnalysis", p => d6Avm.SelectedAnalysis.ToString(), (p, v) => d6Avm.SelectedAnalysis = GetAnalysis(d6Avm, v), p => GetValidAnalysisList(d6Avm));

            // The five order slots Na to Ne are offered from OrderList, unlike the band-by-orders
            // slots below, which use OrderListIncDisabled.
            if (HasAnalysisType(d6Avm, AnalysisEnum.OrderAnalysis.ToString()))
            {
                AddSelectionParam(Prefix + ".Na", p => GetOrderDisplayName(d6Avm.Na), (p, v) => d6Avm.Na = GetOrder(d6Avm, v), p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Nb", p => GetOrderDisplayName(d6Avm.Nb), (p, v) => d6Avm.Nb = GetOrder(d6Avm, v), p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Nc", p => GetOrderDisplayName(d6Avm.Nc), (p, v) => d6Avm.Nc = GetOrder(d6Avm, v), p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Nd", p => GetOrderDisplayName(d6Avm.Nd), (p, v) => d6Avm.Nd = GetOrder(d6Avm, v), p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Ne", p => GetOrderDisplayName(d6Avm.Ne), (p, v) => d6Avm.Ne = GetOrder(d6Avm, v), p => OrderList(d6Avm));
            }

            // The shared measuring range exists when any one of the three band style analyses is
            // present, so it is registered once even if all three are.
            if (HasAnalysisType(d6Avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandAnalysis.ToString()) || HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
            {
                AddParam(Prefix + ".BandMeasuringRange", p => d6Avm.CommonBandAnalysisMeasuringRange, (p, v) => d6Avm.CommonBandAnalysisMeasuringRange = v);
            }

            // Fixed frequency band limits apply to plain band and energy in band analyses only.
            // Each of the eight bands gets a Max and a Min key, with Max registered first.
            if (HasAnalysisType(d6Avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                AddParam(Prefix + ".Band1RangeMax", p => d6Avm.Band1RangeMax, (p, v) => d6Avm.Band1RangeMax = v);
                AddParam(Prefix + ".Band1RangeMin", p => d6Avm.Band1RangeMin, (p, v) => d6Avm.Band1RangeMin = v);
                AddParam(Prefix + ".Band2RangeMax", p => d6Avm.Band2RangeMax, (p, v) => d6Avm.Band2RangeMax = v);
                AddParam(Prefix + ".Band2RangeMin", p => d6Avm.Band2RangeMin, (p, v) => d6Avm.Band2RangeMin = v);
                AddParam(Prefix + ".Band3RangeMax", p => d6Avm.Band3RangeMax, (p, v) => d6Avm.Band3RangeMax = v);
                AddParam(Prefix + ".Band3RangeMin", p => d6Avm.Band3RangeMin, (p, v) => d6Avm.Band3RangeMin = v);
                AddParam(Prefix + ".Band4RangeMax", p => d6Avm.Band4RangeMax, (p, v) => d6Avm.Band4RangeMax = v);
                AddParam(Prefix + ".Band4RangeMin", p => d6Avm.Band4RangeMin, (p, v) => d6Avm.Band4RangeMin = v);
                AddParam(Prefix + ".Band5RangeMax", p => d6Avm.Band5RangeMax, (p, v) => d6Avm.Band5RangeMax = v);
                AddParam(Prefix + ".Band5RangeMin", p => d6Avm.Band5RangeMin, (p, v) => d6Avm.Band5RangeMin = v);
                AddParam(Prefix + ".Band6RangeMax", p => d6Avm.Band6RangeMax, (p, v) => d6Avm.Band6RangeMax = v);
                AddParam(Prefix + ".Band6RangeMin", p => d6Avm.Band6RangeMin, (p, v) => d6Avm.Band6RangeMin = v);
                AddParam(Prefix + ".Band7RangeMax", p => d6Avm.Band7RangeMax, (p, v) => d6Avm.Band7RangeMax = v);
                AddParam(Prefix + ".Band7RangeMin", p => d6Avm.Band7RangeMin, (p, v) => d6Avm.Band7RangeMin = v);
                AddParam(Prefix + ".Band8RangeMax", p => d6Avm.Band8RangeMax, (p, v) => d6Avm.Band8RangeMax = v);
                AddParam(Prefix + ".Band8RangeMin", p => d6Avm.Band8RangeMin, (p, v) => d6Avm.Band8RangeMin = v);
            }

            // Band limits for the by-orders analysis are orders rather than numbers, so they are
            // selection parameters whose lists include the "Disabled" entry.
            if (HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
            {
                // The getter reports the display name from GetOrderDisplayName, the same form of
                // string that OrderListIncDisabled offers, and the setter hands the chosen string
                // to GetOrder.
                AddSelectionParam(Prefix + ".BandByOrders1RangeMax", p => GetOrderDisplayName(d6Avm.Band1OrderMax), (p, v) => d6Avm.Band1OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders1RangeMin", p => GetOrderDisplayName(d6Avm.Band1OrderMin), (p, v) => d6Avm.Band1OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders2RangeMax", p => GetOrderDisplayName(d6Avm.Band2OrderMax), (p, v) => d6Avm.Band2OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders2RangeMin", p => GetOrderDisplayName(d6Avm.Band2OrderMin), (p, v) => d6Avm.Band2OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders3RangeMax", p => GetOrderDisplayName(d6Avm.Band3OrderMax), (p, v) => d6Avm.Band3OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders3RangeMin", p => GetOrderDisplayName(d6Avm.Band3OrderMin), (p, v) => d6Avm.Band3OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders4RangeMax", p => GetOrderDisplayName(d6Avm.Band4OrderMax), (p, v) => d6Avm.Band4OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders4RangeMin", p => GetOrderDisplayName(d6Avm.Band4OrderMin), (p, v) => d6Avm.Band4OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders5RangeMax", p => GetOrderDisplayName(d6Avm.Band5OrderMax), (p, v) => d6Avm.Band5OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders5RangeMin", p => GetOrderDisplayName(d6Avm.Band5OrderMin), (p, v) => d6Avm.Band5OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders6RangeMax", p => GetOrderDisplayName(d6Avm.Band6OrderMax), (p, v) => d6Avm.Band6OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders6RangeMin", p => GetOrderDisplayName(d6Avm.Band6OrderMin), (p, v) => d6Avm.Band6OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders7RangeMax", p => GetOrderDisplayName(d6Avm.Band7OrderMax), (p, v) => d6Avm.Band7OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders7RangeMin", p => GetOrderDisplayName(d6Avm.Band7OrderMin), (p, v) => d6Avm.Band7OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders8RangeMax", p => GetOrderDisplayName(d6Avm.Band8OrderMax), (p, v) => d6Avm.Band8OrderMax = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders8RangeMin", p => GetOrderDisplayName(d6Avm.Band8OrderMin), (p, v) => d6Avm.Band8OrderMin = GetOrder(d6Avm, v), p => OrderListIncDisabled(d6Avm));
                // The speed range keys hold plain values, so they use AddParam with no list.
                AddParam(Prefix + ".BandByOrdersSpeedMin", p => d6Avm.BandOrderSpeedRangeMin, (p, v) => d6Avm.BandOrderSpeedRangeMin = v);
                AddParam(Prefix + ".BandBYOrdersSpeedMax", p => d6Avm.BandOrderSpeedRangeMax, (p, v) => d6Avm.BandOrderSpeedRangeMax = v);
            }

        }

        /// <summary>
        /// Maps an order to the text shown to remote clients. The switch compares the integer cast
        /// of o.Value, so -2 gives "1/3", -1 gives "1/2" and 0 gives "Disabled". Any other value
        /// falls to the default, which formats o.Value itself rather than its integer cast: a value
        /// of 3 gives "3".
        /// </summary>
        private string GetOrderDisplayName(Order o)
        {
            switch ((int)o.Value)
            {
                case -2: return "1/3";
                case -1: return "1/2";
                case 0: return "Disabled";
                default: return "" + o.Value;
            }
        }

        /// <summary>
        /// Builds the selectable order names for the by-orders band limits, in the order of
        /// analysis.OrdersInclDisabled. An empty collection gives an empty array.
        /// </summary>
        protected string[] OrderListIncDisabled(AbstractAnalysisViewModel analysis)
        {
            List<string> list = new List<string>();
            // Each entry goes through GetOrderDisplayName, so the strings match what the getters
            // above report for the current orders.
            foreach (Order o in analysis.OrdersInclDisabled)
            {
                list.Add(GetOrderDisplayName(o));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Keeps the base alarm limit parameters and then adds those for energy in band by orders.
        /// The added limits do not depend on which analysis types are present.
        /// </summary>
        protected override void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
        {
            // The base call runs first, so the limits it registers come before the by-orders
            // limits under the same prefix.
            base.InitAnalysisAlarmLimits(vma, dma, prefix);
            // The subpart view model is fetched once here, and every getter and setter registered
            // below works on that instance.
            InitEnergyInBandByOrdersLimits(dma.GetEnergyInBandByOrdersLimitsViewModel(), prefix);
        }

        /// <summary>
        /// Registers the suppression and monitoring switches and then an alert limit and a danger
        /// limit for each of the eight bands. The numbers in the keys match the band numbers of the
        /// view model properties.
        /// </summary>
        private void InitEnergyInBandByOrdersLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
        {
            AddParam(prefix + ".EnergyInBandByOrdersLimitSuppressionEnabled", p => ebvm.LimitSuppressionEnabled, (p, v) => ebvm.LimitSuppressionEnabled = v);
            AddParam(prefix + ".EnergyInBandByOrdersMonitoringEnabled", p => ebvm.FunctionEnabled, (p, v) => ebvm.FunctionEnabled = v);

            // Alert limits for bands 1 to 8.
            AddParam(prefix + ".EnergyInBandByOrders1AlertLimit", p => ebvm.Band1AlertLimit, (p, v) => ebvm.Band1AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders2AlertLimit", p => ebvm.Band2AlertLimit, (p, v) => ebvm.Band2AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders3AlertLimit", p => ebvm.Band3AlertLimit, (p, v) => ebvm.Band3AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders4AlertLimit", p => ebvm.Band4AlertLimit, (p, v) => ebvm.Band4AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders5AlertLimit", p => ebvm.Band5AlertLimit, (p, v) => ebvm.Band5AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders6AlertLimit", p => ebvm.Band6AlertLimit, (p, v) => ebvm.Band6AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders7AlertLimit", p => ebvm.Band7AlertLimit, (p, v) => ebvm.Band7AlertLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders8AlertLimit", p => ebvm.Band8AlertLimit, (p, v) => ebvm.Band8AlertLimit = v);

            // Danger limits for bands 1 to 8, registered after all the alert limits.
            AddParam(prefix + ".EnergyInBandByOrders1DangerLimit", p => ebvm.Band1DangerLimit, (p, v) => ebvm.Band1DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders2DangerLimit", p => ebvm.Band2DangerLimit, (p, v) => ebvm.Band2DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders3DangerLimit", p => ebvm.Band3DangerLimit, (p, v) => ebvm.Band3DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders4DangerLimit", p => ebvm.Band4DangerLimit, (p, v) => ebvm.Band4DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders5DangerLimit", p => ebvm.Band5DangerLimit, (p, v) => ebvm.Band5DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders6DangerLimit", p => ebvm.Band6DangerLimit, (p, v) => ebvm.Band6DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders7DangerLimit", p => ebvm.Band7DangerLimit, (p, v) => ebvm.Band7DangerLimit = v);
            AddParam(prefix + ".EnergyInBandByOrders8DangerLimit", p => ebvm.Band8DangerLimit, (p, v) => ebvm.Band8DangerLimit = v);
        }

        /// <summary>
        /// Adds the latching switch for channel OK on top of the base sensor input parameters.
        /// </summary>
        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            base.InitSensorInput(svm, prefix);
            // The cast throws InvalidCastException unless the sensor input is a
            // Dixon6SensorInputViewModel. It comes after the base call, so the base parameters are
            // registered even when the cast then fails.
            Dixon6SensorInputViewModel d6svm = (Dixon6SensorInputViewModel)svm;
            AddParam(prefix + ".ChannelOkLatching", p => d6svm.ChannelOkLatchingEnabled, (p, v) => d6svm.ChannelOkLatchingEnabled = v);
        }


        /// <summary>
        /// Adds the two reset latch functions after the base digital input parameters.
        /// showOperationMode is only passed on to the base method.
        /// </summary>
        protected override void InitDigitalInput(AbstractDigitalInViewModel dvm, bool showOperationMode)
        {
            base.InitDigitalInput(dvm, showOperationMode);

            Dixon6DigitalInViewModel d6Dvm = (Dixon6DigitalInViewModel)dvm;

            // These keys are fixed strings under "Digital Inputs" and take no prefix. The state is
            // read and written through GetMonitorFunctionState and SetMonitorFunctionState on each
            // function object, and the choices come from MonitorFunctionList.
            AddSelectionParam("Digital Inputs.Reset latch Channel OK 1", p => GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct), (p, v) => SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct, v), p => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch Channel OK 2", p => GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct), (p, v) => SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct, v), p => MonitorFunctionList());
        }
    }
}
