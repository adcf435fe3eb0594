/*
 * Exposes the settings of a two-channel monitor profile as named remote parameters. Each parameter
 * gets a getter and a setter closure over a view model of Input1 or Input2, and selection
 * parameters also get a function that lists the allowed text values. InitParameter registers the
 * groups in a fixed sequence. Each group tests the runtime type of both inputs (vibration,
 * DistStat or eccentricity part) and builds names from a prefix such as "Measurement 1" or
 * "Digital Output 02", a dot and a field name. Analysis parameters appear only when the part's
 * ValidAnalysis string allows that analysis type. SetDefaults applies custom settings per channel,
 * CheckProfile passes the sections to CheckData under matching labels, and GetProfileName builds a
 * display name.
 */
namespace RemotingModule.ProfileWrappers.Abstracts
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using CommonDeviceInterface.Device;
	using CommonDeviceInterface.Profile;
	using CommonProfileModule.Profile;
	using CommonProfileModule.Profile.Dual;
	using CommonProfileModule.Profile.Dual.DistStat;
	using CommonProfileModule.Profile.Dual.Eccentricity;
	using CommonProfileModule.Profile.DigitalOutputSubparts;
	using CommonProfileModule.Profile.Linearization;
	using WendyBaseInterface.WendyProfile;
	using WendyBaseInterface.WendyProfil;
	using WendyProfileModule.Common;
	using diag = System.Diagnostics;

	/// <summary>
	/// Base class for all profile wrappers of wendy measurement types.
	/// </summary>
	[diag::DebuggerDisplay("DualChannel<{wrappedProfile.Input1.ProfilePartName},{wrappedProfile.Input2.ProfilePartName}>")]
	public abstract class AbstractDualChannelProfileWrapper<P> : AbstractUMProfileWrapper<P> where P : WendyMonitorDualProfile
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:AbstractDualChannelProfileWrapper"/> class.
		/// Used for identifying profile and function while calling remoting methods.
		/// </summary>
		/// <param name="profile">Specific profile.</param>
		public AbstractDualChannelProfileWrapper(P profile) : base(profile)
		{
		}

		/// <summary>
		/// Initializes the analog input parameters.
		/// </summary>
		protected virtual void InitAnalogInputParameters()
		{
			// The type checks are separate if-statements, not else-if, so each input is tested
			// against all three part types. An input that matches none of them, such as a part
			// with no function, registers no sensor input parameters here.
			if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
				InitSensorInput((wrappedProfile.Input1 as AbstractVibrationSingleChannelPart).SensorInput, "Input 1");
			if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
				InitSensorInput((wrappedProfile.Input2 as AbstractVibrationSingleChannelPart).SensorInput, "Input 2");

			// DistStat parts get the same "Input 1"/"Input 2" prefixes as vibration parts. The
			// names therefore depend only on the channel slot and not on the measurement type.
			if (wrappedProfile.Input1 is DistStatSingleChannelPart)
				InitSensorInput((wrappedProfile.Input1 as DistStatSingleChannelPart).SensorInput, "Input 1");
			if (wrappedProfile.Input2 is DistStatSingleChannelPart)
				InitSensorInput((wrappedProfile.Input2 as DistStatSingleChannelPart).SensorInput, "Input 2");

			// Eccentricity parts follow the same pattern. Their sensor input is reached through
			// the concrete type because the SensorInput property is read from each part class
			// separately.
			if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
				InitSensorInput((wrappedProfile.Input1 as EccentricitySingleChannelPart).SensorInput, "Input 1");
			if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
				InitSensorInput((wrappedProfile.Input2 as EccentricitySingleChannelPart).SensorInput, "Input 2");
		}

		/// <summary>
		/// One check against AbstractCommonSingleChannelPart covers every part derived from it.
		/// This method is private and not virtual, so subclasses cannot leave out the current
		/// output groups "Current output 1" and "Current output 2".
		/// </summary>
		private void InitAnalogOutputParameters()
		{
			if (wrappedProfile.Input1 is AbstractCommonSingleChannelPart)
				InitCurrentOutput((wrappedProfile.Input1 as AbstractCommonSingleChannelPart).AnalogOutput, "Current output 1");
			if (wrappedProfile.Input2 is AbstractCommonSingleChannelPart)
				InitCurrentOutput((wrappedProfile.Input2 as AbstractCommonSingleChannelPart).AnalogOutput, "Current output 2");
		}

		/// <summary>
		/// Which groups are registered depends on the analysis types that ValidAnalysis allows, not
		/// on the analysis currently selected. A part that allows both order and band analysis
		/// therefore exposes both sets of parameters even while only one of them is selected.
		/// </summary>
		private void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
		{
			// The getter returns the enum name through ToString, the setter turns a name back into
			// an AnalysisEnum through GetAnalysis, and the list function offers only the names
			// that ValidAnalysis allows. The same text format is used in both directions.
			AddSelectionParam(Prefix + ".SelectedAnalysis", p => avm.SelectedAnalysis.ToString(), (p, v) => avm.SelectedAnalysis = GetAnalysis(avm, v), p => GetValidAnalysisList(avm));

			if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
			{
				// All five order slots, Na to Ne, share one list from OrderList. Each setter maps
				// the chosen text back to an Order object of this analysis through GetOrder, so
				// only values present in analysis.Orders can be assigned.
				AddSelectionParam(Prefix + ".Na", p => avm.Na.Value.ToString(), (p, v) => avm.Na = GetOrder(avm, v), p => OrderList(avm));
				AddSelectionParam(Prefix + ".Nb", p => avm.Nb.Value.ToString(), (p, v) => avm.Nb = GetOrder(avm, v), p => OrderList(avm));
				AddSelectionParam(Prefix + ".Nc", p => avm.Nc.Value.ToString(), (p, v) => avm.Nc = GetOrder(avm, v), p => OrderList(avm));
				AddSelectionParam(Prefix + ".Nd", p => avm.Nd.Value.ToString(), (p, v) => avm.Nd = GetOrder(avm, v), p => OrderList(avm));
				AddSelectionParam(Prefix + ".Ne", p => avm.Ne.Value.ToString(), (p, v) => avm.Ne = GetOrder(avm, v), p => OrderList(avm));
			}

			// The PeakVue settings are plain typed parameters, not selections: a filter enum, a
			// waveform flag and a double measuring range.
			if (HasAnalysisType(avm, AnalysisEnum.PeakVueAnalysis.ToString()))
			{
				AddParam<PeakVueFilterEnum>(Prefix + ".SelectedPeakVueFilter", p => avm.SelectedPeakVueFilter, (p, v) => avm.SelectedPeakVueFilter = v);
				AddParam<bool>(Prefix + ".UsePeakVueWaveform", p => avm.UsePeakVueWaveform, (p, v) => avm.UsePeakVueWaveform = v);
				AddParam<double>(Prefix + ".PeakVueMeasuringRange", p => avm.PeakVueMeasuringRange, (p, v) => avm.PeakVueMeasuringRange = v);
			}

			// Band analysis and energy-in-band analysis share the same eight min/max band ranges
			// on the analysis view model. The ranges are registered once if either type is
			// allowed, which avoids registering the same sixteen names twice.
			if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
			{
				// Each band registers Max before Min. For example, Band1 becomes "Analysis
				// 1.Band1RangeMax" and "Analysis 1.Band1RangeMin", both float.
				AddParam<float>(Prefix + ".Band1RangeMax", p => avm.Band1RangeMax, (p, v) => avm.Band1RangeMax = v);
				AddParam<float>(Prefix + ".Band1RangeMin", p => avm.Band1RangeMin, (p, v) => avm.Band1RangeMin = v);
				AddParam<float>(Prefix + ".Band2RangeMax", p => avm.Band2RangeMax, (p, v) => avm.Band2RangeMax = v);
				AddParam<float>(Prefix + ".Band2RangeMin", p => avm.Band2RangeMin, (p, v) => avm.Band2RangeMin = v);
				AddParam<float>(Prefix + ".Band3RangeMax", p => avm.Band3RangeMax, (p, v) => avm.Band3RangeMax = v);
				AddParam<float>(Prefix + ".Band3RangeMin", p => avm.Band3RangeMin, (p, v) => avm.Band3RangeMin = v);
				AddParam<float>(Prefix + ".Band4RangeMax", p => avm.Band4RangeMax, (p, v) => avm.Band4RangeMax = v);
				AddParam<float>(Prefix + ".Band4RangeMin", p => avm.Band4RangeMin, (p, v) => avm.Band4RangeMin = v);
				AddParam<float>(Prefix + ".Band5RangeMax", p => avm.Band5RangeMax, (p, v) => avm.Band5RangeMax = v);
				AddParam<float>(Prefix + ".Band5RangeMin", p => avm.Band5RangeMin, (p, v) => avm.Band5RangeMin = v);
				AddParam<float>(Prefix + ".Band6RangeMax", p => avm.Band6RangeMax, (p, v) => avm.Band6RangeMax = v);
				AddParam<float>(Prefix + ".Band6RangeMin", p => avm.Band6RangeMin, (p, v) => avm.Band6RangeMin = v);
				AddParam<float>(Prefix + ".Band7RangeMax", p => avm.Band7RangeMax, (p, v) => avm.Band7RangeMax = v);
				AddParam<float>(Prefix + ".Band7RangeMin", p => avm.Band7RangeMin, (p, v) => avm.Band7RangeMin = v);
				AddParam<float>(Prefix + ".Band8RangeMax", p => avm.Band8RangeMax, (p, v) => avm.Band8RangeMax = v);
				AddParam<float>(Prefix + ".Band8RangeMin", p => avm.Band8RangeMin, (p, v) => avm.Band8RangeMin = v);
			}
		}

		/// <summary>
		/// Only vibration parts carry an analysis view model. DistStat and eccentricity inputs get
		/// no "Analysis 1"/"Analysis 2" parameters. A part whose valid list holds only "Inactive"
		/// is skipped completely.
		/// </summary>
		private void InitAnalysisParameters()
		{
			if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
			{
				AbstractAnalysisViewModel avm = (wrappedProfile.Input1 as AbstractVibrationSingleChannelPart).MeasurementViewModel.Analysis;
				if (HasValidAnalysis(avm))
				{
					InitAnalysis(avm, "Analysis 1");
				}
			}
			if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
			{
				AbstractAnalysisViewModel avm = (wrappedProfile.Input2 as AbstractVibrationSingleChannelPart).MeasurementViewModel.Analysis;
				if (HasValidAnalysis(avm))
				{
					InitAnalysis(avm, "Analysis 2");
				}
			}
		}

		/// <summary>
		/// The analysis argument is not used. Enum.Parse is case-sensitive, throws
		/// ArgumentException for an unknown name and also accepts a numeric string. For example,
		/// "2" parses to the enum value 2.
		/// </summary>
		private AnalysisEnum GetAnalysis(AbstractAnalysisViewModel analysis, String name)
		{
			return (AnalysisEnum)Enum.Parse(typeof(AnalysisEnum), name);
		}

		/// <summary>
		/// ValidAnalysis holds alternatives such as "^(0|2)$". TrimStart removes all leading '^'
		/// and '(' characters, TrimEnd removes all trailing ')' and '$', and Split('|') leaves
		/// {"0", "2"}. Each entry is then mapped to its AnalysisEnum name.
		/// </summary>
		private String[] GetValidAnalysisList(AbstractAnalysisViewModel analysis)
		{
			List<String> analysisTypes = new List<String>();
			// The list is parsed again on every call, with no caching. HasAnalysisType and
			// HasValidAnalysis therefore always reflect the current ValidAnalysis string,
			// including changes made after registration.
			foreach (var analysisType in analysis.ValidAnalysis.TrimStart(new[] { '^', '(' }).TrimEnd(new[] { ')', '$' }).Split('|'))
			{
				// Blank pieces are skipped, so an empty ValidAnalysis gives an empty array.
				// Convert.ToInt16 throws FormatException for a non-numeric piece, and Enum.GetName
				// returns null for a number with no named value.
				if (!String.IsNullOrWhiteSpace(analysisType))
					analysisTypes.Add(Enum.GetName(typeof(AnalysisEnum), Convert.ToInt16(analysisType)));
			}
			return analysisTypes.ToArray();
		}

		/// <summary>
		/// Determines whether the specified analysis type id in the constrains.
		/// </summary>
		/// <returns>true, if analysis type id in the constrains, false otherwise.</returns>
		/// <param name="analysis">Analysis.</param>
		/// <param name="type">Type.</param>
		protected bool HasAnalysisType(AbstractAnalysisViewModel analysis, String type)
		{
			// The comparison is against the enum names produced by GetValidAnalysisList. Callers
			// therefore pass AnalysisEnum.X.ToString() and not a display text.
			var list = GetValidAnalysisList(analysis);
			return list.Contains(type);
		}

		/// <summary>
		/// Determines whether analysis has valid orders or only an analysis inactive.
		/// </summary>
		/// <returns>true, if it has valid orders, false otherwise.</returns>
		/// <param name="analysis">Analysis.</param>
		protected bool HasValidAnalysis(AbstractAnalysisViewModel analysis)
		{
			// The result is false only when exactly one type is allowed and that type is
			// "Inactive". An empty list (length 0) returns true, and so does a list such as
			// {"Inactive", "BandAnalysis"}.
			var list = GetValidAnalysisList(analysis);
			return !(list.Length == 1 && list[0].Equals("Inactive"));
		}

		/// <summary>
		/// The text "1/2" stands for the Order whose Value is -1, which matches the text OrderList
		/// produces. Any other text goes through Convert.ToSingle with the current culture and must
		/// equal an existing Value exactly. First throws InvalidOperationException when nothing
		/// matches.
		/// </summary>
		private Order GetOrder(AbstractAnalysisViewModel analysis, String name)
		{
			if (name.Equals("1/2"))
			{
				return analysis.Orders.First(x => x.Value == (-1));
			}
			return analysis.Orders.First(x => x.Value == Convert.ToSingle(name));
		}

		/// <summary>
		/// The (int) cast truncates toward zero, so any Value from -1.9 up to -1 is listed as
		/// "1/2", while -0.5 becomes 0 and is listed as its number. The other values use float
		/// ToString, which depends on the current culture.
		/// </summary>
		private String[] OrderList(AbstractAnalysisViewModel analysis)
		{
			List<String> orders = new List<string>();
			foreach (var order in analysis.Orders)
			{
				if ((int)order.Value == (-1))
					orders.Add("1/2");
				else
					orders.Add(order.Value.ToString());
			}
			return orders.ToArray();
		}

		/// <summary>
		/// Gets the selected order and converts the profile string identifier to a command string identifier.
		/// </summary>
		/// <returns>Selected order.</returns>
		/// <param name="do_viewModel">Digital output.</param>
		/// <param name="name">selected order as command string identifier.</param>
		protected OrderSet GetPeakPhase_SelectedOrder(PeakPhaseDigitalOutputSubpartViewModel do_viewModel, String name)
		{
			// OrderNameId is the text that identifies an order for remote commands. An unknown
			// name makes First throw InvalidOperationException, so the selected order stays
			// unchanged.
			return do_viewModel.AvailableOrders.First(x => x.OrderNameId == name);
		}

		/// <summary>
		/// Gets the orders of the selected analysis type and converts the numerical values to the command string identifiers.
		/// </summary>
		/// <returns>Selected order list.</returns>
		/// <param name="do_viewModel">Digital output.</param>
		protected String[] GetPeakPhase_SelectedOrderList(PeakPhaseDigitalOutputSubpartViewModel do_viewModel)
		{
			// The list is rebuilt from AvailableOrders on every call. It therefore follows
			// whatever orders the digital output view model currently offers.
			return do_viewModel.AvailableOrders.Select(x => x.OrderNameId).ToArray();
		}

		/// <summary>
		/// Initializes the basic parameters.
		/// </summary>
		protected virtual void InitBasicParameters()
		{
			// Delegates to the base InitBasic with the profile's BasicSetting. Subclasses can
			// override this to change or drop the basic group.
			InitBasic(wrappedProfile.BasicSetting);
		}

		/// <summary>
		/// Initializes the digital input parameters.
		/// </summary>
		protected virtual void InitDigitalInputParameters()
		{
			// Delegates to the base InitDigitalInput with the profile's DigitalIn section.
			InitDigitalInput(wrappedProfile.DigitalIn);
		}

		/// <summary>
		/// The remote names do not always match the properties. For example, "&lt;prefix&gt;.Delay"
		/// reads and writes DelayTime. These eight names are shared by the vibration and
		/// eccentricity digital outputs.
		/// </summary>
		private void InitCommonSimpleThresholdVM(SimpleThresholdDigitalOutputSubpartViewModel stvm, string prefix)
		{
			this.AddParam<bool>(prefix + ".LimitSuppressionEnabled", p => stvm.LimitSuppressionEnabled, (p, v) => stvm.LimitSuppressionEnabled = v);
			this.AddParam<float>(prefix + ".Delay", p => stvm.DelayTime, (p, v) => stvm.DelayTime = v);
			this.AddParam<float>(prefix + ".Hysteresis", p => stvm.Hysteresis, (p, v) => stvm.Hysteresis = v);
			this.AddParam<float>(prefix + ".MultiplierValue", p => stvm.MultiplierValue, (p, v) => stvm.MultiplierValue = v);
			this.AddParam<bool>(prefix + ".EnableLatching", p => stvm.EnableLatching, (p, v) => stvm.EnableLatching = v);
			this.AddParam<bool>(prefix + ".FunctionEnabled", p => stvm.FunctionEnabled, (p, v) => stvm.FunctionEnabled = v);
			this.AddParam<float>(prefix + ".AlertAlarmThreshold", p => stvm.AlertAlarmThreshold, (p, v) => stvm.AlertAlarmThreshold = v);
			this.AddParam<float>(prefix + ".DangerAlarmThreshold", p => stvm.DangerAlarmThreshold, (p, v) => stvm.DangerAlarmThreshold = v);
		}

		/// <summary>
		/// The PeakVue names carry a "PeakVue" prefix. InitVibDigitalOutput registers the simple
		/// threshold group under the same prefix, and that group already uses
		/// LimitSuppressionEnabled and FunctionEnabled.
		/// </summary>
		private void InitPeakVueLimits(PeakVueLimitsDigitalOutputSubpartViewModel pl, string prefix)
		{
			this.AddParam<bool>(prefix + ".PeakVueLimitSuppressionEnabled", p => pl.LimitSuppressionEnabled, (p, v) => pl.LimitSuppressionEnabled = v);
			this.AddParam<bool>(prefix + ".PeakVueMonitoringEnabled", p => pl.FunctionEnabled, (p, v) => pl.FunctionEnabled = v);
			this.AddParam<float>(prefix + ".PeakVueAlertLimit", p => pl.AlertLimit, (p, v) => pl.AlertLimit = v);
			this.AddParam<float>(prefix + ".PeakVueDangerLimit", p => pl.DangerLimit, (p, v) => pl.DangerLimit = v);
		}

		/// <summary>
		/// Eight alert limits are registered, then eight danger limits, all float. The "Band"
		/// prefix keeps the names apart from the simple threshold and energy-in-band names under
		/// the same digital output prefix.
		/// </summary>
		private void InitBandLimits(BandLimitsDigitalOutputSubpartViewModel bl, string prefix)
		{
			this.AddParam<bool>(prefix + ".BandLimitSuppressionEnabled", p => bl.LimitSuppressionEnabled, (p, v) => bl.LimitSuppressionEnabled = v);
			this.AddParam<bool>(prefix + ".BandMonitoringEnabled", p => bl.FunctionEnabled, (p, v) => bl.FunctionEnabled = v);
			this.AddParam<float>(prefix + ".Band1AlertLimit", p => bl.Band1AlertLimit, (p, v) => bl.Band1AlertLimit = v);
			this.AddParam<float>(prefix + ".Band2AlertLimit", p => bl.Band2AlertLimit, (p, v) => bl.Band2AlertLimit = v);
			this.AddParam<float>(prefix + ".Band3AlertLimit", p => bl.Band3AlertLimit, (p, v) => bl.Band3AlertLimit = v);
			this.AddParam<float>(prefix + ".Band4AlertLimit", p => bl.Band4AlertLimit, (p, v) => bl.Band4AlertLimit = v);
			this.AddParam<float>(prefix + ".Band5AlertLimit", p => bl.Band5AlertLimit, (p, v) => bl.Band5AlertLimit = v);
			this.AddParam<float>(prefix + ".Band6AlertLimit", p => bl.Band6AlertLimit, (p, v) => bl.Band6AlertLimit = v);
			this.AddParam<float>(prefix + ".Band7AlertLimit", p => bl.Band7AlertLimit, (p, v) => bl.Band7AlertLimit = v);
			this.AddParam<float>(prefix + ".Band8AlertLimit", p => bl.Band8AlertLimit, (p, v) => bl.Band8AlertLimit = v);

			this.AddParam<float>(prefix + ".Band1DangerLimit", p => bl.Band1DangerLimit, (p, v) => bl.Band1DangerLimit = v);
			this.AddParam<float>(prefix + ".Band2DangerLimit", p => bl.Band2DangerLimit, (p, v) => bl.Band2DangerLimit = v);
			this.AddParam<float>(prefix + ".Band3DangerLimit", p => bl.Band3DangerLimit, (p, v) => bl.Band3DangerLimit = v);
			this.AddParam<float>(prefix + ".Band4DangerLimit", p => bl.Band4DangerLimit, (p, v) => bl.Band4DangerLimit = v);
			this.AddParam<float>(prefix + ".Band5DangerLimit", p => bl.Band5DangerLimit, (p, v) => bl.Band5DangerLimit = v);
			this.AddParam<float>(prefix + ".Band6DangerLimit", p => bl.Band6DangerLimit, (p, v) => bl.Band6DangerLimit = v);
			this.AddParam<float>(prefix + ".Band7DangerLimit", p => bl.Band7DangerLimit, (p, v) => bl.Band7DangerLimit = v);
			this.AddParam<float>(prefix + ".Band8DangerLimit", p => bl.Band8DangerLimit, (p, v) => bl.Band8DangerLimit = v);
		}

		/// <summary>
		/// This has the same layout as InitBandLimits but reads a separate view model. The names
		/// start with "EnergyInBand", so both groups can be registered under one prefix without
		/// name clashes.
		/// </summary>
		private void InitEnergyInBandLimits(EnergyInBandLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
		{
			this.AddParam<Boolean>(prefix + ".EnergyInBandLimitSuppressionEnabled", p => ebvm.LimitSuppressionEnabled, (p, v) => ebvm.LimitSuppressionEnabled = v);
			this.AddParam<Boolean>(prefix + ".EnergyInBandMonitoringEnabled", p => ebvm.FunctionEnabled, (p, v) => ebvm.FunctionEnabled = v);
			this.AddParam<float>(prefix + ".EnergyInBand1AlertLimit", p => ebvm.Band1AlertLimit, (p, v) => ebvm.Band1AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand2AlertLimit", p => ebvm.Band2AlertLimit, (p, v) => ebvm.Band2AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand3AlertLimit", p => ebvm.Band3AlertLimit, (p, v) => ebvm.Band3AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand4AlertLimit", p => ebvm.Band4AlertLimit, (p, v) => ebvm.Band4AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand5AlertLimit", p => ebvm.Band5AlertLimit, (p, v) => ebvm.Band5AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand6AlertLimit", p => ebvm.Band6AlertLimit, (p, v) => ebvm.Band6AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand7AlertLimit", p => ebvm.Band7AlertLimit, (p, v) => ebvm.Band7AlertLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand8AlertLimit", p => ebvm.Band8AlertLimit, (p, v) => ebvm.Band8AlertLimit = v);

			this.AddParam<float>(prefix + ".EnergyInBand1DangerLimit", p => ebvm.Band1DangerLimit, (p, v) => ebvm.Band1DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand2DangerLimit", p => ebvm.Band2DangerLimit, (p, v) => ebvm.Band2DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand3DangerLimit", p => ebvm.Band3DangerLimit, (p, v) => ebvm.Band3DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand4DangerLimit", p => ebvm.Band4DangerLimit, (p, v) => ebvm.Band4DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand5DangerLimit", p => ebvm.Band5DangerLimit, (p, v) => ebvm.Band5DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand6DangerLimit", p => ebvm.Band6DangerLimit, (p, v) => ebvm.Band6DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand7DangerLimit", p => ebvm.Band7DangerLimit, (p, v) => ebvm.Band7DangerLimit = v);
			this.AddParam<float>(prefix + ".EnergyInBand8DangerLimit", p => ebvm.Band8DangerLimit, (p, v) => ebvm.Band8DangerLimit = v);
		}

		/// <summary>
		/// Two order selections come first. Their values are OrderNameId texts, and their setters
		/// resolve through GetPeakPhase_SelectedOrder. Then come the suppression and monitoring
		/// flags and double thresholds for two peaks and two phases. Only the phases also carry a
		/// baseline.
		/// </summary>
		private void InitPeakPhaseLimits(PeakPhaseDigitalOutputSubpartViewModel ppvm, string prefix)
		{
			AddSelectionParam(prefix + ".SelectedOrder1", p => ppvm.SelectedOrder1.OrderNameId, (p, v) => ppvm.SelectedOrder1 = GetPeakPhase_SelectedOrder(ppvm, v), p => GetPeakPhase_SelectedOrderList(ppvm));
			AddSelectionParam(prefix + ".SelectedOrder2", p => ppvm.SelectedOrder2.OrderNameId, (p, v) => ppvm.SelectedOrder2 = GetPeakPhase_SelectedOrder(ppvm, v), p => GetPeakPhase_SelectedOrderList(ppvm));

			this.AddParam<bool>(prefix + ".PeakPhaseLimitSuppressionEnabled", p => ppvm.LimitSuppressionEnabled, (p, v) => ppvm.LimitSuppressionEnabled = v);
			this.AddParam<bool>(prefix + ".PeakPhaseMonitoringEnabled", p => ppvm.FunctionEnabled, (p, v) => ppvm.FunctionEnabled = v);

			this.AddParam<double>(prefix + ".Peak1AlertThreshold", p => ppvm.Peak1AlertThreshold, (p, v) => ppvm.Peak1AlertThreshold = v);
			this.AddParam<double>(prefix + ".Peak1DangerThreshold", p => ppvm.Peak1DangerThreshold, (p, v) => ppvm.Peak1DangerThreshold = v);
			this.AddParam<double>(prefix + ".Peak1Hysteresis", p => ppvm.Peak1Hysteresis, (p, v) => ppvm.Peak1Hysteresis = v);

			this.AddParam<double>(prefix + ".Peak2AlertThreshold", p => ppvm.Peak2AlertThreshold, (p, v) => ppvm.Peak2AlertThreshold = v);
			this.AddParam<double>(prefix + ".Peak2DangerThreshold", p => ppvm.Peak2DangerThreshold, (p, v) => ppvm.Peak2DangerThreshold = v);
			this.AddParam<double>(prefix + ".Peak2Hysteresis", p => ppvm.Peak2Hysteresis, (p, v) => ppvm.Peak2Hysteresis = v);

			this.AddParam<double>(prefix + ".Phase1AlertThreshold", p => ppvm.Phase1AlertThreshold, (p, v) => ppvm.Phase1AlertThreshold = v);
			this.AddParam<double>(prefix + ".Phase1DangerThreshold", p => ppvm.Phase1DangerThreshold, (p, v) => ppvm.Phase1DangerThreshold = v);
			this.AddParam<double>(prefix + ".Phase1Hysteresis", p => ppvm.Phase1Hysteresis, (p, v) => ppvm.Phase1Hysteresis = v);
			this.AddParam<double>(prefix + ".Phase1Baseline", p => ppvm.Phase1Baseline, (p, v) => ppvm.Phase1Baseline = v);

			this.AddParam<double>(prefix + ".Phase2AlertThreshold", p => ppvm.Phase2AlertThreshold, (p, v) => ppvm.Phase2AlertThreshold = v);
			this.AddParam<double>(prefix + ".Phase2DangerThreshold", p => ppvm.Phase2DangerThreshold, (p, v) => ppvm.Phase2DangerThreshold = v);
			this.AddParam<double>(prefix + ".Phase2Hysteresis", p => ppvm.Phase2Hysteresis, (p, v) => ppvm.Phase2Hysteresis = v);
			this.AddParam<double>(prefix + ".Phase2Baseline", p => ppvm.Phase2Baseline, (p, v) => ppvm.Phase2Baseline = v);
		}

		/// <summary>
		/// Initializes the analysis digital output of a specific channel part.
		/// </summary>
		/// <param name="vma">Analysis.</param>
		/// <param name="dma">Digital Output</param>
		/// <param name="prefix">Prefix prepended to the parameter identifier.</param>
		protected virtual void InitAnalysisDigitalOutput(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
		{
			// Band and energy-in-band are checked separately here, unlike in InitAnalysis, because
			// each has its own limit view model. Every allowed type adds its group under the same
			// prefix as the simple threshold.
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
		}

		/// <summary>
		/// Initializes the vibration digital output of a specific channel part, using simple threshold and analysis.
		/// </summary>
		/// <param name="input">Input.</param>
		/// <param name="prefix">Prefix prepended to the parameter identifier.</param>
		protected virtual void InitVibDigitalOutput(AbstractVibrationSingleChannelPart input, string prefix)
		{
			// The circuit mode travels as its Name. The setter throws InvalidOperationException
			// from First when the name is not in AvailableCircuitMode. The simple threshold group
			// is always registered, and analysis limits only when the analysis is not just
			// "Inactive".
			DigitalOutputViewModel dvm = input.DigitalOutputViewModel;
			AddSelectionParam(prefix + ".SelectedCircuitMode", p => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), p => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());

			InitCommonSimpleThresholdVM(dvm.getSimpleThresholdViewModel(), prefix);

			AbstractAnalysisViewModel avm = input.MeasurementViewModel.Analysis;
			if (HasValidAnalysis(avm))
			{
				InitAnalysisDigitalOutput(avm, dvm, prefix);
			}
		}

		/// <summary>
		/// Six names are the same as in InitCommonSimpleThresholdVM. The single alert/danger pair
		/// is replaced by separate positive and negative thresholds, which gives ten parameters in
		/// all.
		/// </summary>
		private void InitDistSimpleThresholdVM(DistStatDigitalOutputSubpartViewModel stvm, string prefix)
		{
			this.AddParam<bool>(prefix + ".LimitSuppressionEnabled", p => stvm.LimitSuppressionEnabled, (p, v) => stvm.LimitSuppressionEnabled = v);
			this.AddParam<float>(prefix + ".Delay", p => stvm.DelayTime, (p, v) => stvm.DelayTime = v);
			this.AddParam<float>(prefix + ".Hysteresis", p => stvm.Hysteresis, (p, v) => stvm.Hysteresis = v);
			this.AddParam<float>(prefix + ".MultiplierValue", p => stvm.MultiplierValue, (p, v) => stvm.MultiplierValue = v);
			this.AddParam<bool>(prefix + ".EnableLatching", p => stvm.EnableLatching, (p, v) => stvm.EnableLatching = v);
			this.AddParam<bool>(prefix + ".FunctionEnabled", p => stvm.FunctionEnabled, (p, v) => stvm.FunctionEnabled = v);
			this.AddParam<float>(prefix + ".PosAlertAlarmThreshold", p => stvm.PosAlertAlarmThreshold, (p, v) => stvm.PosAlertAlarmThreshold = v);
			this.AddParam<float>(prefix + ".PosDangerAlarmThreshold", p => stvm.PosDangerAlarmThreshold, (p, v) => stvm.PosDangerAlarmThreshold = v);
			this.AddParam<float>(prefix + ".NegAlertAlarmThreshold", p => stvm.NegAlertAlarmThreshold, (p, v) => stvm.NegAlertAlarmThreshold = v);
			this.AddParam<float>(prefix + ".NegDangerAlarmThreshold", p => stvm.NegDangerAlarmThreshold, (p, v) => stvm.NegDangerAlarmThreshold = v);
		}

		/// <summary>
		/// DistStat digital outputs have only a circuit mode and a threshold group, with no
		/// analysis limits.
		/// </summary>
		private void InitDistDigitalOutput(DistStatDigitalOutputViewModel dvm, string prefix)
		{
			AddSelectionParam(prefix + ".SelectedCircuitMode", p => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), p => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());

			InitDistSimpleThresholdVM(dvm.getSimpleThresholdViewModel(), prefix);
		}

		/// <summary>
		/// Eccentricity outputs use the common DigitalOutputViewModel but register only the circuit
		/// mode and the common simple threshold, never the analysis limits.
		/// </summary>
		private void InitEccDigitalOutput(DigitalOutputViewModel dvm, string prefix)
		{
			AddSelectionParam(prefix + ".SelectedCircuitMode", p => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), p => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());

			InitCommonSimpleThresholdVM(dvm.getSimpleThresholdViewModel(), prefix);
		}

		/// <summary>
		/// Initializes the digital outputs parameters.
		/// </summary>
		protected virtual void InitDigitalOutputsParameters()
		{
			// Digital output prefixes use two digits, "Digital Output 01" and "Digital Output 02",
			// while every other group uses a single digit such as "Input 1". Remote callers must
			// use these exact names.
			if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
			{
				InitVibDigitalOutput(wrappedProfile.Input1 as AbstractVibrationSingleChannelPart, "Digital Output 01");
			}
			if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
			{
				InitVibDigitalOutput(wrappedProfile.Input2 as AbstractVibrationSingleChannelPart, "Digital Output 02");
			}

			if (wrappedProfile.Input1 is DistStatSingleChannelPart)
			{
				InitDistDigitalOutput((wrappedProfile.Input1 as DistStatSingleChannelPart).DigitalOutputViewModel, "Digital Output 01");
			}
			if (wrappedProfile.Input2 is DistStatSingleChannelPart)
			{
				InitDistDigitalOutput((wrappedProfile.Input2 as DistStatSingleChannelPart).DigitalOutputViewModel, "Digital Output 02");
			}

			if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
			{
				InitEccDigitalOutput((wrappedProfile.Input1 as EccentricitySingleChannelPart).DigitalOutputViewModel, "Digital Output 01");
			}
			if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
			{
				InitEccDigitalOutput((wrappedProfile.Input2 as EccentricitySingleChannelPart).DigitalOutputViewModel, "Digital Output 02");
			}
		}

		/// <summary>
		/// The index can point past the end of the list. All 32 slots can be read even when fewer
		/// points exist. With three points, index 5 returns an empty string.
		/// </summary>
		private String GetLinearizationPoint(ObservableCollection<LinearizationPoint> points, byte idx)
		{
			if (idx < points.Count)
				return points[idx].ValuePair;
			else
				return "";
		}

		/// <summary>
		/// The value must be "voltage;position", for example "1.5;20" gives Voltage 1.5 and
		/// PositionInMm 20. Text without ';' is ignored without any error.
		/// </summary>
		private void SetLinearizationPoint(ObservableCollection<LinearizationPoint> points, byte idx, String value)
		{
			if (value.Contains(";"))
			{
				LinearizationPoint newPoint = new LinearizationPoint();
				// Both numbers are parsed before the old point is removed. If Convert.ToSingle
				// throws, the list stays as it is.
				newPoint.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
				// Everything after the first ';' is parsed as one number, so "1;2;3" makes
				// Convert.ToSingle throw. The current culture decides whether ',' or '.' is the
				// decimal separator.
				newPoint.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
				// An index inside the list replaces the point at that index. An index equal to
				// Count appends without renumbering. An index beyond Count makes Insert throw
				// ArgumentOutOfRangeException after parsing, so slots must be filled in order.
				if (idx < points.Count)
				{
					points.Remove(points[idx]);
					// LineNumber is one-based and is renumbered after removal, leaving a gap at
					// idx + 1, which the new point then takes at its insert position.
					byte i = 1;
					foreach (var point in points)
					{
						// With four points and idx 1, the point at index 1 is removed. The
						// remaining three get LineNumbers 1, 3 and 4. The new point then takes
						// number 2 at index 1, which gives 1, 2, 3, 4.
						point.LineNumber = i > idx ? i + 1 : i;
						i++;
					}
				}
				// Callers pass indices 0 to 31, so idx + 1 never exceeds 32 and the byte cast
				// cannot overflow.
				newPoint.LineNumber = (byte)(idx + 1);
				points.Insert(idx ,newPoint);
			}
		}

		/// <summary>
		/// Initializes the linearization points of a specific channel part.
		/// </summary>
		/// <param name="points">Points.</param>
		/// <param name="prefix">Prefix prepended to the parameter identifier.</param>
		protected void InitLinearizationPoints(ObservableCollection<LinearizationPoint> points, string prefix)
		{
			// There are 32 fixed slots. The names are one-based and two-digit, Point_01 to
			// Point_32, and map to zero-based indices 0 to 31. Each slot has a string getter and
			// setter, and the "voltage;position" text goes both ways.
			this.AddParam<String>(prefix + ".Point_01", p => GetLinearizationPoint(points, 0), (p, v) => SetLinearizationPoint(points, 0, v));
			this.AddParam<String>(prefix + ".Point_02", p => GetLinearizationPoint(points, 1), (p, v) => SetLinearizationPoint(points, 1, v));
			this.AddParam<String>(prefix + ".Point_03", p => GetLinearizationPoint(points, 2), (p, v) => SetLinearizationPoint(points, 2, v));
			this.AddParam<String>(prefix + ".Point_04", p => GetLinearizationPoint(points, 3), (p, v) => SetLinearizationPoint(points, 3, v));
			this.AddParam<String>(prefix + ".Point_05", p => GetLinearizationPoint(points, 4), (p, v) => SetLinearizationPoint(points, 4, v));
			this.AddParam<String>(prefix + ".Point_06", p => GetLinearizationPoint(points, 5), (p, v) => SetLinearizationPoint(points, 5, v));
			this.AddParam<String>(prefix + ".Point_07", p => GetLinearizationPoint(points, 6), (p, v) => SetLinearizationPoint(points, 6, v));
			this.AddParam<String>(prefix + ".Point_08", p => GetLinearizationPoint(points, 7), (p, v) => SetLinearizationPoint(points, 7, v));
			this.AddParam<String>(prefix + ".Point_09", p => GetLinearizationPoint(points, 8), (p, v) => SetLinearizationPoint(points, 8, v));
			this.AddParam<String>(prefix + ".Point_10", p => GetLinearizationPoint(points, 9), (p, v) => SetLinearizationPoint(points, 9, v));
			this.AddParam<String>(prefix + ".Point_11", p => GetLinearizationPoint(points, 10), (p, v) => SetLinearizationPoint(points, 10, v));
			this.AddParam<String>(prefix + ".Point_12", p => GetLinearizationPoint(points, 11), (p, v) => SetLinearizationPoint(points, 11, v));
			this.AddParam<String>(prefix + ".Point_13", p => GetLinearizationPoint(points, 12), (p, v) => SetLinearizationPoint(points, 12, v));
			this.AddParam<String>(prefix + ".Point_14", p => GetLinearizationPoint(points, 13), (p, v) => SetLinearizationPoint(points, 13, v));
			this.AddParam<String>(prefix + ".Point_15", p => GetLinearizationPoint(points, 14), (p, v) => SetLinearizationPoint(points, 14, v));
			this.AddParam<String>(prefix + ".Point_16", p => GetLinearizationPoint(points, 15), (p, v) => SetLinearizationPoint(points, 15, v));
			this.AddParam<String>(prefix + ".Point_17", p => GetLinearizationPoint(points, 16), (p, v) => SetLinearizationPoint(points, 16, v));
			this.AddParam<String>(prefix + ".Point_18", p => GetLinearizationPoint(points, 17), (p, v) => SetLinearizationPoint(points, 17, v));
			this.AddParam<String>(prefix + ".Point_19", p => GetLinearizationPoint(points, 18), (p, v) => SetLinearizationPoint(points, 18, v));
			this.AddParam<String>(prefix + ".Point_20", p => GetLinearizationPoint(points, 19), (p, v) => SetLinearizationPoint(points, 19, v));
			this.AddParam<String>(prefix + ".Point_21", p => GetLinearizationPoint(points, 20), (p, v) => SetLinearizationPoint(points, 20, v));
			this.AddParam<String>(prefix + ".Point_22", p => GetLinearizationPoint(points, 21), (p, v) => SetLinearizationPoint(points, 21, v));
			this.AddParam<String>(prefix + ".Point_23", p => GetLinearizationPoint(points, 22), (p, v) => SetLinearizationPoint(points, 22, v));
			this.AddParam<String>(prefix + ".Point_24", p => GetLinearizationPoint(points, 23), (p, v) => SetLinearizationPoint(points, 23, v));
			this.AddParam<String>(prefix + ".Point_25", p => GetLinearizationPoint(points, 24), (p, v) => SetLinearizationPoint(points, 24, v));
			this.AddParam<String>(prefix + ".Point_26", p => GetLinearizationPoint(points, 25), (p, v) => SetLinearizationPoint(points, 25, v));
			this.AddParam<String>(prefix + ".Point_27", p => GetLinearizationPoint(points, 26), (p, v) => SetLinearizationPoint(points, 26, v));
			this.AddParam<String>(prefix + ".Point_28", p => GetLinearizationPoint(points, 27), (p, v) => SetLinearizationPoint(points, 27, v));
			this.AddParam<String>(prefix + ".Point_29", p => GetLinearizationPoint(points, 28), (p, v) => SetLinearizationPoint(points, 28, v));
			this.AddParam<String>(prefix + ".Point_30", p => GetLinearizationPoint(points, 29), (p, v) => SetLinearizationPoint(points, 29, v));
			this.AddParam<String>(prefix + ".Point_31", p => GetLinearizationPoint(points, 30), (p, v) => SetLinearizationPoint(points, 30, v));
			this.AddParam<String>(prefix + ".Point_32", p => GetLinearizationPoint(points, 31), (p, v) => SetLinearizationPoint(points, 31, v));
		}

		/// <summary>
		/// Initializes the linearization parameters.
		/// </summary>
		public virtual void InitLinearizationParameters()
		{
			// Only DistStat and eccentricity parts have linearization tables, so vibration inputs
			// get no "Linearization" group. This method is public, unlike the other group
			// initializers.
			if (wrappedProfile.Input1 is DistStatSingleChannelPart)
			{
				InitLinearizationPoints((wrappedProfile.Input1 as DistStatSingleChannelPart).Linearization.Points, "Linearization 1");
			}
			if (wrappedProfile.Input2 is DistStatSingleChannelPart)
			{
				InitLinearizationPoints((wrappedProfile.Input2 as DistStatSingleChannelPart).Linearization.Points, "Linearization 2");
			}

			if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
			{
				InitLinearizationPoints((wrappedProfile.Input1 as EccentricitySingleChannelPart).Linearization.Points, "Linearization 1");
			}
			if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
			{
				InitLinearizationPoints((wrappedProfile.Input2 as EccentricitySingleChannelPart).Linearization.Points, "Linearization 2");
			}
		}

		/// <summary>
		/// Initializes the measurement of a specific channel part.
		/// </summary>
		/// <param name="mvm">Measurement</param>
		/// <param name="prefix">Prefix prepended to the parameter identifier.</param>
		protected void InitMeasurement(AbstractVibrationMeasurementViewModel mvm, string prefix)
		{
			// Vibration measurements expose the rotations per cycle as Int16. The remote name
			// "SubSpeed" maps to the property Subspeed. Evaluation and key source travel as
			// DisplayName texts.
			this.AddParam<Double>(prefix + ".LowerCutoffFrequency", p => mvm.LowerCutoffFrequency, (p, v) => mvm.LowerCutoffFrequency = v);
			this.AddParam<Double>(prefix + ".MeasuringRange", p => mvm.MeasuringRange, (p, v) => mvm.MeasuringRange = v);
			this.AddParam<Double>(prefix + ".NominalSpeed", p => mvm.NominalSpeed, (p, v) => mvm.NominalSpeed = v);
			this.AddParam<Double>(prefix + ".OverSpeed", p => mvm.OverSpeed, (p, v) => mvm.OverSpeed = v);
			this.AddParam<Int16>(prefix + ".RotationsPerCycleInstationary", p => mvm.RotationsPerCycleInstationary, (p, v) => mvm.RotationsPerCycleInstationary = v);
			this.AddParam<Int16>(prefix + ".RotationsPerCycleStationary", p => mvm.RotationsPerCycleStationary, (p, v) => mvm.RotationsPerCycleStationary = v);
			// Both selection setters look up DisplayName with First. An unknown text throws
			// InvalidOperationException and leaves the current selection unchanged.
			AddSelectionParam(prefix + ".SelectedEvaluation", p => mvm.SelectedEvaluation.DisplayName, (p, v) => mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v), p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
			AddSelectionParam(prefix + ".SelectedKeySource", p => mvm.SelectedKeySource.DisplayName, (p, v) => mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v), p => mvm.KeySources.Select(x => x.DisplayName).ToArray());
			this.AddParam<Double>(prefix + ".SpeedTolerance", p => mvm.SpeedTolerance, (p, v) => mvm.SpeedTolerance = v);
			this.AddParam<Double>(prefix + ".SubSpeed", p => mvm.Subspeed, (p, v) => mvm.Subspeed = v);
			this.AddParam<Double>(prefix + ".UpperCutoffFrequency", p => mvm.UpperCutoffFrequency, (p, v) => mvm.UpperCutoffFrequency = v);
		}

		/// <summary>
		/// Initializes the measurement of a specific channel part.
		/// </summary>
		/// <param name="mvm">Measurement.</param>
		/// <param name="prefix">Prefix prepended to the parameter identifier.</param>
		protected virtual void InitMeasurement(DistStatMeasurementViewModel mvm, string prefix)
		{
			// The DistStat variant adds geometric factor, shift and invert. Its name "Geometric
			// factor" contains a space, so remote callers must send "Measurement 1.Geometric
			// factor" exactly.
			AddSelectionParam(prefix + ".SelectedEvaluation", p => mvm.SelectedEvaluation.DisplayName, (p, v) => mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v), p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
			AddSelectionParam(prefix + ".SelectedKeySource", p => mvm.SelectedKeySource.DisplayName, (p, v) => mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v), p => mvm.KeySources.Select(x => x.DisplayName).ToArray());

			this.AddParam<Double>(prefix + ".LowerCutoffFrequency", p => mvm.LowerCutoffFrequency, (p, v) => mvm.LowerCutoffFrequency = v);
			this.AddParam<float>(prefix + ".Geometric factor", p => mvm.GeometricFactor, (p, v) => mvm.GeometricFactor = v);
			this.AddParam<Double>(prefix + ".NominalSpeed", p => mvm.NominalSpeed, (p, v) => mvm.NominalSpeed = v);
			this.AddParam<Double>(prefix + ".OverSpeed", p => mvm.OverSpeed, (p, v) => mvm.OverSpeed = v);
			this.AddParam<float>(prefix + ".Shift", p => mvm.Shift, (p, v) => mvm.Shift = v);
			this.AddParam<bool>(prefix + ".ShiftAffectsMeasuringRange", p => mvm.ShiftAffectsMeasuringRange, (p, v) => mvm.ShiftAffectsMeasuringRange = v);
			this.AddParam<bool>(prefix + ".Invert", p => mvm.Invert, (p, v) => mvm.Invert = v);
			this.AddParam<Double>(prefix + ".SpeedTolerance", p => mvm.SpeedTolerance, (p, v) => mvm.SpeedTolerance = v);
			this.AddParam<Double>(prefix + ".SubSpeed", p => mvm.SubSpeed, (p, v) => mvm.SubSpeed = v);
			this.AddParam<Double>(prefix + ".UpperCutoffFrequency", p => mvm.UpperCutoffFrequency, (p, v) => mvm.UpperCutoffFrequency = v);
		}

		/// <summary>
		/// Initializes the measurement of a specific channel part.
		/// </summary>
		/// <param name="mvm">Measurement.</param>
		/// <param name="prefix">Prefix prepended to the parameter identifier.</param>
		protected void InitMeasurement(EccentricityMeasurementViewModel mvm, string prefix)
		{
			// The eccentricity remote names "Begin", "End" and "Shift" map to MeasuringBegin,
			// MeasuringEnd and MeasuringShift, all as doubles.
			AddSelectionParam(prefix + ".SelectedEvaluation", p => mvm.SelectedEvaluation.DisplayName, (p, v) => mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v), p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
			AddSelectionParam(prefix + ".SelectedKeySource", p => mvm.SelectedKeySource.DisplayName, (p, v) => mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v), p => mvm.KeySources.Select(x => x.DisplayName).ToArray());

			this.AddParam<Double>(prefix + ".LowerCutoffFrequency", p => mvm.LowerCutoffFrequency, (p, v) => mvm.LowerCutoffFrequency = v);
			this.AddParam<Double>(prefix + ".NominalSpeed", p => mvm.NominalSpeed, (p, v) => mvm.NominalSpeed = v);
			this.AddParam<Double>(prefix + ".Begin", p => mvm.MeasuringBegin, (p, v) => mvm.MeasuringBegin = v);
			this.AddParam<Double>(prefix + ".End", p => mvm.MeasuringEnd, (p, v) => mvm.MeasuringEnd = v);
			this.AddParam<Double>(prefix + ".Shift", p => mvm.MeasuringShift, (p, v) => mvm.MeasuringShift = v);
			this.AddParam<Double>(prefix + ".OverSpeed", p => mvm.OverSpeed, (p, v) => mvm.OverSpeed = v);
			this.AddParam<Double>(prefix + ".SpeedTolerance", p => mvm.SpeedTolerance, (p, v) => mvm.SpeedTolerance = v);
			this.AddParam<Double>(prefix + ".SubSpeed", p => mvm.SubSpeed, (p, v) => mvm.SubSpeed = v);
			this.AddParam<Double>(prefix + ".UpperCutoffFrequency", p => mvm.UpperCutoffFrequency, (p, v) => mvm.UpperCutoffFrequency = v);
		}

		/// <summary>
		/// Initializes the measurement parameters.
		/// </summary>
		protected virtual void InitMeasurementParameters()
		{
			// The InitMeasurement overload is picked at compile time from the declared type of
			// each part's MeasurementViewModel. Each part type therefore reaches its own parameter
			// set under the shared "Measurement 1"/"Measurement 2" prefix.
			if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
			{
				InitMeasurement((wrappedProfile.Input1 as AbstractVibrationSingleChannelPart).MeasurementViewModel, "Measurement 1");
			}
			if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
			{
				InitMeasurement((wrappedProfile.Input2 as AbstractVibrationSingleChannelPart).MeasurementViewModel, "Measurement 2");
			}

			if (wrappedProfile.Input1 is DistStatSingleChannelPart)
			{
				InitMeasurement((wrappedProfile.Input1 as DistStatSingleChannelPart).MeasurementViewModel, "Measurement 1");
			}
			if (wrappedProfile.Input2 is DistStatSingleChannelPart)
			{
				InitMeasurement((wrappedProfile.Input2 as DistStatSingleChannelPart).MeasurementViewModel, "Measurement 2");
			}

			if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
			{
				InitMeasurement((wrappedProfile.Input1 as EccentricitySingleChannelPart).MeasurementViewModel, "Measurement 1");
			}
			if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
			{
				InitMeasurement((wrappedProfile.Input2 as EccentricitySingleChannelPart).MeasurementViewModel, "Measurement 2");
			}
		}

		/// <summary>
		/// Initializes the run up/run down parameters.
		/// </summary>
		protected virtual void InitRunUpRunDownParameters()
		{
			// Run-up/run-down groups are registered for vibration and DistStat parts only.
			// Eccentricity inputs get no run-up/run-down parameters here.
			if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart)
			{
				InitRunUpRunDownVM((wrappedProfile.Input1 as AbstractVibrationSingleChannelPart).MeasurementViewModel.RunUpDown, "Run-up/run-down 1");
			}
			if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart)
			{
				InitRunUpRunDownVM((wrappedProfile.Input2 as AbstractVibrationSingleChannelPart).MeasurementViewModel.RunUpDown, "Run-up/run-down 2");
			}

			if (wrappedProfile.Input1 is DistStatSingleChannelPart)
			{
				InitRunUpRunDownVM((wrappedProfile.Input1 as DistStatSingleChannelPart).MeasurementViewModel.RunUpDown, "Run-up/run-down 1");
			}
			if (wrappedProfile.Input2 is DistStatSingleChannelPart)
			{
				InitRunUpRunDownVM((wrappedProfile.Input2 as DistStatSingleChannelPart).MeasurementViewModel.RunUpDown, "Run-up/run-down 2");
			}

		}

		/// <inheritdoc/>
		protected override void InitParameter()
		{
			// The steps run in this fixed order. The virtual steps can be overridden by subclasses
			// to add or drop groups. InitAnalysisParameters and InitAnalogOutputParameters are
			// private and run for every subclass.
			InitAnalogInputParameters();
			InitBasicParameters();
			InitDigitalInputParameters();
			InitAnalysisParameters();
			InitDigitalOutputsParameters();
			InitMeasurementParameters();
			InitLinearizationParameters();
			InitAnalogOutputParameters();
			InitRunUpRunDownParameters();
		}

		/// <inheritdoc/>
		public override String GetProfileName()
		{
			// The names are read inside the delegate given to DoInGUISync, and the resulting
			// string is returned. With ProfileName "P" and measurement names "A" and "B", the
			// result is "P<A, B>".
			return DoInGUISync<String>(() => String.Format("{0}<{1}, {2}>", wrappedProfile.ProfileName, GetMeasurementName(wrappedProfile.Input1), GetMeasurementName(wrappedProfile.Input2)));
		}

		/// <summary>
		/// Gets the name of the measurement in a specific channel part.
		/// </summary>
		/// <returns>Name of the measurement</returns>
		/// <param name="singleChannel">Channel Part</param>
		public virtual String GetMeasurementName(AbstractSingleChannelPart singleChannel)
		{
			// The first matching part type wins. A null channel or a part of another type falls
			// through to "not defined".
			if (singleChannel is AbstractVibrationSingleChannelPart)
				return ((singleChannel as AbstractVibrationSingleChannelPart).MeasurementViewModel).MeasurementDisplayName;
			if (singleChannel is DistStatSingleChannelPart)
				return ((singleChannel as DistStatSingleChannelPart).MeasurementViewModel).MeasurementDisplayName;
			if (singleChannel is EccentricitySingleChannelPart)
				return ((singleChannel as EccentricitySingleChannelPart).MeasurementViewModel).MeasurementDisplayName;
			if (singleChannel is CommonProfileModule.Profile.Dual.NoFunction.NoFunctionSingleChannelPart)
				return ((singleChannel as CommonProfileModule.Profile.Dual.NoFunction.NoFunctionSingleChannelPart).MeasurementViewModel).MeasurementDisplayName;

			return "not defined";
		}

		/// <summary>
		/// The three overloads have the same body. AnalogOutput and MeasurementViewModel are
		/// reached through each concrete part type, and overload resolution picks the matching one
		/// from the cast in SetDefaults.
		/// </summary>
		private void SetDefaultValues(AbstractVibrationSingleChannelPart chPart)
		{
			chPart.AnalogOutput.SetCustomSettings("^Output$", true);
			chPart.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
		}

		private void SetDefaultValues(DistStatSingleChannelPart chPart)
		{
			chPart.AnalogOutput.SetCustomSettings("^Output$", true);
			chPart.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
		}

		private void SetDefaultValues(EccentricitySingleChannelPart chPart)
		{
			chPart.AnalogOutput.SetCustomSettings("^Output$", true);
			chPart.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
		}

		/// <summary>
		/// Sets the profiles default values.
		/// </summary>
		/// <param name="profile">Profile.</param>
		protected override void SetDefaults(P profile)
		{
			// This works on the profile argument, not on wrappedProfile. An input that matches
			// none of the three types keeps its settings unchanged.
			if (profile.Input1 is AbstractVibrationSingleChannelPart)
				SetDefaultValues(profile.Input1 as AbstractVibrationSingleChannelPart);
			if (profile.Input2 is AbstractVibrationSingleChannelPart)
				SetDefaultValues(profile.Input2 as AbstractVibrationSingleChannelPart);

			if (profile.Input1 is DistStatSingleChannelPart)
				SetDefaultValues(profile.Input1 as DistStatSingleChannelPart);
			if (profile.Input2 is DistStatSingleChannelPart)
				SetDefaultValues(profile.Input2 as DistStatSingleChannelPart);

			if (profile.Input1 is EccentricitySingleChannelPart)
				SetDefaultValues(profile.Input1 as EccentricitySingleChannelPart);
			if (profile.Input2 is EccentricitySingleChannelPart)
				SetDefaultValues(profile.Input2 as EccentricitySingleChannelPart);
		}

		/// <summary>
		/// Checks the profile channels.
		/// </summary>
		/// <param name="profileChannel">Profile channel.</param>
		/// <param name="idx">Id.</param>
		public void CheckProfileChannel(AbstractSingleChannelPart profileChannel, String idx)
		{
			// Precondition: the channel must derive from AbstractCommonSingleChannelPart. The
			// direct cast throws InvalidCastException otherwise, and a null channel throws
			// NullReferenceException on AnalogOutput. The label passed to CheckData matches the
			// analog output prefix used at registration.
			CheckData(((AbstractCommonSingleChannelPart)profileChannel).AnalogOutput, String.Format("Current output {0}", idx));
			if (profileChannel is AbstractVibrationSingleChannelPart)
			{
				// The labels such as "Input 1" and "Measurement 1" match the prefixes used in
				// registration. Vibration parts have no linearization check because they have no
				// linearization table.
				CheckData((profileChannel as AbstractVibrationSingleChannelPart).SensorInput, String.Format("Input {0}", idx));
				CheckProfile_DigitalOutput((profileChannel as AbstractVibrationSingleChannelPart).DigitalOutputViewModel);
				CheckData((profileChannel as AbstractVibrationSingleChannelPart).MeasurementViewModel, String.Format("Measurement {0}", idx));
			}
			if (profileChannel is DistStatSingleChannelPart)
			{
				CheckData((profileChannel as DistStatSingleChannelPart).SensorInput, String.Format("Input {0}", idx));
				// DistStat parts pass a DistStatDigitalOutputViewModel. Overload resolution
				// therefore picks the overload that checks only the simple threshold value list.
				CheckProfile_DigitalOutput((profileChannel as DistStatSingleChannelPart).DigitalOutputViewModel);
				CheckData((profileChannel as DistStatSingleChannelPart).Linearization, String.Format("Linearization {0}", idx));
				CheckData((profileChannel as DistStatSingleChannelPart).MeasurementViewModel, String.Format("Measurement {0}", idx));
			}
			if (profileChannel is EccentricitySingleChannelPart)
			{
				CheckData((profileChannel as EccentricitySingleChannelPart).SensorInput, String.Format("Input {0}", idx));
				CheckProfile_DigitalOutput((profileChannel as EccentricitySingleChannelPart).DigitalOutputViewModel);
				CheckData((profileChannel as EccentricitySingleChannelPart).Linearization, String.Format("Linearization {0}", idx));
				CheckData((profileChannel as EccentricitySingleChannelPart).MeasurementViewModel, String.Format("Measurement {0}", idx));
			}
		}

		private void CheckProfile_AnalogOutput(WendyProfileModule.Output.AnalogOutputViewModel mv)
		{
		}

		private void CheckProfile_DigitalOutput(DigitalOutputViewModel mv)
		{
			// Each ?. chain gives null instead of throwing when the view model or a subpart is
			// missing. The result is passed to CheckData in either case, and the view model itself
			// is checked last under "Digital Output".
			CheckData(mv?.getEnergyInBandLimitsViewModel()?.ValueListViewModel);
			CheckData(mv?.getBandLimitsViewModel()?.ValueListViewModel);
			CheckData(mv?.getPeakPhaseViewModel()?.ValueListViewModel);
			CheckData(mv?.getPeakVueLimitsViewModel()?.ValueListViewModel);
			CheckData(mv?.getSimpleThresholdViewModel()?.ValueListViewModel);
			CheckData(mv, "Digital Output");
		}

		private void CheckProfile_DigitalOutput(DistStatDigitalOutputViewModel mv)
		{
			CheckData(mv?.getSimpleThresholdViewModel().ValueListViewModel);
		}

		/// <inheritdoc/>
		protected override void CheckProfile(P wp)
		{
			// Basic settings and digital input are checked first, then both channels. The index
			// texts "1" and "2" produce labels such as "Input 2" and "Measurement 2".
			CheckData(wp.BasicSetting, "Basic");
			CheckData(wp.DigitalIn, "Digital Input");
			
			CheckProfileChannel(wp.Input1, "1");
			CheckProfileChannel(wp.Input2, "2");
		}
	}
}
