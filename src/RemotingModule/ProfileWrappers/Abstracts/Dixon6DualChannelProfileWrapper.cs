/*
 * Extends the Dixon 5 dual-channel wrapper for Dixon 6 dual-channel monitor profiles by
 * registering more named remote parameters through AddParam and AddSelectionParam. Each parameter
 * is a getter and setter pair that reads or writes a view model captured in the closure. Most
 * overrides call the base initializer first and then append Dixon 6 entries: sensitivity
 * overwrites, channel OK latching, reset-latch input functions and energy-in-band-by-orders
 * limits. InitAnalysis does not call the base and registers every analysis parameter itself, one
 * group per analysis type that HasAnalysisType reports. Orders travel as strings:
 * GetOrderDisplayName turns a stored value into a name, and GetOrder turns a name back into an
 * Order from OrdersInclDisabled.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using ElroNor.Profile;

namespace RemotingModule.ProfileWrappers.Abstracts
{
	/// <summary>
	/// The debugger label shows the part names of both wrapped inputs, so the two channels can be
	/// told apart while stepping through code.
	/// </summary>
	[DebuggerDisplay("DualChannel<{wrappedProfile.Input1.ProfilePartName},{wrappedProfile.Input2.ProfilePartName}>")]
	public class Dixon6DualChannelProfileWrapper : Dixon5DualChannelProfileWrapper
	{
		/// <summary>
		/// Adds no state of its own; the wrappedProfile used by the overrides below belongs to the
		/// base class.
		/// </summary>
		public Dixon6DualChannelProfileWrapper(DixonMonitorDualProfile profile): base(profile)
		{
		}

		/// <summary>
		/// Base analog parameters are registered first, then one double "Sensitivity" entry is
		/// added for each input whose part is a vibration channel. Inputs of any other part type
		/// get no sensitivity entry here.
		/// </summary>
		protected override void InitAnalogInputParameters() 
		{
			base.InitAnalogInputParameters(); //Work around for OverwriteSensitivity for Dixon 6 

			if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
			{
				// The as cast gives null for any other sensor view model type. Because the lambdas
				// capture svm6, that null only shows up when the parameter is read or written, not
				// while it is being registered.
				var svm6 = wrappedProfile.Input1.SensorInput as Dixon6SensorInputViewModel; //Work around for OverwriteSensitivity

				AddParam<double>("Input 1.Sensitivity",
				                 (p) => svm6.OverwriteSensitivity,
				                 (p, v) => svm6.OverwriteSensitivity = v);
			}

			// Same as for input 1, but keyed "Input 2" and bound to the second input's own sensor
			// view model.
			if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
			{
				var svm6 = wrappedProfile.Input2.SensorInput as Dixon6SensorInputViewModel; //Work around for OverwriteSensitivity

				AddParam<double>("Input 2.Sensitivity",
				                 (p) => svm6.OverwriteSensitivity,
				                 (p, v) => svm6.OverwriteSensitivity = v);
			}
		}

		/// <summary>
		/// Keeps the base sensor entries and adds one bool "ChannelOkLatching" entry under the same
		/// prefix when the sensor is one of the two Dixon 6 view model types. Any other sensor type
		/// gets only the base entries.
		/// </summary>
		protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
		{
			base.InitSensorInput(svm, prefix);

			if (svm is Dixon6SensorInputViewModel) // Work around for the bizarre organization of fields for the Dixon6.(ChannelOkLatchingEnabled)
			{
				var d6svm = (Dixon6SensorInputViewModel)svm;

				AddParam<bool>(prefix + ".ChannelOkLatching",
				               (p) => d6svm.ChannelOkLatchingEnabled,
				               (p, v) => d6svm.ChannelOkLatchingEnabled = v);
			}
			else if (svm is Dixon6SensorInputStaticViewModel) // Work around for the bizarre organization of fields for the Dixon6.(ChannelOkLatchingEnabled)
			{
				var d6svmStat = (Dixon6SensorInputStaticViewModel)svm;
				
				AddParam<bool>(prefix + ".ChannelOkLatching",
					(p) => d6svmStat.ChannelOkLatchingEnabled,
					(p, v) => d6svmStat.ChannelOkLatchingEnabled = v); 
			}
		}

		protected override void InitDigitalInput(AbstractDigitalInViewModel dvm, bool showOperationMode)
		{ //Work around for MonitorFunction not being updated to the correct channel for the Dixon6
			base.InitDigitalInput(dvm, showOperationMode);

			// A direct cast, so any digital input view model that is not a
			// Dixon6DigitalInViewModel throws InvalidCastException here, after the base entries
			// are already registered.
			var d6Dvm = (Dixon6DigitalInViewModel)dvm;

			// Reading and writing go through the base monitor-function helpers, and the allowed
			// choices come from MonitorFunctionList. Channel 1 and channel 2 each have their own
			// reset function.
			AddSelectionParam("Digital Inputs.Reset latch Channel OK 1",
				(p) => GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct),
				(p, v) => SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct, v),
				(p) => MonitorFunctionList());

			AddSelectionParam("Digital Inputs.Reset latch Channel OK 2",
				(p) => GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct),
				(p, v) => SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct, v),
				(p) => MonitorFunctionList());
		}

		/// <summary>
		/// Does not call the base, so every analysis parameter for this device comes from this
		/// method. Each group below is registered only when its analysis type is available on avm,
		/// so the set of keys changes with the analysis view model.
		/// </summary>
		protected override void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
		{
			// The selection is exchanged as the enum name, and GetAnalysis maps an incoming name
			// back to a value. The offered choices come from GetValidAnalysisList.
			AddSelectionParam(Prefix + ".SelectedAnalysis",
				(p) => avm.SelectedAnalysis.ToString(),
				(p, v) => avm.SelectedAnalysis = GetAnalysis(avm, v),
				(p) => GetValidAnalysisList(avm));

			// Na to Ne show the raw order value through Value.ToString, so an order of 0 appears
			// as "0" and not as "Disabled". Writing "0" still works: GetOrder parses it to 0.0f
			// and picks the first order with that value.
			if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
			{
				AddSelectionParam(Prefix + ".Na",
					(p) => avm.Na.Value.ToString(),
					(p, v) => avm.Na = GetOrder(avm, v),
					(p) => OrderList(avm));

				AddSelectionParam(Prefix + ".Nb",
					(p) => avm.Nb.Value.ToString(),
					(p, v) => avm.Nb = GetOrder(avm, v),
					(p) => OrderList(avm));

				AddSelectionParam(Prefix + ".Nc",
					(p) => avm.Nc.Value.ToString(),
					(p, v) => avm.Nc = GetOrder(avm, v),
					(p) => OrderList(avm));

				AddSelectionParam(Prefix + ".Nd",
					(p) => avm.Nd.Value.ToString(),
					(p, v) => avm.Nd = GetOrder(avm, v),
					(p) => OrderList(avm));

				AddSelectionParam(Prefix + ".Ne",
					(p) => avm.Ne.Value.ToString(),
					(p, v) => avm.Ne = GetOrder(avm, v),
					(p) => OrderList(avm));
			}

			if (HasAnalysisType(avm, AnalysisEnum.PeakVueAnalysis.ToString()))
			{
				AddParam<PeakVueFilterEnum>(Prefix + ".SelectedPeakVueFilter",
				                            (p) => avm.SelectedPeakVueFilter,
				                            (p, v) => avm.SelectedPeakVueFilter = v);

				AddParam<bool>(Prefix + ".UsePeakVueWaveform",
				               (p) => avm.UsePeakVueWaveform,
				               (p, v) => avm.UsePeakVueWaveform = v);

				AddParam<double>(Prefix + ".PeakVueMeasuringRange", 
					(p) => avm.PeakVueMeasuringRange,
					(p, v) => avm.PeakVueMeasuringRange = v);
			}

			// The three band-type analyses share one measuring range property. The entry is
			// registered once when any of them is present, not once for each type.
			if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) || 
				HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()) ||
				HasAnalysisType(avm, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
			{
				AddParam<double>(Prefix + ".BandMeasuringRange", 
					(p) => avm.CommonBandAnalysisMeasuringRange,
					(p, v) => avm.CommonBandAnalysisMeasuringRange = v);
			}

			// Eight bands, each with a float max and min, written straight to the view model.
			// Energy in band by orders is left out here because its bands are set by order in the
			// block below.
			if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) ||
				HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
			{
				AddParam<float>(Prefix + ".Band1RangeMax",
					(p) => avm.Band1RangeMax,
					(p, v) => avm.Band1RangeMax = v);

				AddParam<float>(Prefix + ".Band1RangeMin",
					(p) => avm.Band1RangeMin,
					(p, v) => avm.Band1RangeMin = v);

				AddParam<float>(Prefix + ".Band2RangeMax",
					(p) => avm.Band2RangeMax,
					(p, v) => avm.Band2RangeMax = v);

				AddParam<float>(Prefix + ".Band2RangeMin",
					(p) => avm.Band2RangeMin,
					(p, v) => avm.Band2RangeMin = v);

				AddParam<float>(Prefix + ".Band3RangeMax",
					(p) => avm.Band3RangeMax,
					(p, v) => avm.Band3RangeMax = v);

				AddParam<float>(Prefix + ".Band3RangeMin",
					(p) => avm.Band3RangeMin,
					(p, v) => avm.Band3RangeMin = v);

				AddParam<float>(Prefix + ".Band4RangeMax",
					(p) => avm.Band4RangeMax,
					(p, v) => avm.Band4RangeMax = v);

				AddParam<float>(Prefix + ".Band4RangeMin",
					(p) => avm.Band4RangeMin,
					(p, v) => avm.Band4RangeMin = v);

				AddParam<float>(Prefix + ".Band5RangeMax",
					(p) => avm.Band5RangeMax,
					(p, v) => avm.Band5RangeMax = v);

				AddParam<float>(Prefix + ".Band5RangeMin",
					(p) => avm.Band5RangeMin,
					(p, v) => avm.Band5RangeMin = v);

				AddParam<float>(Prefix + ".Band6RangeMax",
					(p) => avm.Band6RangeMax,
					(p, v) => avm.Band6RangeMax = v);

				AddParam<float>(Prefix + ".Band6RangeMin",
					(p) => avm.Band6RangeMin,
					(p, v) => avm.Band6RangeMin = v);

				AddParam<float>(Prefix + ".Band7RangeMax",
					(p) => avm.Band7RangeMax,
					(p, v) => avm.Band7RangeMax = v);

				AddParam<float>(Prefix + ".Band7RangeMin",
					(p) => avm.Band7RangeMin,
					(p, v) => avm.Band7RangeMin = v);

				AddParam<float>(Prefix + ".Band8RangeMax",
					(p) => avm.Band8RangeMax,
					(p, v) => avm.Band8RangeMax = v);

				AddParam<float>(Prefix + ".Band8RangeMin",
					(p) => avm.Band8RangeMin,
					(p, v) => avm.Band8RangeMin = v);
			}

			// The evaluation and acceleration mode are exchanged as enum names and converted back
			// by the base helpers. The allowed names come from NotFirstOrderList and
			// NotFirstOrderAccelerationModes.
			if (HasAnalysisType(avm, AnalysisEnum.NotFirstOrderAnalysis.ToString()))
			{
				AddSelectionParam(Prefix + ".NotFirstOrderEvaluation",
					(p) => avm.NotFirstOrderEvaluation.ToString(),
					(p, v) => avm.NotFirstOrderEvaluation = GetNotFirstOrderEvaluation(avm, v),
					(p) => NotFirstOrderList(avm));

				AddParam<double>(Prefix + ".NotFirstOrderMeasuringRange",
					(p) => avm.NotFirstOrderMeasuringRange,
					(p, v) => avm.NotFirstOrderMeasuringRange = v);

				AddSelectionParam(Prefix + ".NotFirstOrderAccelerationMode",
					(p) => avm.AccelerationMode.ToString(),
					(p, v) => avm.AccelerationMode = GetNotFirstOrderAccelerationMode(avm, v),
					(p) => NotFirstOrderAccelerationModes(avm));
			}

			if (HasAnalysisType(avm, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
			{ //Uses OrderListIncDisabled instead of OrderList()
				// The getter uses GetOrderDisplayName so the current value matches one entry in
				// OrderListIncDisabled, for example "1/2" for -1. The setter sends the chosen name
				// back through GetOrder.
				AddSelectionParam(Prefix + ".BandByOrders1RangeMax",
					(p) => GetOrderDisplayName(avm.Band1OrderMax),
					(p, v) => avm.Band1OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders1RangeMin",
					(p) => GetOrderDisplayName(avm.Band1OrderMin),
					(p, v) => avm.Band1OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders2RangeMax",
					(p) => GetOrderDisplayName(avm.Band2OrderMax),
					(p, v) => avm.Band2OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders2RangeMin",
					(p) => GetOrderDisplayName(avm.Band2OrderMin),
					(p, v) => avm.Band2OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders3RangeMax",
					(p) => GetOrderDisplayName(avm.Band3OrderMax),
					(p, v) => avm.Band3OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders3RangeMin",
					(p) => GetOrderDisplayName(avm.Band3OrderMin),
					(p, v) => avm.Band3OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders4RangeMax",
					(p) => GetOrderDisplayName(avm.Band4OrderMax),
					(p, v) => avm.Band4OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders4RangeMin",
					(p) => GetOrderDisplayName(avm.Band4OrderMin),
					(p, v) => avm.Band4OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders5RangeMax",
					(p) => GetOrderDisplayName(avm.Band5OrderMax),
					(p, v) => avm.Band5OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders5RangeMin",
					(p) => GetOrderDisplayName(avm.Band5OrderMin),
					(p, v) => avm.Band5OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders6RangeMax",
					(p) => GetOrderDisplayName(avm.Band6OrderMax),
					(p, v) => avm.Band6OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders6RangeMin",
					(p) => GetOrderDisplayName(avm.Band6OrderMin),
					(p, v) => avm.Band6OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders7RangeMax",
					(p) => GetOrderDisplayName(avm.Band7OrderMax),
					(p, v) => avm.Band7OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders7RangeMin",
					(p) => GetOrderDisplayName(avm.Band7OrderMin),
					(p, v) => avm.Band7OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders8RangeMax",
					(p) => GetOrderDisplayName(avm.Band8OrderMax),
					(p, v) => avm.Band8OrderMax = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				AddSelectionParam(Prefix + ".BandByOrders8RangeMin",
					(p) => GetOrderDisplayName(avm.Band8OrderMin),
					(p, v) => avm.Band8OrderMin = GetOrder(avm, v),
					(p) => OrderListIncDisabled(avm));

				// Integration flag and speed window for the by-orders bands. The speeds are uint,
				// so negative values cannot be stored.
				AddParam<bool>(Prefix + ".BandByOrdersIntegration",
					(p) => avm.BandAnalysisIntegrationEnabled,
					(p, v) => avm.BandAnalysisIntegrationEnabled = v);

				AddParam<uint>(Prefix + ".BandByOrdersSpeedMin",
					(p) => avm.BandOrderSpeedRangeMin,
					(p, v) => avm.BandOrderSpeedRangeMin = v);

				AddParam<uint>(Prefix + ".BandByOrdersSpeedMax",
					(p) => avm.BandOrderSpeedRangeMax,
					(p, v) => avm.BandOrderSpeedRangeMax = v);
			}
		}

		/// <summary>
		/// Reverses GetOrderDisplayName. The names "Disabled", "1/2" and "1/3" map to the values 0,
		/// -1 and -2. Any other name is parsed as a number: "2" becomes 2.0f, and the first order
		/// in OrdersInclDisabled with exactly that value is returned. A name that is not a number
		/// makes Convert.ToSingle throw FormatException, and a value with no matching order makes
		/// First throw InvalidOperationException.
		/// </summary>
		protected override Order GetOrder(AbstractAnalysisViewModel analysis, string name)
		{
			if (name.Equals("Disabled"))
				return analysis.OrdersInclDisabled.First(x => x.Value == 0.0f);
			if (name.Equals("1/2"))
				return analysis.OrdersInclDisabled.First(x => x.Value == -1.0f);
			if (name.Equals("1/3"))
				return analysis.OrdersInclDisabled.First(x => x.Value == -2.0f);

			// Convert.ToSingle uses the current culture, so a decimal name must use the same
			// separator that float.ToString wrote in GetOrderDisplayName.
			return analysis.OrdersInclDisabled.First(x => x.Value == Convert.ToSingle(name));
		}

		private string GetOrderDisplayName(Order o)
		{
			string name;
			// The switch tests the value truncated toward zero, but the default case prints the
			// untruncated value. So 1.5 shows as "1.5", while 0.5 or -0.5 truncate to 0 and show
			// as "Disabled".
			switch ((int)o.Value)
			{
				case -2:
					name = "1/3";
					break;
				case -1:
					name = "1/2";
					break;
				case 0:
					name = "Disabled";
					break;
				default:
					name = o.Value.ToString();
					break;
			}
			return name;
		}

		/// <summary>
		/// Keeps the order of OrdersInclDisabled, including the entries for Disabled and the
		/// fractional orders. An empty collection gives an empty array. These strings are the
		/// choices offered for the by-orders band entries.
		/// </summary>
		protected string[] OrderListIncDisabled(AbstractAnalysisViewModel analysis)
		{
			System.Collections.Generic.List<string> listToReturn = new System.Collections.Generic.List<string>();
			foreach (Order order in analysis.OrdersInclDisabled)
			{
				listToReturn.Add(GetOrderDisplayName(order));
			}
			return listToReturn.ToArray();
		}

		/// <summary>
		/// The base registers the other analysis alarm limits, and this override adds the by-orders
		/// limits only when that analysis type is present on the analysis view model.
		/// </summary>
		protected override void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
		{
			base.InitAnalysisAlarmLimits(vma, dma, prefix); //Work around for EnergyInBandByOrders not present

			if (HasAnalysisType(vma, AnalysisEnum.EnergyInBandByOrdersAnalysis.ToString()))
			{
				// The limits live on a subpart that the digital output view model returns. The
				// entries read and write that subpart directly, not dma.
				InitEnergyInBandByOrdersLimits(dma.GetEnergyInBandByOrdersLimitsViewModel(), prefix);
			}
		}

		/// <summary>
		/// Registers a suppression flag, an enable flag and float alert and danger limits for bands
		/// 1 to 8, all under the caller's prefix. No ordering between the alert and danger values
		/// is enforced here; each setter writes its value straight through.
		/// </summary>
		private void InitEnergyInBandByOrdersLimits(EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
		{
			AddParam<bool>(prefix + ".EnergyInBandByOrdersLimitSuppressionEnabled",
			               (p) => ebvm.LimitSuppressionEnabled,
			               (p, v) => ebvm.LimitSuppressionEnabled = v);

			AddParam<bool>(prefix + ".EnergyInBandByOrdersMonitoringEnabled",
			               (p) => ebvm.FunctionEnabled,
			               (p, v) => ebvm.FunctionEnabled = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders1AlertLimit",
				(p) => ebvm.Band1AlertLimit,
				(p, v) => ebvm.Band1AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders2AlertLimit",
				(p) => ebvm.Band2AlertLimit,
				(p, v) => ebvm.Band2AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders3AlertLimit",
				(p) => ebvm.Band3AlertLimit,
				(p, v) => ebvm.Band3AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders4AlertLimit",
				(p) => ebvm.Band4AlertLimit,
				(p, v) => ebvm.Band4AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders5AlertLimit",
				(p) => ebvm.Band5AlertLimit,
				(p, v) => ebvm.Band5AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders6AlertLimit",
				(p) => ebvm.Band6AlertLimit,
				(p, v) => ebvm.Band6AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders7AlertLimit",
				(p) => ebvm.Band7AlertLimit,
				(p, v) => ebvm.Band7AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders8AlertLimit",
				(p) => ebvm.Band8AlertLimit,
				(p, v) => ebvm.Band8AlertLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders1DangerLimit",
				(p) => ebvm.Band1DangerLimit,
				(p, v) => ebvm.Band1DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders2DangerLimit",
				(p) => ebvm.Band2DangerLimit,
				(p, v) => ebvm.Band2DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders3DangerLimit",
				(p) => ebvm.Band3DangerLimit,
				(p, v) => ebvm.Band3DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders4DangerLimit",
				(p) => ebvm.Band4DangerLimit,
				(p, v) => ebvm.Band4DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders5DangerLimit",
				(p) => ebvm.Band5DangerLimit,
				(p, v) => ebvm.Band5DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders6DangerLimit",
				(p) => ebvm.Band6DangerLimit,
				(p, v) => ebvm.Band6DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders7DangerLimit",
				(p) => ebvm.Band7DangerLimit,
				(p, v) => ebvm.Band7DangerLimit = v);

			AddParam<float>(prefix + ".EnergyInBandByOrders8DangerLimit",
				(p) => ebvm.Band8DangerLimit,
				(p, v) => ebvm.Band8DangerLimit = v);
		}
	}
}
