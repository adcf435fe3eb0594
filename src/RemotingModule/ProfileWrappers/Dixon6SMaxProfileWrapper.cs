/*
 * Extends the Dixon5 S-Max wrapper by registering extra named, remotely accessible parameters,
 * each a getter and setter bound to a property of a Dixon6 view model. Each Init override receives
 * a view model and a name prefix, casts the view model to its Dixon6 type and calls AddParam or
 * AddSelectionParam to attach the getters and setters. Most overrides first run the base version
 * and then append Dixon6-only settings, while InitAnalysis does not call its base and registers
 * its whole analysis set itself. Order values are shown as display strings, and
 * GetOrderDisplayName both formats the current value and builds the choice lists, so the two stay
 * consistent.
 */
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.SMax;
using ElroNor.Profile;
using System;
using System.Collections.Generic;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Holds no state of its own, and every registered lambda reads or writes the captured view
    /// model at call time, so a getter reports the current value rather than the value at
    /// registration.
    /// </summary>
    public class Dixon6SMaxProfileWrapper : Dixon5SMaxProfileWrapper
    {
        /// <summary>
        /// Only forwards the profile to the Dixon5 wrapper, which keeps it, so construction adds
        /// nothing beyond the base.
        /// </summary>
        public Dixon6SMaxProfileWrapper(AbstractDixonSMaxProfile profile) : base(profile)
        {
        }


        /// <summary>
        /// Registers analysis parameters grouped by analysis type, so a group exists only when
        /// HasAnalysisType finds that type on the view model; with Prefix "X", names come out as
        /// "X.Na", "X.Band1RangeMax" and so on.
        /// </summary>
        protected override void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
        {
            // Direct cast, so passing any analysis view model that is not a
            // Dixon6AnalysisViewModel throws InvalidCastException before anything is registered.
            Dixon6AnalysisViewModel d6Avm = (Dixon6AnalysisViewModel)avm;

            // Always registered: the getter shows the selected analysis as text, the setter turns
            // the chosen text back into a value through GetAnalysis, and GetValidAnalysisList
            // supplies the allowed choices.
            AddSelectionParam(Prefix + ".SelectedAnalysis",
                                        p => d6Avm.SelectedAnalysis.ToString(),
                                        (p, v) => { d6Avm.SelectedAnalysis = GetAnalysis(d6Avm, v); },
                                        p => GetValidAnalysisList(d6Avm));


            // The five order selections Na to Ne exist only for order analysis, and their choices
            // come from OrderList rather than from the list including disabled orders.
            if (HasAnalysisType(d6Avm, AnalysisEnum.OrderAnalysis.ToString()))
            {
                // The getter goes through GetOrderDisplayName, so the shown text matches the
                // entries a client picks from, and GetOrder maps the picked text back to an Order.
                AddSelectionParam(Prefix + ".Na",
                                        p => GetOrderDisplayName(d6Avm.Na),
                                        (p, v) => { d6Avm.Na = GetOrder(d6Avm, v); },
                                        p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Nb",
                                        p => GetOrderDisplayName(d6Avm.Nb),
                                        (p, v) => { d6Avm.Nb = GetOrder(d6Avm, v); },
                                        p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Nc",
                                        p => GetOrderDisplayName(d6Avm.Nc),
                                        (p, v) => { d6Avm.Nc = GetOrder(d6Avm, v); },
                                        p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Nd",
                                        p => GetOrderDisplayName(d6Avm.Nd),
                                        (p, v) => { d6Avm.Nd = GetOrder(d6Avm, v); },
                                        p => OrderList(d6Avm));
                AddSelectionParam(Prefix + ".Ne",
                                        p => GetOrderDisplayName(d6Avm.Ne),
                                        (p, v) => { d6Avm.Ne = GetOrder(d6Avm, v); },
                                        p => OrderList(d6Avm));
            }

            // Checks the same object as the other groups, since d6Avm is just avm after the cast.
            if (HasAnalysisType(avm, AnalysisEnum.PeakVueAnalysis.ToString()))
            {
                // The PeakVue filter is registered with its enum type, so clients set it by enum
                // value rather than through a string selection list.
                AddParam<PeakVueFilterEnum>(Prefix + ".SelectedPeakVueFilter",
                                        p => d6Avm.SelectedPeakVueFilter, (p, v) => { d6Avm.SelectedPeakVueFilter = v; });

                AddParam<bool>(Prefix + ".UsePeakVueWaveform",
                                        p => d6Avm.UsePeakVueWaveform, (p, v) => { d6Avm.UsePeakVueWaveform = v; });

                AddParam<double>(Prefix + ".PeakVueMeasuringRange",
                                        p => d6Avm.PeakVueMeasuringRange, (p, v) => { d6Avm.PeakVueMeasuringRange = v; });
            }

            // The shared band measuring range is registered once if any of the three band-based
            // analyses is present, so frequency bands and bands by orders both edit the same
            // CommonBandAnalysisMeasuringRange.
            if (HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandAnalysis.ToString()) || HasAnalysisType(d6Avm, AnalysisEnum.BandAnalysis.ToString()) ||  HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
            {
                // Registered as double, while the individual frequency band limits below are
                // float.
                AddParam<double>(Prefix + ".BandMeasuringRange",
                                        p => d6Avm.CommonBandAnalysisMeasuringRange, (p, v) => { d6Avm.CommonBandAnalysisMeasuringRange = v; });
            }

            // The eight frequency bands each have a Max and a Min parameter, but nothing here
            // checks that Min stays at or below Max; the setters pass values straight to the view
            // model.
            if (HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandAnalysis.ToString()) || HasAnalysisType(d6Avm, AnalysisEnum.BandAnalysis.ToString()))
            {
                // The Max parameter is registered before the Min parameter for each band, and this
                // order repeats for bands 1 to 8.
                AddParam<float>(Prefix + ".Band1RangeMax",
                                        p => d6Avm.Band1RangeMax, (p, v) => { d6Avm.Band1RangeMax = v; });
                AddParam<float>(Prefix + ".Band1RangeMin",
                                        p => d6Avm.Band1RangeMin, (p, v) => { d6Avm.Band1RangeMin = v; });

                AddParam<float>(Prefix + ".Band2RangeMax",
                                        p => d6Avm.Band2RangeMax, (p, v) => { d6Avm.Band2RangeMax = v; });
                AddParam<float>(Prefix + ".Band2RangeMin",
                                        p => d6Avm.Band2RangeMin, (p, v) => { d6Avm.Band2RangeMin = v; });

                AddParam<float>(Prefix + ".Band3RangeMax",
                                        p => d6Avm.Band3RangeMax, (p, v) => { d6Avm.Band3RangeMax = v; });
                AddParam<float>(Prefix + ".Band3RangeMin",
                                        p => d6Avm.Band3RangeMin, (p, v) => { d6Avm.Band3RangeMin = v; });

                AddParam<float>(Prefix + ".Band4RangeMax",
                                        p => d6Avm.Band4RangeMax, (p, v) => { d6Avm.Band4RangeMax = v; });
                AddParam<float>(Prefix + ".Band4RangeMin",
                                        p => d6Avm.Band4RangeMin, (p, v) => { d6Avm.Band4RangeMin = v; });

                AddParam<float>(Prefix + ".Band5RangeMax",
                                        p => d6Avm.Band5RangeMax, (p, v) => { d6Avm.Band5RangeMax = v; });
                AddParam<float>(Prefix + ".Band5RangeMin",
                                        p => d6Avm.Band5RangeMin, (p, v) => { d6Avm.Band5RangeMin = v; });

                AddParam<float>(Prefix + ".Band6RangeMax",
                                        p => d6Avm.Band6RangeMax, (p, v) => { d6Avm.Band6RangeMax = v; });
                AddParam<float>(Prefix + ".Band6RangeMin",
                                        p => d6Avm.Band6RangeMin, (p, v) => { d6Avm.Band6RangeMin = v; });

                AddParam<float>(Prefix + ".Band7RangeMax",
                                        p => d6Avm.Band7RangeMax, (p, v) => { d6Avm.Band7RangeMax = v; });
                AddParam<float>(Prefix + ".Band7RangeMin",
                                        p => d6Avm.Band7RangeMin, (p, v) => { d6Avm.Band7RangeMin = v; });

                AddParam<float>(Prefix + ".Band8RangeMax",
                                        p => d6Avm.Band8RangeMax, (p, v) => { d6Avm.Band8RangeMax = v; });
                AddParam<float>(Prefix + ".Band8RangeMin",
                                        p => d6Avm.Band8RangeMin, (p, v) => { d6Avm.Band8RangeMin = v; });

                // BandAnalysisIntegrationEnabled is also exposed as ".BandByOrdersIntegration"
                // further down, so when both groups are present, setting either name changes the
                // other.
                AddParam<bool>(Prefix + ".BandIntegration",
                                        p => d6Avm.BandAnalysisIntegrationEnabled, (p, v) => { d6Avm.BandAnalysisIntegrationEnabled = v; });
            }

            // Bands by orders store Order values instead of frequencies, and their choices come
            // from OrderListIncDisabled, so any band limit can be set to the "Disabled" entry.
            if (HasAnalysisType(d6Avm, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
            {
                // Same text-to-Order round trip as Na to Ne, but with a choice list that includes
                // disabled orders.
                AddSelectionParam(Prefix + ".BandByOrders1RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band1OrderMax),
                                        (p, v) => { d6Avm.Band1OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders1RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band1OrderMin),
                                        (p, v) => { d6Avm.Band1OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders2RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band2OrderMax),
                                        (p, v) => { d6Avm.Band2OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders2RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band2OrderMin),
                                        (p, v) => { d6Avm.Band2OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders3RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band3OrderMax),
                                        (p, v) => { d6Avm.Band3OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders3RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band3OrderMin),
                                        (p, v) => { d6Avm.Band3OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders4RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band4OrderMax),
                                        (p, v) => { d6Avm.Band4OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders4RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band4OrderMin),
                                        (p, v) => { d6Avm.Band4OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders5RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band5OrderMax),
                                        (p, v) => { d6Avm.Band5OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders5RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band5OrderMin),
                                        (p, v) => { d6Avm.Band5OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders6RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band6OrderMax),
                                        (p, v) => { d6Avm.Band6OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders6RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band6OrderMin),
                                        (p, v) => { d6Avm.Band6OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders7RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band7OrderMax),
                                        (p, v) => { d6Avm.Band7OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders7RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band7OrderMin),
                                        (p, v) => { d6Avm.Band7OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                AddSelectionParam(Prefix + ".BandByOrders8RangeMax",
                                        p => GetOrderDisplayName(d6Avm.Band8OrderMax),
                                        (p, v) => { d6Avm.Band8OrderMax = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));
                AddSelectionParam(Prefix + ".BandByOrders8RangeMin",
                                        p => GetOrderDisplayName(d6Avm.Band8OrderMin),
                                        (p, v) => { d6Avm.Band8OrderMin = GetOrder(d6Avm, v); },
                                        p => OrderListIncDisabled(d6Avm));

                // Second name for the same integration flag that ".BandIntegration" uses.
                AddParam<bool>(Prefix + ".BandByOrdersIntegration",
                                        p => d6Avm.BandAnalysisIntegrationEnabled, (p, v) => { d6Avm.BandAnalysisIntegrationEnabled = v; });

                // The speed range is UInt32, so negative values cannot be entered, and no check
                // here keeps Min at or below Max.
                AddParam<UInt32>(Prefix + ".BandByOrdersSpeedMin", p => d6Avm.BandOrderSpeedRangeMin, (p, v) => { d6Avm.BandOrderSpeedRangeMin = v; });
                AddParam<UInt32>(Prefix + ".BandByOrdersSpeedMax", p => d6Avm.BandOrderSpeedRangeMax, (p, v) => { d6Avm.BandOrderSpeedRangeMax = v; });

            }
        }



        /// <summary>
        /// Turns an order into the text used both as a getter result and as a choice-list entry;
        /// GetOrder, which the setters call, has to accept exactly these strings.
        /// </summary>
        private string GetOrderDisplayName(Order o)
        {
            // Switches on the integer value, so the special codes -2, -1 and 0 get names and every
            // other value is printed as is.
            switch ((int)o.Value)
            {
                // The negative codes stand for fractional orders: -2 is shown as "1/3" and -1 as
                // "1/2".
                case -2:
                    return "1/3";
                case -1:
                    return "1/2";
                case 0:
                    return "Disabled";
                // For example, an order whose value is 3 is shown as "3".
                default:
                    return o.Value.ToString();
            }
        }

        /// <summary>
        /// Builds the choice list in the same order as OrdersInclDisabled; an empty collection
        /// gives an empty array, leaving no choices for the band-by-orders selections.
        /// </summary>
        protected string[] OrderListIncDisabled(AbstractAnalysisViewModel analysis)
        {
            List<string> list = new List<string>();
            // Each entry goes through GetOrderDisplayName, so the current value returned by a
            // getter appears in this list as long as it is one of these orders.
            foreach (var order in analysis.OrdersInclDisabled)
            {
                list.Add(GetOrderDisplayName(order));
            }

            return list.ToArray();
        }


        /// <summary>
        /// Adds the limits for energy in band by orders after the base alarm limits, and does so
        /// whatever analysis types are configured, unlike the gated groups in InitAnalysis.
        /// </summary>
        protected override void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
        {
            // The base runs first, so its limit parameters are registered before the ones added
            // here.
            base.InitAnalysisAlarmLimits(vma, dma, prefix);
            // The subpart view model is fetched once, and the lambdas registered below keep
            // pointing at that instance.
            InitEnergyInBandByOrdersLimits(dma.GetEnergyInBandByOrdersLimitsViewModel(), prefix);
        }

        /// <summary>
        /// Registers two switches followed by eight alert limits and eight danger limits, all named
        /// from the given prefix.
        /// </summary>
        private void InitEnergyInBandByOrdersLimits(EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
        {
            // LimitSuppressionEnabled and FunctionEnabled are separate flags, and each has its own
            // parameter.
            AddParam<bool>(prefix + ".EnergyInBandByOrdersLimitSuppressionEnabled",
                                        p => ebvm.LimitSuppressionEnabled,
                                        (p, v) => { ebvm.LimitSuppressionEnabled = v; });
            AddParam<bool>(prefix + ".EnergyInBandByOrdersMonitoringEnabled",
                                        p => ebvm.FunctionEnabled,
                                        (p, v) => { ebvm.FunctionEnabled = v; });

            // Band N here lines up with the N in ".BandByOrdersNRangeMax/Min" registered in
            // InitAnalysis.
            AddParam<float>(prefix + ".EnergyInBandByOrders1AlertLimit", p => ebvm.Band1AlertLimit, (p, v) => { ebvm.Band1AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders2AlertLimit", p => ebvm.Band2AlertLimit, (p, v) => { ebvm.Band2AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders3AlertLimit", p => ebvm.Band3AlertLimit, (p, v) => { ebvm.Band3AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders4AlertLimit", p => ebvm.Band4AlertLimit, (p, v) => { ebvm.Band4AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders5AlertLimit", p => ebvm.Band5AlertLimit, (p, v) => { ebvm.Band5AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders6AlertLimit", p => ebvm.Band6AlertLimit, (p, v) => { ebvm.Band6AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders7AlertLimit", p => ebvm.Band7AlertLimit, (p, v) => { ebvm.Band7AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders8AlertLimit", p => ebvm.Band8AlertLimit, (p, v) => { ebvm.Band8AlertLimit = v; });

            // Danger limits are registered separately from alert limits, and nothing here enforces
            // any ordering between a band's alert and danger values.
            AddParam<float>(prefix + ".EnergyInBandByOrders1DangerLimit", p => ebvm.Band1DangerLimit, (p, v) => { ebvm.Band1DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders2DangerLimit", p => ebvm.Band2DangerLimit, (p, v) => { ebvm.Band2DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders3DangerLimit", p => ebvm.Band3DangerLimit, (p, v) => { ebvm.Band3DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders4DangerLimit", p => ebvm.Band4DangerLimit, (p, v) => { ebvm.Band4DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders5DangerLimit", p => ebvm.Band5DangerLimit, (p, v) => { ebvm.Band5DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders6DangerLimit", p => ebvm.Band6DangerLimit, (p, v) => { ebvm.Band6DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders7DangerLimit", p => ebvm.Band7DangerLimit, (p, v) => { ebvm.Band7DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBandByOrders8DangerLimit", p => ebvm.Band8DangerLimit, (p, v) => { ebvm.Band8DangerLimit = v; });

        }

        /// <summary>
        /// Adds Dixon6 sensor settings on top of those the base registers for the primary sensor
        /// input.
        /// </summary>
        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            // Base registration has to run first, because this override only appends to what the
            // base registers.
            base.InitSensorInput(svm, prefix);

            // Throws InvalidCastException if the sensor view model is not a
            // Dixon6SensorInputViewModel.
            var d6svm = (Dixon6SensorInputViewModel)svm;

            // ".Sensitivity" reads and writes OverwriteSensitivity, not a property named
            // Sensitivity.
            AddParam<double>(prefix + ".Sensitivity", p => d6svm.OverwriteSensitivity, (p, v) => { d6svm.OverwriteSensitivity = v; });
            AddParam<bool>(prefix + ".ChannelOkLatching", p => d6svm.ChannelOkLatchingEnabled, (p, v) => { d6svm.ChannelOkLatchingEnabled = v; });
        }

        /// <summary>
        /// Same Dixon6 additions as InitSensorInput, plus a custom-settings switch for the
        /// secondary input.
        /// </summary>
        protected override void InitSecondarySensorInput(SensorInputViewModel svm, string prefix)
        {
            base.InitSecondarySensorInput(svm, prefix);
            var d6svm = (Dixon6SensorInputViewModel)svm;
            // Uses the base SensorInputViewModel property, so this parameter does not depend on
            // the cast on the line above.
            AddParam<bool>(prefix + ".UseCustomSetting", p => svm.EnableCustomSettings, (p, v) => { svm.EnableCustomSettings = v; });
            AddParam<double>(prefix + ".Sensitivity", p => d6svm.OverwriteSensitivity, (p, v) => { d6svm.OverwriteSensitivity = v; });
            AddParam<bool>(prefix + ".ChannelOkLatching", p => d6svm.ChannelOkLatchingEnabled, (p, v) => { d6svm.ChannelOkLatchingEnabled = v; });
        }

        /// <summary>
        /// After the base digital inputs, adds two selections for resetting latched channel-OK
        /// states; showOperationMode is only passed on to the base.
        /// </summary>
        protected override void InitDigitalInput(AbstractDigitalInViewModel dvm, bool showOperationMode)
        {
            base.InitDigitalInput(dvm, showOperationMode);

            // Throws InvalidCastException if the input view model is not a
            // Dixon6DigitalInViewModel.
            var d6Dvm = (Dixon6DigitalInViewModel)dvm;

            // Fixed names that take no prefix; the getter and setter go through the
            // monitor-function state helpers, and MonitorFunctionList supplies the choices.
            AddSelectionParam("Digital Inputs.Reset latch Channel OK 1",
                                        p => GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct),
                                        (p, v) => { SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct, v); },
                                        p => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch Channel OK 2",
                                        p => GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct),
                                        (p, v) => { SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct, v); },
                                        p => MonitorFunctionList());
        }
    }
}
