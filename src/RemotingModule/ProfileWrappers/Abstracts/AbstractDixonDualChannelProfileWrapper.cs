/*
 * Exposes the two channels of a dual monitor profile as named remote parameters, sets channel
 * defaults and runs profile validation. InitParameter runs one section per area, such as inputs,
 * analysis, measurement, limits and outputs. Each section type-tests Input1 and Input2 and passes
 * the matching part to a shared helper with a "… 1" or "… 2" prefix. The read and write delegates
 * capture the live view models, so a remote read or write goes straight to the profile objects.
 * Analysis parameters and analysis alarm limits are gated by the channel's ValidAnalysis pattern,
 * which GetValidAnalysisList parses.
 */
using DixonProfileModule;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace RemotingModule.ProfileWrappers.Abstracts
{
    /// <summary>
    /// This shows both channel part names in the debugger without expanding the profile.
    /// </summary>
    [DebuggerDisplay("DualChannel<{wrappedProfile.Input1.ProfilePartName},{wrappedProfile.Input2.ProfilePartName}>")]
    public abstract class AbstractDixonDualChannelProfileWrapper<P> : AbstractDixonUMProfileWrapper<P>
        where P : DixonMonitorDualProfile
    {
        /// <summary>
        /// The body is empty. All channel-specific work happens in the overridden InitParameter,
        /// SetDefaults and CheckProfile, which work on the profile given here.
        /// </summary>
        public AbstractDixonDualChannelProfileWrapper(P profile) : base(profile)
        {
        }
 
        #region AnalogInput
        /// <summary>
        /// A channel that matches none of the four part types tested below gets no sensor input
        /// parameters, so a no-function channel adds nothing here. Because the method is virtual, a
        /// derived wrapper can replace the whole input section.
        /// </summary>
        protected virtual void InitAnalogInputParameters()
        {
            // The input checks are independent ifs rather than else-ifs. An input matching more
            // than one part type would be registered more than once under the same name.
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
            {
                // The label "Input 1" is the same text that CheckProfileChannel builds as "Input "
                // + idx for channel 1. Remote parameter names and validation sections for one
                // input therefore line up.
                InitSensorInput(((AbstractVibrationSingleChannelPart)wrappedProfile.Input1).SensorInput, "Input 1");
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
            {
                InitSensorInput(((AbstractVibrationSingleChannelPart)wrappedProfile.Input2).SensorInput, "Input 2");
            }
            // DistStat channels use the same InitSensorInput helper and the same "Input 1" label
            // as vibration channels. For remote clients, the input parameters keep their names
            // whatever measurement the channel runs.
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitSensorInput(((DistStatSingleChannelPart)wrappedProfile.Input1).SensorInput, "Input 1");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitSensorInput(((DistStatSingleChannelPart)wrappedProfile.Input2).SensorInput, "Input 2");
            }
            // Eccentricity parts are tested by their full type name. The cast repeats that name
            // because the type is not brought in by a using directive.
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitSensorInput(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input1).SensorInput, "Input 1");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitSensorInput(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input2).SensorInput, "Input 2");
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitSensorInput(((CylinderPressureSingleChannelPart)wrappedProfile.Input1).SensorInput, "Input 1");
                // Cylinder pressure inputs reuse the generic sensor input parameters and then drop
                // the AC/DC ones. Those are removed only after InitSensorInput has added them, so
                // this call must stay after it.
                RemoveAcDcSensorInputParams("Input 1");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitSensorInput(((CylinderPressureSingleChannelPart)wrappedProfile.Input2).SensorInput, "Input 2");
                // The name passed here must equal the prefix given to InitSensorInput on the line
                // above. Otherwise the AC/DC removal would target another channel's parameter
                // names and leave channel 2's in place.
                RemoveAcDcSensorInputParams("Input 2");
            }
        }
        #endregion

        #region AnalogOutput
        /// <summary>
        /// This method is private and not virtual, unlike most sections, so a derived wrapper
        /// cannot swap the output section on its own. The labels "Current output 1" and "Current
        /// output 2" match the "Current output " + idx section names in CheckProfileChannel.
        /// </summary>
        private void InitAnalogOutputParameters()
        {
            {
                // Channels with no function get no current output parameter at all. The outer bare
                // block has no effect on scope.
                if (!(wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart))
                {
                    // Both channels pass false as the last argument, so the two current outputs
                    // are registered the same way. Only the label and the AnalogOutput object
                    // differ.
                    InitCurrentOutput(wrappedProfile.Input1.AnalogOutput, "Current output 1", false);
                }
                if (!(wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart))
                {
                    InitCurrentOutput(wrappedProfile.Input2.AnalogOutput, "Current output 2", false);
                }
            }
        }
        #endregion

        #region Analysis
        /// <summary>
        /// The HasAnalysisType checks run once, when the parameters are registered. If
        /// ValidAnalysis changes later, parameters are neither added nor removed here. Only the
        /// option list of SelectedAnalysis, which calls GetValidAnalysisList each time it is asked
        /// for, follows the new pattern.
        /// </summary>
        protected virtual void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
        {
            // This is a round trip through enum names. The read gives
            // avm.SelectedAnalysis.ToString(), for example "BandAnalysis", and a write of
            // "BandAnalysis" goes through GetAnalysis back to AnalysisEnum.BandAnalysis. The
            // offered options are the names that GetValidAnalysisList derives from
            // avm.ValidAnalysis.
            AddSelectionParam(Prefix + ".SelectedAnalysis",
                p => avm.SelectedAnalysis.ToString(),
                (p, v) => { avm.SelectedAnalysis = GetAnalysis(avm, v); },
                p => GetValidAnalysisList(avm));

            // Order selections Na to Ne are offered only when VPHU is among the valid analyses.
            // Their read delegates dereference Value, so they also assume the orders are non-null.
            if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
            {
                // Na to Ne share one option list from OrderList, and each write goes through
                // GetOrder. The five selections can therefore only take values already in
                // avm.Orders, and any of them may hold the same order as another.
                AddSelectionParam(Prefix + ".Na",
                    p => avm.Na.Value.ToString(),
                    (p, v) => { avm.Na = GetOrder(avm, v); },
                    p => OrderList(avm));
                AddSelectionParam(Prefix + ".Nb",
                    p => avm.Nb.Value.ToString(),
                    (p, v) => { avm.Nb = GetOrder(avm, v); },
                    p => OrderList(avm));
                AddSelectionParam(Prefix + ".Nc",
                    p => avm.Nc.Value.ToString(),
                    (p, v) => { avm.Nc = GetOrder(avm, v); },
                    p => OrderList(avm));
                AddSelectionParam(Prefix + ".Nd",
                    p => avm.Nd.Value.ToString(),
                    (p, v) => { avm.Nd = GetOrder(avm, v); },
                    p => OrderList(avm));
                AddSelectionParam(Prefix + ".Ne",
                    p => avm.Ne.Value.ToString(),
                    (p, v) => { avm.Ne = GetOrder(avm, v); },
                    p => OrderList(avm));
            }

            // The three PeakVue settings are plain typed parameters with no option list. Each
            // value is passed straight to the view model property without checks here.
            if (HasAnalysisType(avm, AnalysisEnum.PeakVueAnalysis.ToString()))
            {
                AddParam(Prefix + ".SelectedPeakVueFilter",
                    p => avm.SelectedPeakVueFilter,
                    (p, v) => avm.SelectedPeakVueFilter = v);
                AddParam(Prefix + ".UsePeakVueWaveform",
                    p => avm.UsePeakVueWaveform,
                    (p, v) => avm.UsePeakVueWaveform = v);
                AddParam(Prefix + ".PeakVueMeasuringRange",
                    p => avm.PeakVueMeasuringRange,
                    (p, v) => avm.PeakVueMeasuringRange = v);
            }

            // Band ranges serve both BandFilter and EnergyInBand, so they are registered once when
            // either one is valid.
            if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                // Each of the eight bands is exposed as a Max and a Min pair. Nothing here checks
                // that Min stays below Max; written values go to the view model unchanged.
                AddParam(Prefix + ".Band1RangeMax",
                    p => avm.Band1RangeMax,
                    (p, v) => avm.Band1RangeMax = v);
                AddParam(Prefix + ".Band1RangeMin",
                    p => avm.Band1RangeMin,
                    (p, v) => avm.Band1RangeMin = v);
                AddParam(Prefix + ".Band2RangeMax",
                    p => avm.Band2RangeMax,
                    (p, v) => avm.Band2RangeMax = v);
                AddParam(Prefix + ".Band2RangeMin",
                    p => avm.Band2RangeMin,
                    (p, v) => avm.Band2RangeMin = v);
                AddParam(Prefix + ".Band3RangeMax",
                    p => avm.Band3RangeMax,
                    (p, v) => avm.Band3RangeMax = v);
                AddParam(Prefix + ".Band3RangeMin",
                    p => avm.Band3RangeMin,
                    (p, v) => avm.Band3RangeMin = v);
                AddParam(Prefix + ".Band4RangeMax",
                    p => avm.Band4RangeMax,
                    (p, v) => avm.Band4RangeMax = v);
                AddParam(Prefix + ".Band4RangeMin",
                    p => avm.Band4RangeMin,
                    (p, v) => avm.Band4RangeMin = v);
                AddParam(Prefix + ".Band5RangeMax",
                    p => avm.Band5RangeMax,
                    (p, v) => avm.Band5RangeMax = v);
                AddParam(Prefix + ".Band5RangeMin",
                    p => avm.Band5RangeMin,
                    (p, v) => avm.Band5RangeMin = v);
                AddParam(Prefix + ".Band6RangeMax",
                    p => avm.Band6RangeMax,
                    (p, v) => avm.Band6RangeMax = v);
                AddParam(Prefix + ".Band6RangeMin",
                    p => avm.Band6RangeMin,
                    (p, v) => avm.Band6RangeMin = v);
                AddParam(Prefix + ".Band7RangeMax",
                    p => avm.Band7RangeMax,
                    (p, v) => avm.Band7RangeMax = v);
                AddParam(Prefix + ".Band7RangeMin",
                    p => avm.Band7RangeMin,
                    (p, v) => avm.Band7RangeMin = v);
                AddParam(Prefix + ".Band8RangeMax",
                    p => avm.Band8RangeMax,
                    (p, v) => avm.Band8RangeMax = v);
                AddParam(Prefix + ".Band8RangeMin",
                    p => avm.Band8RangeMin,
                    (p, v) => avm.Band8RangeMin = v);
            }

            // The three not-first-order settings appear together or not at all, depending on
            // whether ValidAnalysis lists NotFirstOrderAnalysis.
            if (HasAnalysisType(avm, AnalysisEnum.NotFirstOrderAnalysis.ToString()))
            {
                // The option list comes from NotFirstOrderList, which returns every member of
                // NotFirstOrderEvalEnum. It is not filtered by the channel, unlike the
                // SelectedAnalysis options.
                AddSelectionParam(Prefix + ".NotFirstOrderEvaluation",
                    p => avm.NotFirstOrderEvaluation.ToString(),
                    (p, v) => { avm.NotFirstOrderEvaluation = GetNotFirstOrderEvaluation(avm, v); },
                    p => NotFirstOrderList(avm));
                AddParam(Prefix + ".NotFirstOrderMeasuringRange",
                    p => avm.NotFirstOrderMeasuringRange,
                    (p, v) => avm.NotFirstOrderMeasuringRange = v);
                // The parameter is named NotFirstOrderAccelerationMode but reads and writes the
                // view model's general AccelerationMode.
                AddSelectionParam(Prefix + ".NotFirstOrderAccelerationMode",
                    p => avm.AccelerationMode.ToString(),
                    (p, v) => { avm.AccelerationMode = GetNotFirstOrderAccelerationMode(avm, v); },
                    p => NotFirstOrderAccelerationModes(avm));
            }
        }

        /// <summary>
        /// Only vibration channels are handled in this method. DistStat, eccentricity and cylinder
        /// pressure channels get no "Analysis N" parameters from here, although their alarm limits
        /// and outputs are still set up elsewhere.
        /// </summary>
        private void InitAnalysisParameters()
        {
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
            {
                // HasValidAnalysis reads am1.ValidAnalysis through GetValidAnalysisList. A channel
                // whose Analysis view model is null would therefore throw here rather than being
                // skipped.
                var am1 = ((AbstractVibrationSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel.Analysis;
                if (HasValidAnalysis(am1))
                {
                    // The prefix "Analysis 1" becomes the start of every name InitAnalysis builds.
                    // For example, the first order selection is "Analysis 1.Na".
                    InitAnalysis(am1, "Analysis 1");
                }
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
            {
                var am2 = ((AbstractVibrationSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel.Analysis;
                if (HasValidAnalysis(am2))
                {
                    InitAnalysis(am2, "Analysis 2");
                }
            }
        }

        protected AnalysisEnum GetAnalysis(AbstractAnalysisViewModel analysis, string name)
        {
            // Enum.Parse is case-sensitive here and throws on a name that is not an AnalysisEnum
            // member. The analysis view model argument is not used.
            return (AnalysisEnum)System.Enum.Parse(typeof(AnalysisEnum), name);
        }

        /// <summary>
        /// The list is not cached. HasAnalysisType, HasValidAnalysis and the SelectedAnalysis
        /// option delegate each parse ValidAnalysis again, so a changed pattern shows up the next
        /// time any of them is called.
        /// </summary>
        protected string[] GetValidAnalysisList(AbstractAnalysisViewModel analysis)
        {
            var list = new List<string>();
            // ValidAnalysis is a regex-style alternation of numeric enum values such as
            // "^(0|3|5)$": the anchors and parentheses are trimmed, the rest is split on '|', and
            // each number is mapped to its AnalysisEnum name. "^(0|3|5)$" yields three names. A
            // non-numeric item makes Convert.ToInt16 throw, and a number with no enum member gives
            // a null entry.
            var trimmedStr = analysis.ValidAnalysis.TrimStart('^', '(').TrimEnd(')', '$');
            // TrimStart and TrimEnd remove every leading '^' or '(' and every trailing ')' or '$',
            // in any order. For example, "^((1|2))$" trims to "1|2", and the split gives "1" and
            // "2".
            var splitted = trimmedStr.Split('|');
            foreach (var item in splitted)
            {
                // Empty items are skipped, so a pattern such as "^()$" or a trailing '|' gives an
                // empty list rather than a parse failure.
                if(!string.IsNullOrWhiteSpace(item))
                    list.Add(System.Enum.GetName(typeof(AnalysisEnum), System.Convert.ToInt16(item)));
            }
            return list.ToArray();
        }

        protected bool HasAnalysisType(AbstractAnalysisViewModel analysis, string type)
        {
            // Names are compared as exact, case-sensitive strings. Callers pass
            // AnalysisEnum.X.ToString(), which for a defined member gives the same text as
            // Enum.GetName. With a pattern "^(3)$", the check is true only for the member whose
            // value is 3.
            var list = GetValidAnalysisList(analysis);
            return list.Contains(type);
        }

        protected bool HasValidAnalysis(AbstractAnalysisViewModel analysis)
        {
            var list = GetValidAnalysisList(analysis);
            // A channel counts as having no analysis only when NoAnalysis is its single valid
            // option. An empty list also returns true, so a channel with no options at all still
            // gets its analysis parameters registered.
            if(list.Length == 1)
            {
                // For example, a list of ["Inactive"] gives false and ["Inactive", "BandAnalysis"]
                // gives true. Any single entry other than Inactive also gives true.
                return !list[0].Equals(AnalysisEnum.Inactive.ToString());
            }
            return true;

        }

        /// <summary>
        /// Convert.ToSingle uses the current culture, as does item.Value.ToString() in OrderList.
        /// An option string offered by OrderList therefore parses back on the same machine, while
        /// text written with another decimal separator may not. Because GetOrder is virtual, a
        /// derived wrapper can change the lookup, but OrderList stays as shown.
        /// </summary>
        protected virtual Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            // The order shown as "1/2" is stored with the value -1. The string is mapped back to
            // that value here; any other string must parse as a float that matches an existing
            // order exactly, otherwise First throws.
            if (name.Equals("1/2"))
                return analysis.Orders.First(x => x.Value.Equals(-1f));
            else
                return analysis.Orders.First(x => x.Value.Equals(System.Convert.ToSingle(name)));
        }

        protected string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            var list = new List<string>();
            foreach (var item in analysis.Orders)
            {
                // This is the reverse of the mapping in GetOrder: an order value of -1 is listed
                // as "1/2", so the options offered and the values accepted stay symmetric. The
                // cast to int also turns any value from -1.0 up to, but not including, -2 into
                // "1/2", while GetOrder only accepts exactly -1.
                if ((int)item.Value == -1)
                    list.Add("1/2");
                else
                    list.Add(item.Value.ToString());
            }
            // The options keep the order of analysis.Orders. Duplicate order values produce
            // duplicate option strings, and GetOrder resolves them to the first match.
            return list.ToArray();
        }

        /// <summary>
        /// Unlike GetAnalysis, which uses Enum.Parse and would also accept a numeric string such as
        /// "2", this lookup only accepts a member name that matches exactly. Any other text throws
        /// a plain Exception that names the rejected value.
        /// </summary>
        protected NotFirstOrderEvalEnum GetNotFirstOrderEvaluation(AbstractAnalysisViewModel analysis, string name)
        {
            foreach (NotFirstOrderEvalEnum el in System.Enum.GetValues(typeof(NotFirstOrderEvalEnum)))
            {
                if (el.ToString() == name)
                    return el;
            }
            throw new System.Exception("Invalid value for NotFirstOrderEvalEnum: " + name);
        }

        protected string[] NotFirstOrderList(AbstractAnalysisViewModel analysis)
        {
            var list = new List<string>();
            // Enum.GetValues returns members ordered by their underlying value, so the offered
            // options follow that order rather than the order of declaration.
            foreach (NotFirstOrderEvalEnum el in System.Enum.GetValues(typeof(NotFirstOrderEvalEnum)))
            {
                list.Add(el.ToString());
            }
            return list.ToArray();
        }

        protected AccelerationMode GetNotFirstOrderAccelerationMode(AbstractAnalysisViewModel analysis, string name)
        {
            // This works the same way as GetNotFirstOrderEvaluation: a case-sensitive name match
            // over every AccelerationMode member, or an Exception that carries the rejected text.
            foreach (AccelerationMode el in System.Enum.GetValues(typeof(AccelerationMode)))
            {
                if (el.ToString() == name)
                    return el;
            }
            throw new System.Exception("Invalid value for AccelerationMode: " + name);
        }

        protected string[] NotFirstOrderAccelerationModes(AbstractAnalysisViewModel analysis)
        {
            var list = new List<string>();
            foreach (AccelerationMode el in System.Enum.GetValues(typeof(AccelerationMode)))
            {
                list.Add(el.ToString());
            }
            return list.ToArray();
        }

        protected DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OrderSet GetPeakPhase_SelectedOrder(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel do_viewModel, string name)
        {
            // First throws when no available order has this OrderNameId. When several share the
            // same id, the first one in AvailableOrders wins.
            return do_viewModel.AvailableOrders.First(x => x.OrderNameId == name);
        }

        protected string[] GetPeakPhase_SelectedOrderList(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel do_viewModel)
        {
            // The options are the OrderNameId strings in AvailableOrders order. A value read from
            // SelectedOrder1 or SelectedOrder2 is one of these ids, so it can be written back
            // unchanged.
            return do_viewModel.AvailableOrders.Select(x => x.OrderNameId).ToArray();
        }



        #endregion
        #region BasicParameters
        protected virtual void InitBasicParameters()
        {
            // The basic settings are reached through a cast to DixonMonitorDualProfile and passed
            // on with true. The section is virtual, so a derived wrapper can register them
            // differently.
            InitBasic(((DixonMonitorDualProfile)wrappedProfile).BasicSetting, true);
        }
        #endregion

        #region DigitalInput
        /// <summary>
        /// For example, Input1 no-function and Input2 DistStat gives false. If either channel is of
        /// any type that is neither no-function nor DistStat, for example vibration, eccentricity
        /// or cylinder pressure, the flag is true.
        /// </summary>
        protected virtual void InitDigitalInputParameters()
        {
            // This is true when at least one channel is neither no-function nor DistStat. The flag
            // controls what InitDigitalInput registers.
            var hasVibrationSensors =
                (!(wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart) && !(wrappedProfile.Input1 is DistStatSingleChannelPart))
                ||
                (!(wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart) && !(wrappedProfile.Input2 is DistStatSingleChannelPart));
            InitDigitalInput(wrappedProfile.DigitalIn, hasVibrationSensors);

            // The single shared bypass registered by InitDigitalInput is replaced with one bypass
            // per channel. It must be removed after InitDigitalInput has run, or it would come
            // back.
            RemoveParam("Digital Inputs.Bypass");

            // The channel-1 bypass maps to ExternBlockingFctCh1. Its options also include Modbus.
            AddSelectionParam("Digital Inputs.Bypass 01",
                p => GetMonitorFunctionState(wrappedProfile.DigitalIn.ExternBlockingFctCh1),
                (p, v) =>
                    {
                        // The delegate reads wrappedProfile.DigitalIn each time it runs, not once
                        // at registration. Reads and writes therefore reach whatever DigitalIn
                        // object the profile holds at that moment.
                        SetMonitorFunctionState(wrappedProfile.DigitalIn.ExternBlockingFctCh1, v);
                    }, p => MonitorFunctionListInclusivModbus());

            // Channel 2 uses the same option list as channel 1 but maps to ExternBlockingFctCh2.
            // The two bypass settings can be changed independently.
            AddSelectionParam("Digital Inputs.Bypass 02",
             p => GetMonitorFunctionState(wrappedProfile.DigitalIn.ExternBlockingFctCh2),
             (p, v) =>
             {
                 SetMonitorFunctionState(wrappedProfile.DigitalIn.ExternBlockingFctCh2, v);
             }, p => MonitorFunctionListInclusivModbus());
        }

        #endregion
        #region DigitalOutput
        /// <summary>
        /// The cast on the result matches the predicate, which only accepts entries whose Subpart
        /// is a GapVoltageDigitalOutputSubpartViewModel. The channel enum is compared as a byte
        /// against ChannelNumber.
        /// </summary>
        public DixonProfileModule.ProfileDixon.DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel GetGapDoSource(List<DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputImpactingSubpart> srcs, CommonDeviceInterface.Profile.ChannelEnum MeasureChannel)
        {
            // This returns null when no gap voltage subpart is mapped to the channel. It matches
            // on the channel number as a byte.
            return (DixonProfileModule.ProfileDixon.DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel)srcs.FirstOrDefault(x => x.ChannelNumber == (byte)MeasureChannel && x.Subpart is DixonProfileModule.ProfileDixon.DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel).Subpart;
        }

        /// <summary>
        /// The order is analysis outputs, then gap outputs, then measurement outputs, all on the
        /// shared DigitalOutputMapping and keyed by the channel's MeasureChannel. No
        /// GapVoltageActive test is made here; the measurement view model is passed to
        /// InitGapDigitalOutputs instead.
        /// </summary>
        protected virtual void InitVibDigitalOutputs(AbstractVibrationSingleChannelPart input)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            var am = input.MeasurementViewModel.Analysis;
            // Analysis-based digital outputs are registered only when the channel has a real
            // analysis, which matches the gating in InitAnalysisParameters.
            if (HasValidAnalysis(am))
            {
                // This uses the same HasValidAnalysis test as InitAnalysisParameters, so a channel
                // without analysis parameters also gets no analysis-based outputs.
                InitAnalysisDigitalOutputs(wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
            }
            InitGapDigitalOutputs(input.MeasurementViewModel, wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
        }

        private void InitDistDigitalOutputs(DistStatSingleChannelPart input)
        {
            // DistStat channels get gap and measurement outputs but no analysis outputs, since
            // they have no analysis view model here.
            InitGapDigitalOutputs(input.MeasurementViewModel, wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
        }

        private void InitEccDigitalOutputs(DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart input)
        {
            // Eccentricity channels are handled the same way as DistStat channels: gap outputs
            // first, then measurement outputs.
            InitGapDigitalOutputs(input.MeasurementViewModel, wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
        }

        /// <summary>
        /// Cylinder pressure has no gap voltage, so only the measurement outputs are registered.
        /// </summary>
        private void InitCylinderPressureDigitalOutputs(DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart input)
        {
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, input.MeasurementViewModel.MeasureChannel);
        }

        /// <summary>
        /// Each channel is tested against all four part types in turn. The per-channel outputs are
        /// registered before the shared mapping at the end.
        /// </summary>
        protected virtual void InitDigitalOutputsParameters()
        {
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
            {
                InitVibDigitalOutputs((AbstractVibrationSingleChannelPart)wrappedProfile.Input1);
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
            {
                InitVibDigitalOutputs((AbstractVibrationSingleChannelPart)wrappedProfile.Input2);
            }
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitDistDigitalOutputs((DistStatSingleChannelPart)wrappedProfile.Input1);
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitDistDigitalOutputs((DistStatSingleChannelPart)wrappedProfile.Input2);
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitEccDigitalOutputs((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input1);
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitEccDigitalOutputs((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input2);
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitCylinderPressureDigitalOutputs((DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)wrappedProfile.Input1);
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitCylinderPressureDigitalOutputs((DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)wrappedProfile.Input2);
            }
            // The mapping is registered unless both channels are no-function; a single active
            // channel is enough.
            if (!(wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart) || !(wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart))
            {
                // The mapping is registered once for the whole profile, not once per channel,
                // because both channels feed the same DigitalOutputMapping.
                InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
            }
        }
        #endregion

        #region AlarmLimits

        /// <summary>
        /// Everything for one channel goes under one prefix such as "Alarm limit 01". The groups
        /// stay apart by their own name stems, for example Band, PeakVue or Gap.
        /// </summary>
        private void InitVibAlarmLimits(AbstractVibrationSingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            var am = input.MeasurementViewModel.Analysis;
            // The last argument is true for the vibration, DistStat and eccentricity channels and
            // false only for cylinder pressure.
            InitMultiThresholdVM(digitalOutputViewModel.getMultiThresholdViewModel(), prefix, true);
            InitAnalysisAlarmLimits(am, digitalOutputViewModel, prefix);
            InitGapVoltageAlarmLimits(input, prefix);

        }

        /// <summary>
        /// DistStat channels get thresholds and gap limits but no analysis limit groups.
        /// </summary>
        private void InitDistAlarmLimits(DistStatSingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            InitMultiThresholdVM(digitalOutputViewModel.getMultiThresholdViewModel(), prefix, true);
            InitGapVoltageAlarmLimits(input, prefix);
        }

        private void InitEccAlarmLimits(DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            InitMultiThresholdVM(digitalOutputViewModel.getMultiThresholdViewModel(), prefix, true);
            InitGapVoltageAlarmLimits(input, prefix);
        }

        private void InitCylinderPressureAlarmLimits(DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            // Cylinder pressure gets thresholds only, with false as the last argument, which sets
            // it apart from the other three channel kinds.
            InitMultiThresholdVM(digitalOutputViewModel.getMultiThresholdViewModel(), prefix, false);
        }

        /// <summary>
        /// The four names carry a "PeakVue" stem, so they do not clash with the not-first-order
        /// AlertLimit and DangerLimit under the same channel prefix.
        /// </summary>
        private void InitPeakVueLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel pl, string prefix)
        {
            AddParam(prefix + ".PeakVueLimitSuppressionEnabled",
                p => pl.LimitSuppressionEnabled,
                (p, v) => { pl.LimitSuppressionEnabled = v; });
            AddParam(prefix + ".PeakVueMonitoringEnabled",
                p => pl.FunctionEnabled,
                (p, v) => { pl.FunctionEnabled = v; });
            AddParam(prefix + ".PeakVueAlertLimit",
                p => pl.AlertLimit,
                (p, v) => pl.AlertLimit = v);
            AddParam(prefix + ".PeakVueDangerLimit",
                p => pl.DangerLimit,
                (p, v) => pl.DangerLimit = v);
        }

        /// <summary>
        /// This registers 18 parameters: two flags, then eight alert limits, then eight danger
        /// limits. Nothing here checks that alert limits stay below danger limits.
        /// </summary>
        private void InitBandLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel bl, string prefix)
        {
            AddParam(prefix + ".BandLimitSuppressionEnabled",
                p => bl.LimitSuppressionEnabled,
                (p, v) => { bl.LimitSuppressionEnabled = v; });
            AddParam(prefix + ".BandMonitoringEnabled",
                p => bl.FunctionEnabled,
                (p, v) => { bl.FunctionEnabled = v; });
            AddParam(prefix + ".Band1AlertLimit",
                p => bl.Band1AlertLimit,
                (p, v) => bl.Band1AlertLimit = v);
            AddParam(prefix + ".Band2AlertLimit",
                p => bl.Band2AlertLimit,
                (p, v) => bl.Band2AlertLimit = v);
            AddParam(prefix + ".Band3AlertLimit",
                p => bl.Band3AlertLimit,
                (p, v) => bl.Band3AlertLimit = v);
            AddParam(prefix + ".Band4AlertLimit",
                p => bl.Band4AlertLimit,
                (p, v) => bl.Band4AlertLimit = v);
            AddParam(prefix + ".Band5AlertLimit",
                p => bl.Band5AlertLimit,
                (p, v) => bl.Band5AlertLimit = v);
            AddParam(prefix + ".Band6AlertLimit",
                p => bl.Band6AlertLimit,
                (p, v) => bl.Band6AlertLimit = v);
            AddParam(prefix + ".Band7AlertLimit",
                p => bl.Band7AlertLimit,
                (p, v) => bl.Band7AlertLimit = v);
            AddParam(prefix + ".Band8AlertLimit",
                p => bl.Band8AlertLimit,
                (p, v) => bl.Band8AlertLimit = v);
            AddParam(prefix + ".Band1DangerLimit",
                p => bl.Band1DangerLimit,
                (p, v) => bl.Band1DangerLimit = v);
            AddParam(prefix + ".Band2DangerLimit",
                p => bl.Band2DangerLimit,
                (p, v) => bl.Band2DangerLimit = v);
            AddParam(prefix + ".Band3DangerLimit",
                p => bl.Band3DangerLimit,
                (p, v) => bl.Band3DangerLimit = v);
            AddParam(prefix + ".Band4DangerLimit",
                p => bl.Band4DangerLimit,
                (p, v) => bl.Band4DangerLimit = v);
            AddParam(prefix + ".Band5DangerLimit",
                p => bl.Band5DangerLimit,
                (p, v) => bl.Band5DangerLimit = v);
            AddParam(prefix + ".Band6DangerLimit",
                p => bl.Band6DangerLimit,
                (p, v) => bl.Band6DangerLimit = v);
            AddParam(prefix + ".Band7DangerLimit",
                p => bl.Band7DangerLimit,
                (p, v) => bl.Band7DangerLimit = v);
            AddParam(prefix + ".Band8DangerLimit",
                p => bl.Band8DangerLimit,
                (p, v) => bl.Band8DangerLimit = v);
        }

        /// <summary>
        /// The shape is the same as InitBandLimits, but the names use "EnergyInBand". Both groups
        /// can therefore exist under one prefix when ValidAnalysis lists both analyses.
        /// </summary>
        private void InitEnergyInBandLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
        {
            AddParam(prefix + ".EnergyInBandLimitSuppressionEnabled",
                p => ebvm.LimitSuppressionEnabled,
                (p, v) => { ebvm.LimitSuppressionEnabled = v; });
            AddParam(prefix + ".EnergyInBandMonitoringEnabled",
                p => ebvm.FunctionEnabled,
                (p, v) => { ebvm.FunctionEnabled = v; });
            AddParam(prefix + ".EnergyInBand1AlertLimit",
                p => ebvm.Band1AlertLimit,
                (p, v) => ebvm.Band1AlertLimit = v);
            AddParam(prefix + ".EnergyInBand2AlertLimit",
                p => ebvm.Band2AlertLimit,
                (p, v) => ebvm.Band2AlertLimit = v);
            AddParam(prefix + ".EnergyInBand3AlertLimit",
                p => ebvm.Band3AlertLimit,
                (p, v) => ebvm.Band3AlertLimit = v);
            AddParam(prefix + ".EnergyInBand4AlertLimit",
                p => ebvm.Band4AlertLimit,
                (p, v) => ebvm.Band4AlertLimit = v);
            AddParam(prefix + ".EnergyInBand5AlertLimit",
                p => ebvm.Band5AlertLimit,
                (p, v) => ebvm.Band5AlertLimit = v);
            AddParam(prefix + ".EnergyInBand6AlertLimit",
                p => ebvm.Band6AlertLimit,
                (p, v) => ebvm.Band6AlertLimit = v);
            AddParam(prefix + ".EnergyInBand7AlertLimit",
                p => ebvm.Band7AlertLimit,
                (p, v) => ebvm.Band7AlertLimit = v);
            AddParam(prefix + ".EnergyInBand8AlertLimit",
                p => ebvm.Band8AlertLimit,
                (p, v) => ebvm.Band8AlertLimit = v);
            AddParam(prefix + ".EnergyInBand1DangerLimit",
                p => ebvm.Band1DangerLimit,
                (p, v) => ebvm.Band1DangerLimit = v);
            AddParam(prefix + ".EnergyInBand2DangerLimit",
                p => ebvm.Band2DangerLimit,
                (p, v) => ebvm.Band2DangerLimit = v);
            AddParam(prefix + ".EnergyInBand3DangerLimit",
                p => ebvm.Band3DangerLimit,
                (p, v) => ebvm.Band3DangerLimit = v);
            AddParam(prefix + ".EnergyInBand4DangerLimit",
                p => ebvm.Band4DangerLimit,
                (p, v) => ebvm.Band4DangerLimit = v);
            AddParam(prefix + ".EnergyInBand5DangerLimit",
                p => ebvm.Band5DangerLimit,
                (p, v) => ebvm.Band5DangerLimit = v);
            AddParam(prefix + ".EnergyInBand6DangerLimit",
                p => ebvm.Band6DangerLimit,
                (p, v) => ebvm.Band6DangerLimit = v);
            AddParam(prefix + ".EnergyInBand7DangerLimit",
                p => ebvm.Band7DangerLimit,
                (p, v) => ebvm.Band7DangerLimit = v);
            AddParam(prefix + ".EnergyInBand8DangerLimit",
                p => ebvm.Band8DangerLimit,
                (p, v) => ebvm.Band8DangerLimit = v);
        }

        /// <summary>
        /// This registers 18 parameters: two order selections, two flags, three values for each
        /// peak and four for each phase, the phases adding a baseline. Reading a selection
        /// dereferences SelectedOrder1 or SelectedOrder2, so it throws if that order is null.
        /// </summary>
        private void InitPeakPhaseLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel ppvm, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedOrder1",
                p => ppvm.SelectedOrder1.OrderNameId,
                (p, v) => { ppvm.SelectedOrder1 = GetPeakPhase_SelectedOrder(ppvm, v); },
                p => GetPeakPhase_SelectedOrderList(ppvm));
            AddSelectionParam(prefix + ".SelectedOrder2",
                p => ppvm.SelectedOrder2.OrderNameId,
                (p, v) => { ppvm.SelectedOrder2 = GetPeakPhase_SelectedOrder(ppvm, v); },
                p => GetPeakPhase_SelectedOrderList(ppvm));
            AddParam(prefix + ".PeakPhaseLimitSuppressionEnabled",
                p => ppvm.LimitSuppressionEnabled,
                (p, v) => { ppvm.LimitSuppressionEnabled = v; });
            AddParam(prefix + ".PeakPhaseMonitoringEnabled",
                p => ppvm.FunctionEnabled,
                (p, v) => { ppvm.FunctionEnabled = v; });
            AddParam(prefix + ".Peak1AlertThreshold",
                p => ppvm.Peak1AlertThreshold,
                (p, v) => ppvm.Peak1AlertThreshold = v);
            AddParam(prefix + ".Peak1DangerThreshold",
                p => ppvm.Peak1DangerThreshold,
                (p, v) => ppvm.Peak1DangerThreshold = v);
            AddParam(prefix + ".Peak1Hysteresis",
                p => ppvm.Peak1Hysteresis,
                (p, v) => ppvm.Peak1Hysteresis = v);
            AddParam(prefix + ".Peak2AlertThreshold",
                p => ppvm.Peak2AlertThreshold,
                (p, v) => ppvm.Peak2AlertThreshold = v);
            AddParam(prefix + ".Peak2DangerThreshold",
                p => ppvm.Peak2DangerThreshold,
                (p, v) => ppvm.Peak2DangerThreshold = v);
            AddParam(prefix + ".Peak2Hysteresis",
                p => ppvm.Peak2Hysteresis,
                (p, v) => ppvm.Peak2Hysteresis = v);
            AddParam(prefix + ".Phase1AlertThreshold",
                p => ppvm.Phase1AlertThreshold,
                (p, v) => ppvm.Phase1AlertThreshold = v);
            AddParam(prefix + ".Phase1DangerThreshold",
                p => ppvm.Phase1DangerThreshold,
                (p, v) => ppvm.Phase1DangerThreshold = v);
            AddParam(prefix + ".Phase1Hysteresis",
                p => ppvm.Phase1Hysteresis,
                (p, v) => ppvm.Phase1Hysteresis = v);
            AddParam(prefix + ".Phase1Baseline",
                p => ppvm.Phase1Baseline,
                (p, v) => ppvm.Phase1Baseline = v);
            AddParam(prefix + ".Phase2AlertThreshold",
                p => ppvm.Phase2AlertThreshold,
                (p, v) => ppvm.Phase2AlertThreshold = v);
            AddParam(prefix + ".Phase2DangerThreshold",
                p => ppvm.Phase2DangerThreshold,
                (p, v) => ppvm.Phase2DangerThreshold = v);
            AddParam(prefix + ".Phase2Hysteresis",
                p => ppvm.Phase2Hysteresis,
                (p, v) => ppvm.Phase2Hysteresis = v);
            AddParam(prefix + ".Phase2Baseline",
                p => ppvm.Phase2Baseline,
                (p, v) => ppvm.Phase2Baseline = v);
        }

        private void InitNotFirstOrderLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.NotFirstOrderDigitalOutputSubpartViewModel notFirstOrderDigitalOutputSubpartViewModel, string prefix)
        {
            // The prefix is extended here, so the names produced are like "Alarm limit
            // 01.NotFirstOrderMonitoringEnabled".
            prefix += ".NotFirstOrder";
            // Because strings are immutable, the += above only changes this method's local copy.
            // The caller's prefix, shared with the other limit groups, is left as it was.
            AddParam(prefix + "MonitoringEnabled",
                p => notFirstOrderDigitalOutputSubpartViewModel.FunctionEnabled,
                (p, v) => { notFirstOrderDigitalOutputSubpartViewModel.FunctionEnabled = v; });
            AddParam(prefix + "LimitSuppressionEnabled",
                p => notFirstOrderDigitalOutputSubpartViewModel.LimitSuppressionEnabled,
                (p, v) => { notFirstOrderDigitalOutputSubpartViewModel.LimitSuppressionEnabled = v; });
            AddParam(prefix + "DangerLimit",
                p => notFirstOrderDigitalOutputSubpartViewModel.DangerLimit,
                (p, v) => notFirstOrderDigitalOutputSubpartViewModel.DangerLimit = v);
            AddParam(prefix + "AlertLimit",
                p => notFirstOrderDigitalOutputSubpartViewModel.AlertLimit,
                (p, v) => notFirstOrderDigitalOutputSubpartViewModel.AlertLimit = v);
        }

        /// <summary>
        /// Each analysis type registers its limit group only when the channel's ValidAnalysis
        /// includes it. This keeps the alarm parameters consistent with the analysis parameters
        /// from InitAnalysis.
        /// </summary>
        protected virtual void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
        {
            // The analysis type is re-parsed from ValidAnalysis for each check, so this method
            // parses the pattern five times. The peak/phase limits depend on OrderAnalysis, not on
            // a separate analysis type.
            if (HasAnalysisType(vma, AnalysisEnum.PeakVueAnalysis.ToString()))
            {
                InitPeakVueLimits(dma.getPeakVueLimitsViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.BandAnalysis.ToString()))
            {
                InitBandLimits(dma.getBandLimitsViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                InitEnergyInBandLimits(dma.getEnergyInBandLimitsViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.OrderAnalysis.ToString()))
            {
                InitPeakPhaseLimits(dma.getPeakPhaseViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.NotFirstOrderAnalysis.ToString()))
            {
                InitNotFirstOrderLimits(dma.GetNotFirstOrderViewModel(), prefix);
            }
        }

        /// <summary>
        /// This registers seven parameters: two flags, lower and upper alert and danger gap
        /// voltages, and a hysteresis. "Treshold" is spelled as it appears in the view model's
        /// property names.
        /// </summary>
        private void InitGapLimits(DixonProfileModule.ProfileDixon.DigitalOutputSubparts.GapVoltageDigitalOutputSubpartViewModel gvvm, string prefix)
        {
            AddParam(prefix + ".GapLimitSuppressionEnabled",
                p => gvvm.LimitSuppressionEnabled,
                (p, v) => { gvvm.LimitSuppressionEnabled = v; });
            AddParam(prefix + ".GapMonitoringEnabled",
                p => gvvm.FunctionEnabled,
                (p, v) => { gvvm.FunctionEnabled = v; });
            AddParam(prefix + ".GapLowerAlertLimit",
                p => gvvm.LowerAlertGapVoltageTreshold,
                (p, v) => gvvm.LowerAlertGapVoltageTreshold = v);
            AddParam(prefix + ".GapLowerDangerLimit",
                p => gvvm.LowerDangerGapVoltageTreshold,
                (p, v) => gvvm.LowerDangerGapVoltageTreshold = v);
            AddParam(prefix + ".GapUpperAlertLimit",
                p => gvvm.UpperAlertGapVoltageTreshold,
                (p, v) => gvvm.UpperAlertGapVoltageTreshold = v);
            AddParam(prefix + ".GapUpperDangerLimit",
                p => gvvm.UpperDangerGapVoltageTreshold,
                (p, v) => gvvm.UpperDangerGapVoltageTreshold = v);
            AddParam(prefix + ".GapHysteresis",
                p => gvvm.Hysteresis,
                (p, v) => gvvm.Hysteresis = v);
        }

        /// <summary>
        /// Overload resolution picks this version from the static type at the call site, so
        /// InitVibAlarmLimits reaches it with an AbstractVibrationSingleChannelPart. The other two
        /// overloads have the same body for DistStat and eccentricity parts.
        /// </summary>
        private void InitGapVoltageAlarmLimits(AbstractVibrationSingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            // Gap limits exist only when gap voltage measurement is active. A null measurement
            // view model skips them rather than throwing.
            if ((input.MeasurementViewModel != null) && (input.MeasurementViewModel.GapVoltageActive))
            {
                var gvvm = digitalOutputViewModel.getGapVoltageViewModel();
                InitGapLimits(gvvm, prefix);
            }
        }

        private void InitGapVoltageAlarmLimits(DistStatSingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            if ((input.MeasurementViewModel != null) && (input.MeasurementViewModel.GapVoltageActive))
            {
                var gvvm = digitalOutputViewModel.getGapVoltageViewModel();
                InitGapLimits(gvvm, prefix);
            }
        }

        private void InitGapVoltageAlarmLimits(DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart input, string prefix)
        {
            var digitalOutputViewModel = input.DigitalOutputViewModel;
            if ((input.MeasurementViewModel != null) && (input.MeasurementViewModel.GapVoltageActive))
            {
                var gvvm = digitalOutputViewModel.getGapVoltageViewModel();
                InitGapLimits(gvvm, prefix);
            }
        }

        /// <summary>
        /// Each channel is tested against all four types, and the channel number is added to the
        /// prefix. Input1 always maps to "01" and Input2 to "02", whatever part type either one
        /// holds.
        /// </summary>
        protected virtual void InitAlarmLimitsParameters()
        {
            // Channel suffixes are "01" and "02", so names come out as "Alarm limit 01.…".
            var prefix = "Alarm limit ";
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
            {
                InitVibAlarmLimits((AbstractVibrationSingleChannelPart)wrappedProfile.Input1, prefix + "01");
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
            {
                InitVibAlarmLimits((AbstractVibrationSingleChannelPart)wrappedProfile.Input2, prefix + "02");
            }
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitDistAlarmLimits((DistStatSingleChannelPart)wrappedProfile.Input1, prefix + "01");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitDistAlarmLimits((DistStatSingleChannelPart)wrappedProfile.Input2, prefix + "02");
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitEccAlarmLimits((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input1, prefix + "01");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitEccAlarmLimits((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input2, prefix + "02");
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitCylinderPressureAlarmLimits((DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)wrappedProfile.Input1, prefix + "01");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitCylinderPressureAlarmLimits((CylinderPressureSingleChannelPart)wrappedProfile.Input2, prefix + "02");
            }
        }

        #endregion

        #region Linearization

        /// <summary>
        /// The read returns the point's ValuePair text unchanged. For indexes past the last point
        /// it returns "", so a client sees empty slots after the real points.
        /// </summary>
        private string GetLinearizationPoint(System.Collections.ObjectModel.ObservableCollection<DixonProfileModule.ProfileDixon.Linearization.LinearizationPoint> points, byte idx)
        {
            // An index past the end reads as an empty string, so all 32 parameters can be read
            // even when fewer points exist.
            return (idx < points.Count ? points[idx].ValuePair : "");
        }

        /// <summary>
        /// The idx comes from a fixed constant in InitLinearizationPoints, from 0 to 31, so it is
        /// never negative. Whether it lies within points.Count decides between replacing and
        /// appending.
        /// </summary>
        private void SetLinearizationPoint(System.Collections.ObjectModel.ObservableCollection<DixonProfileModule.ProfileDixon.Linearization.LinearizationPoint> points, byte idx, string value)
        {
            // A value without ';' is silently ignored, so the point stays unchanged. The expected
            // format is "voltage;position", for example "2.5;1.0", which gives Voltage 2.5 and
            // PositionInMm 1.0.
            if(value.Contains(";"))
            {
                var point = new DixonProfileModule.ProfileDixon.Linearization.LinearizationPoint();
                // Convert.ToSingle uses the current culture, so the decimal separator in the value
                // has to match the machine's locale. Both are parsed before the old point is
                // removed, so a value that does not parse leaves the list as it is.
                point.Voltage = System.Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
                point.PositionInMm = System.Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
                // When the index already exists, the old point is removed and the remaining points
                // are renumbered from 1, leaving a gap at idx. The new point is then inserted at the
                // same index, so the sequence ends up contiguous again.
                if (idx < points.Count)
                {
                    points.Remove(points[idx]);
                    int i = 1;
                    foreach (var item in points)
                    {
                        // A worked case: four points with LineNumbers 1 to 4 and idx 1. After the
                        // removal, the remaining three get 1, 3 and 4, because i = 2 and 3 are
                        // above idx and shift up by one. The new point then takes LineNumber 2 at
                        // position 1.
                        item.LineNumber = i > idx ? i + 1 : i;
                        i++;
                    }
                }
                
                // When idx is beyond Count, Insert throws, so points can only be appended one past
                // the current end. For example, with 3 points, Point_04 (idx 3) works but Point_06
                // does not.
                // LineNumber is 1-based while idx is 0-based. Point_01 stores LineNumber 1.
                point.LineNumber = idx + 1;
                points.Insert(idx, point);
            }
        }

        /// <summary>
        /// Each delegate captures the points collection passed in here. If the channel's
        /// Linearization.Points were later replaced by another collection, these parameters would
        /// keep working on the old one.
        /// </summary>
        protected void InitLinearizationPoints(System.Collections.ObjectModel.ObservableCollection<DixonProfileModule.ProfileDixon.Linearization.LinearizationPoint> points, string prefix)
        {
            // Exactly 32 slots, Point_01 to Point_32, are exposed. Points stored beyond index 31
            // cannot be reached remotely.
            AddParam(prefix + ".Point_01",
                p => GetLinearizationPoint(points, 0),
                (p, v) => { SetLinearizationPoint(points, 0, v); });
            AddParam(prefix + ".Point_02",
                p => GetLinearizationPoint(points, 1),
                (p, v) => { SetLinearizationPoint(points, 1, v); });
            AddParam(prefix + ".Point_03",
                p => GetLinearizationPoint(points, 2),
                (p, v) => { SetLinearizationPoint(points, 2, v); });
            AddParam(prefix + ".Point_04",
                p => GetLinearizationPoint(points, 3),
                (p, v) => { SetLinearizationPoint(points, 3, v); });
            AddParam(prefix + ".Point_05",
                p => GetLinearizationPoint(points, 4),
                (p, v) => { SetLinearizationPoint(points, 4, v); });
            AddParam(prefix + ".Point_06",
                p => GetLinearizationPoint(points, 5),
                (p, v) => { SetLinearizationPoint(points, 5, v); });
            AddParam(prefix + ".Point_07",
                p => GetLinearizationPoint(points, 6),
                (p, v) => { SetLinearizationPoint(points, 6, v); });
            AddParam(prefix + ".Point_08",
                p => GetLinearizationPoint(points, 7),
                (p, v) => { SetLinearizationPoint(points, 7, v); });
            AddParam(prefix + ".Point_09",
                p => GetLinearizationPoint(points, 8),
                (p, v) => { SetLinearizationPoint(points, 8, v); });
            AddParam(prefix + ".Point_10",
                p => GetLinearizationPoint(points, 9),
                (p, v) => { SetLinearizationPoint(points, 9, v); });
            AddParam(prefix + ".Point_11",
                p => GetLinearizationPoint(points, 10),
                (p, v) => { SetLinearizationPoint(points, 10, v); });
            AddParam(prefix + ".Point_12",
                p => GetLinearizationPoint(points, 11),
                (p, v) => { SetLinearizationPoint(points, 11, v); });
            AddParam(prefix + ".Point_13",
                p => GetLinearizationPoint(points, 12),
                (p, v) => { SetLinearizationPoint(points, 12, v); });
            AddParam(prefix + ".Point_14",
                p => GetLinearizationPoint(points, 13),
                (p, v) => { SetLinearizationPoint(points, 13, v); });
            AddParam(prefix + ".Point_15",
                p => GetLinearizationPoint(points, 14),
                (p, v) => { SetLinearizationPoint(points, 14, v); });
            AddParam(prefix + ".Point_16",
                p => GetLinearizationPoint(points, 15),
                (p, v) => { SetLinearizationPoint(points, 15, v); });
            AddParam(prefix + ".Point_17",
                p => GetLinearizationPoint(points, 16),
                (p, v) => { SetLinearizationPoint(points, 16, v); });
            AddParam(prefix + ".Point_18",
                p => GetLinearizationPoint(points, 17),
                (p, v) => { SetLinearizationPoint(points, 17, v); });
            AddParam(prefix + ".Point_19",
                p => GetLinearizationPoint(points, 18),
                (p, v) => { SetLinearizationPoint(points, 18, v); });
            AddParam(prefix + ".Point_20",
                p => GetLinearizationPoint(points, 19),
                (p, v) => { SetLinearizationPoint(points, 19, v); });
            AddParam(prefix + ".Point_21",
                p => GetLinearizationPoint(points, 20),
                (p, v) => { SetLinearizationPoint(points, 20, v); });
            AddParam(prefix + ".Point_22",
                p => GetLinearizationPoint(points, 21),
                (p, v) => { SetLinearizationPoint(points, 21, v); });
            AddParam(prefix + ".Point_23",
                p => GetLinearizationPoint(points, 22),
                (p, v) => { SetLinearizationPoint(points, 22, v); });
            AddParam(prefix + ".Point_24",
                p => GetLinearizationPoint(points, 23),
                (p, v) => { SetLinearizationPoint(points, 23, v); });
            AddParam(prefix + ".Point_25",
                p => GetLinearizationPoint(points, 24),
                (p, v) => { SetLinearizationPoint(points, 24, v); });
            AddParam(prefix + ".Point_26",
                p => GetLinearizationPoint(points, 25),
                (p, v) => { SetLinearizationPoint(points, 25, v); });
            AddParam(prefix + ".Point_27",
                p => GetLinearizationPoint(points, 26),
                (p, v) => { SetLinearizationPoint(points, 26, v); });
            AddParam(prefix + ".Point_28",
                p => GetLinearizationPoint(points, 27),
                (p, v) => { SetLinearizationPoint(points, 27, v); });
            AddParam(prefix + ".Point_29",
                p => GetLinearizationPoint(points, 28),
                (p, v) => { SetLinearizationPoint(points, 28, v); });
            AddParam(prefix + ".Point_30",
                p => GetLinearizationPoint(points, 29),
                (p, v) => { SetLinearizationPoint(points, 29, v); });
            AddParam(prefix + ".Point_31",
                p => GetLinearizationPoint(points, 30),
                (p, v) => { SetLinearizationPoint(points, 30, v); });
            AddParam(prefix + ".Point_32",
                p => GetLinearizationPoint(points, 31),
                (p, v) => { SetLinearizationPoint(points, 31, v); });
        }

        /// <summary>
        /// Only DistStat and eccentricity channels have linearization points, so vibration and
        /// cylinder pressure channels get no "Linearization N" parameters. The method is public and
        /// virtual, unlike the other sections.
        /// </summary>
        public virtual void InitLinearizationParameters()
        {
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitLinearizationPoints(((DistStatSingleChannelPart)wrappedProfile.Input1).Linearization.Points, "Linearization 1");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitLinearizationPoints(((DistStatSingleChannelPart)wrappedProfile.Input2).Linearization.Points, "Linearization 2");
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitLinearizationPoints(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input1).Linearization.Points, "Linearization 1");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitLinearizationPoints(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input2).Linearization.Points, "Linearization 2");
            }
        }

        #endregion

        #region Measurement

        /// <summary>
        /// This vibration overload is not virtual, while the DistStat, eccentricity and cylinder
        /// pressure overloads are. A derived wrapper can therefore only change how the latter three
        /// are registered.
        /// </summary>
        protected void InitMeasurement(AbstractVibrationMeasurementViewModel mvm, string prefix)
        {
            AddParam(prefix + ".LowerCutoffFrequency",
                p => mvm.LowerCutoffFrequency,
                (p, v) => { mvm.LowerCutoffFrequency = v; });
            // MeasuringRange is written straight to the view model. Any range or unit check lies
            // in that setter, not here.
            AddParam(prefix + ".MeasuringRange",
                p => mvm.MeasuringRange,
                (p, v) => { mvm.MeasuringRange = v; });
            AddParam(prefix + ".NominalSpeed",
                p => mvm.NominalSpeed,
                (p, v) => { mvm.NominalSpeed = v; });
            AddParam(prefix + ".OverSpeed",
                p => mvm.OverSpeed,
                (p, v) => { mvm.OverSpeed = v; });
            AddParam(prefix + ".RotationsPerCycleInstationary",
                p => mvm.RotationsPerCycleInstationary,
                (p, v) => { mvm.RotationsPerCycleInstationary = v; });
            AddParam(prefix + ".RotationsPerCycleStationary",
                p => mvm.RotationsPerCycleStationary,
                (p, v) => { mvm.RotationsPerCycleStationary = v; });
            // Selections resolve by display name through First, so a name that is not in the list
            // throws instead of being ignored.
            AddSelectionParam(prefix + ".SelectedEvaluation",
                p => mvm.SelectedEvaluation.DisplayName,
                (p, v) => { mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v); },
                p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            // The key source works like SelectedEvaluation: the read gives the DisplayName, and a
            // write looks the name up in KeySources and throws if it is not there.
            AddSelectionParam(prefix + ".SelectedKeySource",
                p => mvm.SelectedKeySource.DisplayName,
                (p, v) => { mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v); },
                p => mvm.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam(prefix + ".SpeedTolerance",
                p => mvm.SpeedTolerance,
                (p, v) => { mvm.SpeedTolerance = v; });
            AddParam(prefix + ".SubSpeed",
                p => mvm.SubSpeed,
                (p, v) => { mvm.SubSpeed = v; });
            AddParam(prefix + ".UpperCutoffFrequency",
                p => mvm.UpperCutoffFrequency,
                (p, v) => { mvm.UpperCutoffFrequency = v; });
            // The offered options come from GetTimeWindowList, while the write resolves against
            // AvailableTimeWindows. Both must contain the same display names.
            AddSelectionParam(prefix + ".TimeWindow",
                p => mvm.SelectedTimeWindow.DisplayName,
                (p, v) => { mvm.SelectedTimeWindow = mvm.AvailableTimeWindows.First(x => x.DisplayName == v); },
                p => GetTimeWindowList());

        }

        /// <summary>
        /// Compared with the vibration overload, DistStat adds Geometric factor, Shift,
        /// ShiftAffectsMeasuringRange and Invert, and has no MeasuringRange, rotations per cycle or
        /// time window parameters.
        /// </summary>
        protected virtual void InitMeasurement(DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatMeasurementViewModel mvm, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedEvaluation",
                p => mvm.SelectedEvaluation.DisplayName,
                (p, v) => { mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v); },
                p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedKeySource",
                p => mvm.SelectedKeySource.DisplayName,
                (p, v) => { mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v); },
                p => mvm.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam(prefix + ".LowerCutoffFrequency",
                p => mvm.LowerCutoffFrequency,
                (p, v) => { mvm.LowerCutoffFrequency = v; });
            // This parameter name contains a space, unlike the other measurement names.
            AddParam(prefix + ".Geometric factor",
                p => mvm.GeometricFactor,
                (p, v) => { mvm.GeometricFactor = v; });
            AddParam(prefix + ".NominalSpeed",
                p => mvm.NominalSpeed,
                (p, v) => { mvm.NominalSpeed = v; });
            AddParam(prefix + ".OverSpeed",
                p => mvm.OverSpeed,
                (p, v) => { mvm.OverSpeed = v; });
            AddParam(prefix + ".Shift",
                p => mvm.Shift,
                (p, v) => { mvm.Shift = v; });
            AddParam(prefix + ".ShiftAffectsMeasuringRange",
                p => mvm.ShiftAffectsMeasuringRange,
                (p, v) => { mvm.ShiftAffectsMeasuringRange = v; });
            AddParam(prefix + ".Invert",
                p => mvm.Invert,
                (p, v) => { mvm.Invert = v; });
            AddParam(prefix + ".SpeedTolerance",
                p => mvm.SpeedTolerance,
                (p, v) => { mvm.SpeedTolerance = v; });
            AddParam(prefix + ".SubSpeed",
                p => mvm.SubSpeed,
                (p, v) => { mvm.SubSpeed = v; });
            AddParam(prefix + ".UpperCutoffFrequency",
                p => mvm.UpperCutoffFrequency,
                (p, v) => { mvm.UpperCutoffFrequency = v; });
        }

        /// <summary>
        /// The short names Begin, End and Shift map to MeasuringBegin, MeasuringEnd and
        /// MeasuringShift. The remote names differ from the property names, so a rename on either
        /// side must keep this mapping.
        /// </summary>
        protected virtual void InitMeasurement(DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricityMeasurementViewModel mvm, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedEvaluation",
                p => mvm.SelectedEvaluation.DisplayName,
                (p, v) => { mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v); },
                p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedKeySource",
                p => mvm.SelectedKeySource.DisplayName,
                (p, v) => { mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v); },
                p => mvm.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam(prefix + ".LowerCutoffFrequency",
                p => mvm.LowerCutoffFrequency,
                (p, v) => { mvm.LowerCutoffFrequency = v; });
            AddParam(prefix + ".NominalSpeed",
                p => mvm.NominalSpeed,
                (p, v) => { mvm.NominalSpeed = v; });
            AddParam(prefix + ".Begin",
                p => mvm.MeasuringBegin,
                (p, v) => { mvm.MeasuringBegin = v; });
            AddParam(prefix + ".End",
                p => mvm.MeasuringEnd,
                (p, v) => { mvm.MeasuringEnd = v; });
            AddParam(prefix + ".Shift",
                p => mvm.MeasuringShift,
                (p, v) => { mvm.MeasuringShift = v; });
            AddParam(prefix + ".OverSpeed",
                p => mvm.OverSpeed,
                (p, v) => { mvm.OverSpeed = v; });
            AddParam(prefix + ".SpeedTolerance",
                p => mvm.SpeedTolerance,
                (p, v) => { mvm.SpeedTolerance = v; });
            AddParam(prefix + ".SubSpeed",
                p => mvm.SubSpeed,
                (p, v) => { mvm.SubSpeed = v; });
            AddParam(prefix + ".UpperCutoffFrequency",
                p => mvm.UpperCutoffFrequency,
                (p, v) => { mvm.UpperCutoffFrequency = v; });
        }

        /// <summary>
        /// Cylinder pressure exposes the machine geometry and masses, for example piston and rod
        /// diameters, stroke length and weights, together with the measuring range, chamber and rod
        /// load. It has no speed tolerance or cutoff frequency parameters.
        /// </summary>
        protected virtual void InitMeasurement(DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleMeasurementViewModel mvm, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedEvaluation",
                p => mvm.SelectedEvaluation.DisplayName,
                (p, v) => { mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v); },
                p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedKeySource",
                p => mvm.SelectedKeySource.DisplayName,
                (p, v) => { mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v); },
                p => mvm.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam(prefix + ".AmbientPressure",
                p => mvm.AmbientPressure,
                (p, v) => { mvm.AmbientPressure = v; });
            AddParam(prefix + ".ConnectionRodLength",
                p => mvm.ConnectionRodLength,
                (p, v) => { mvm.ConnectionRodLength = v; });
            AddParam(prefix + ".CrossheadWeight",
                p => mvm.CrossheadWeight,
                (p, v) => { mvm.CrossheadWeight = v; });
            AddParam(prefix + ".NominalSpeed",
                p => mvm.NominalSpeed,
                (p, v) => { mvm.NominalSpeed = v; });
            AddParam(prefix + ".PistonAngle",
                p => mvm.PistonAngle,
                (p, v) => { mvm.PistonAngle = v; });
            AddParam(prefix + ".PistonDiameter",
                p => mvm.PistonDiameter,
                (p, v) => { mvm.PistonDiameter = v; });
            AddParam(prefix + ".PistonWeight",
                p => mvm.PistonWeight,
                (p, v) => { mvm.PistonWeight = v; });
            AddParam(prefix + ".MeasuringRange",
                p => mvm.MeasuringRange,
                (p, v) => { mvm.MeasuringRange = v; });
            AddParam(prefix + ".PistonRodDiameter",
                p => mvm.PistonRodDiameter,
                (p, v) => { mvm.PistonRodDiameter = v; });
            AddParam(prefix + ".TailRodDiameter",
                p => mvm.TailRodDiameter,
                (p, v) => { mvm.TailRodDiameter = v; });
            AddParam(prefix + ".Chamber",
                p => mvm.Chamber,
                (p, v) => { mvm.Chamber = v; });
            AddParam(prefix + ".RodLoad",
                p => mvm.RodLoad,
                (p, v) => { mvm.RodLoad = v; });
            AddParam(prefix + ".StrokeLength",
                p => mvm.StrokeLength,
                (p, v) => { mvm.StrokeLength = v; });
        }

        /// <summary>
        /// The overload is chosen from the static type of each MeasurementViewModel property. The
        /// same "Measurement N" prefix therefore leads to different parameter sets for each channel
        /// type.
        /// </summary>
        protected virtual void InitMeasurementParameters()
        {
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
            {
                InitMeasurement(((AbstractVibrationSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel, "Measurement 1");
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
            {
                InitMeasurement(((AbstractVibrationSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel, "Measurement 2");
            }
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitMeasurement(((DistStatSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel, "Measurement 1");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitMeasurement(((DistStatSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel, "Measurement 2");
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitMeasurement(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input1).MeasurementViewModel, "Measurement 1");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                InitMeasurement(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)wrappedProfile.Input2).MeasurementViewModel, "Measurement 2");
            }
            if (wrappedProfile.Input1 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitMeasurement(((CylinderPressureSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel, "Measurement 1");
            }
            if (wrappedProfile.Input2 is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                InitMeasurement(((CylinderPressureSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel, "Measurement 2");
            }
        }
        #endregion

        #region RunUpRunDown
        /// <summary>
        /// Only vibration and DistStat channels get run-up/run-down parameters. Eccentricity and
        /// cylinder pressure channels get none from this method.
        /// </summary>
        protected virtual void InitRunUpRunDownParameters()
        {
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
            {
                InitRunUpRunDownVM(((AbstractVibrationSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel.RunUpDown, "Run-up/run-down 1");
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
            {
                InitRunUpRunDownVM(((AbstractVibrationSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel.RunUpDown, "Run-up/run-down 2");
            }
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitRunUpRunDownVM(((DistStatSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel.RunUpDown, "Run-up/run-down 1");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitRunUpRunDownVM(((DistStatSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel.RunUpDown, "Run-up/run-down 2");
            }

        }

        #endregion
        /// <summary>
        /// The order matters where one step relies on another. InitDigitalInputParameters removes a
        /// parameter added inside its own base call, and each section registers names under its own
        /// prefix.
        /// </summary>
        protected override void InitParameter()
        {
            // The sections write into one shared parameter set, each under its own prefix.
            // Sections that remove a parameter, such as the AC/DC inputs in
            // InitAnalogInputParameters or the shared bypass in InitDigitalInputParameters, do so
            // right after adding it, so the order of the other calls decides only the order in
            // which names are added.
            InitBasicParameters();
            InitAnalogInputParameters();
            InitDigitalInputParameters();
            InitAnalysisParameters();
            InitMeasurementParameters();
            InitLinearizationParameters();
            InitAlarmLimitsParameters();
            InitAnalogOutputParameters();
            InitDigitalOutputsParameters();
            InitRunUpRunDownParameters();
        }

        /// <summary>
        /// For example, a profile named "P" with channels showing "Velocity" and "Gap" gives
        /// "P&lt;Velocity, Gap&gt;". A channel of an unknown type shows as "not defined" inside the
        /// brackets.
        /// </summary>
        public override string GetProfileName()
        {
            // The profile and channel view models are read on the GUI thread. The result looks
            // like "Name<Meas A, Meas B>".
            return DoInGUISync(() => 
                wrappedProfile.ProfileName
                + "<" + GetMeasurementName(wrappedProfile.Input1)
                + ", " + GetMeasurementName(wrappedProfile.Input2)
                + ">");
        }

        /// <summary>
        /// The checks run in order and the first match returns. A null channel matches none of them
        /// and falls through to "not defined".
        /// </summary>
        public virtual string GetMeasurementName(AbstractCommonSingleChannelPart singleChannel)
        {
            if (singleChannel is AbstractVibrationSingleChannelPart)
            {
                return ((AbstractVibrationSingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }
            if (singleChannel is DistStatSingleChannelPart)
            {
                return ((DistStatSingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }
            if (singleChannel is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                return ((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }
            if (singleChannel is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                return ((DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }
            if (singleChannel is DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart)
            {
                return ((DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }
            // This is the fallback for a channel type not listed above, so the profile name still
            // forms.
            return "not defined";
        }

        /// <summary>
        /// The same two calls appear for vibration, DistStat and eccentricity parts, split into
        /// three overloads by parameter type. The patterns "^Output$" and "^Measurement$" are
        /// passed with true in each case.
        /// </summary>
        private void SetDefaultValues(AbstractVibrationSingleChannelPart chPart)
        {
            // The output and measurement defaults are selected by anchored names. Cylinder
            // pressure and no-function channels get no defaults here.
            chPart.AnalogOutput.SetCustomSettings("^Output$", true);
            chPart.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }

        private void SetDefaultValues(DistStatSingleChannelPart chPart)
        {
            chPart.AnalogOutput.SetCustomSettings("^Output$", true);
            chPart.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }

        private void SetDefaultValues(DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart chPart)
        {
            chPart.AnalogOutput.SetCustomSettings("^Output$", true);
            chPart.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }

        protected override void SetDefaults(P profile)
        {
            // This works on the profile argument, not on wrappedProfile. Each channel is tested
            // separately, so the two channels can be of different types and each gets the defaults
            // for its own type.
            if (profile.Input1 is AbstractVibrationSingleChannelPart)
            {
                SetDefaultValues((AbstractVibrationSingleChannelPart)profile.Input1);
            }
            if (profile.Input2 is AbstractVibrationSingleChannelPart)
            {
                SetDefaultValues((AbstractVibrationSingleChannelPart)profile.Input2);
            }
            if (profile.Input1 is DistStatSingleChannelPart)
            {
                SetDefaultValues((DistStatSingleChannelPart)profile.Input1);
            }
            if (profile.Input2 is DistStatSingleChannelPart)
            {
                SetDefaultValues((DistStatSingleChannelPart)profile.Input2);
            }
            if (profile.Input1 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                SetDefaultValues((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)profile.Input1);
            }
            if (profile.Input2 is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                SetDefaultValues((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)profile.Input2);
            }
        }

        /// <summary>
        /// The validation sections are labelled with idx, for example "Input 1", to match the names
        /// of the remote parameters.
        /// </summary>
        public void CheckProfileChannel(AbstractCommonSingleChannelPart profileChannel, string idx)
        {
            // The analog output is checked for every channel, including no-function channels,
            // before any type-specific checks. The section name "Current output N" matches the
            // label used by InitAnalogOutputParameters.
            CheckData(profileChannel.AnalogOutput, "Current output " + idx);
            if (profileChannel is AbstractVibrationSingleChannelPart)
            {
                // Vibration channels are checked for sensor input, digital outputs and measurement
                // but not linearization, which matches InitLinearizationParameters leaving them
                // out.
                CheckData(((AbstractVibrationSingleChannelPart)profileChannel as AbstractVibrationSingleChannelPart).SensorInput, "Input " + idx);
                CheckProfile_DigitalOutput((((AbstractVibrationSingleChannelPart)profileChannel as AbstractVibrationSingleChannelPart).DigitalOutputViewModel));
                CheckData((profileChannel as AbstractVibrationSingleChannelPart).MeasurementViewModel, "Measurement " + idx);

            }
            if (profileChannel is DistStatSingleChannelPart)
            {
                CheckData(((DistStatSingleChannelPart)profileChannel as DistStatSingleChannelPart).SensorInput, "Input " + idx);
                CheckProfile_DigitalOutput(((DistStatSingleChannelPart)profileChannel as AbstractCommonSingleChannelPart).DigitalOutputViewModel);
                // DistStat and eccentricity channels also have their Linearization checked, under
                // "Linearization N", the same prefix used by InitLinearizationPoints.
                CheckData((profileChannel as DistStatSingleChannelPart).Linearization, "Linearization " + idx);
                CheckData((profileChannel as DistStatSingleChannelPart).MeasurementViewModel, "Measurement " + idx);

            }
            if (profileChannel is DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)
            {
                CheckData(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)profileChannel as DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart).SensorInput, "Input " + idx);
                CheckProfile_DigitalOutput(((DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart)profileChannel as DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart).DigitalOutputViewModel);
                CheckData((profileChannel as DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart).Linearization, "Linearization " + idx);
                CheckData((profileChannel as DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart).MeasurementViewModel, "Measurement " + idx);
            }
            if (profileChannel is DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)
            {
                // Cylinder pressure gets sensor input, digital output and measurement checks, but
                // no linearization check.
                CheckData(((DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)profileChannel as DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart).SensorInput, "Input " + idx);
                CheckProfile_DigitalOutput(((DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart)profileChannel as DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart).DigitalOutputViewModel);
                CheckData((profileChannel as DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPart).MeasurementViewModel, "Measurement " + idx);
            }
        }

        private void CheckProfile_AnalogOutput(AnalogOutputViewModel mv)
        {
        }

        /// <summary>
        /// CheckData is called with one argument for the four value lists and with a section name
        /// only for the whole view model. The subpart lists are checked before the view model
        /// itself.
        /// </summary>
        private void CheckProfile_DigitalOutput(DigitalOutputViewModel mv)
        {
            // The null-conditional calls let channels that have no such subpart reach CheckData
            // with null.
            CheckData(mv?.getEnergyInBandLimitsViewModel()?.ValueListViewModel);
            CheckData(mv?.getBandLimitsViewModel()?.ValueListViewModel);
            CheckData(mv?.getPeakPhaseViewModel()?.ValueListViewModel);
            CheckData(mv?.getPeakVueLimitsViewModel()?.ValueListViewModel);
            CheckData(mv, "Digital Output");

        }

        protected override void CheckProfile(P wp)
        {
            // Profile-wide settings are checked first, then channel 1 and channel 2 with the
            // suffixes "1" and "2". Those suffixes produce the section names "Input 1",
            // "Measurement 2" and so on in CheckProfileChannel.
            CheckData(wp.BasicSetting, "Basic");
            CheckData(wp.DigitalIn, "Digital Input");
            CheckProfileChannel(wp.Input1, "1");
            CheckProfileChannel(wp.Input2, "2");

        }
    }
}
