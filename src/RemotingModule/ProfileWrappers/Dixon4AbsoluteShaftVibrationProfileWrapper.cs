/*
 * Exposes an absolute shaft vibration device profile as a flat set of named parameters. Each
 * registration pairs a dotted string key with a getter and a setter lambda that read and write a
 * view model inside the wrapped profile; selection parameters also supply a function that lists
 * the allowed string values. InitParameter runs the group initializers in a fixed order. Which
 * analysis keys exist depends on each analysis view model's ValidAnalysis pattern, which
 * GetValidAnalysisList parses into enum names. Order selections are translated between display
 * strings and numeric values, with 0 for "Disabled", -1 for "1/2" and -2 for "1/3".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.Linearization;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using RemotingModule.ProfileWrappers.Abstracts;
using log4net;
using WendyBaseInterface.WendyProfile;
using CommonDAVFramework;

namespace RemotingModule.ProfileWrappers
{
  /// <summary>
  /// Every member casts wrappedProfile or the passed profile to AbsoluteShaftVibrationProfile with
  /// `as`, so the wrapped profile must be of that type or member access throws a
  /// NullReferenceException.
  /// </summary>
  public class Dixon4AbsoluteShaftVibrationProfileWrapper : AbstractDixonUMProfileWrapper<Dixon4AbsoluteShaftVibrationProfile>
  {

    #region ●●●●● constructor ●●●●●

    /// <summary>
    /// Holds no state of its own; the profile goes to the base class, which exposes it as
    /// wrappedProfile.
    /// </summary>
    public Dixon4AbsoluteShaftVibrationProfileWrapper(Dixon4AbsoluteShaftVibrationProfile profile) : base(profile)
    {

    }

    #endregion ●●●●● constructor ●●●●●

    /// <summary>
    /// Registers both sensor inputs through the base helper, labelled "Input 1" and "Input 2";
    /// virtual so a derived wrapper can replace the input set.
    /// </summary>
    protected virtual void InitAnalogInputParameters()
    {
      InitSensorInput((wrappedProfile as AbsoluteShaftVibrationProfile).Input1, "Input 1");
      InitSensorInput((wrappedProfile as AbsoluteShaftVibrationProfile).Input2, "Input 2");
    }

    /// <summary>
    /// Both current outputs go through the same base helper with the flag set to true; only the
    /// label differs.
    /// </summary>
    private void InitAnalogOutputParameters()
    {
      InitCurrentOutput((wrappedProfile as AbsoluteShaftVibrationProfile).CurrentOut1, "Current output 1", true);
      InitCurrentOutput((wrappedProfile as AbsoluteShaftVibrationProfile).CurrentOut2, "Current output 2", true);
    }

    protected virtual void InitBasicParameters()
    {
      InitBasic((wrappedProfile as AbsoluteShaftVibrationProfile).BasicModel, true);
    }

    protected virtual void InitDigitalInputParameters()
    {
      InitDigitalInput((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalInPins, true);
    }

    /// <summary>
    /// Registers seven keys under the prefix, for example "Alarm limit 01.AlertDelay" for
    /// AlertDelayTime. The lambdas ignore p and use the captured stvm, so each key stays bound to
    /// the instance passed here.
    /// </summary>
    private void InitCommonSimpleThresholdVM(MultiThresholdDigitalOutputSubpartViewModel stvm, string prefix)
    {
      AddParam<bool>(
        prefix + ".LimitSuppressionEnabled",
        p => stvm.LimitSuppressionEnabled,
        (p, v) => stvm.LimitSuppressionEnabled = v);

      AddParam<float>(
        prefix + ".AlertDelay",
        p => stvm.AlertDelayTime,
        (p, v) => stvm.AlertDelayTime = v);

      AddParam<float>(
        prefix + ".DangerDelay",
        p => stvm.DangerDelayTime,
        (p, v) => stvm.DangerDelayTime = v);

      AddParam<float>(
        prefix + ".Hysteresis",
        p => stvm.Hysteresis,
        (p, v) => stvm.Hysteresis = v);

      AddParam<float>(
        prefix + ".MultiplierValue",
        p => stvm.MultiplierValue,
        (p, v) => stvm.MultiplierValue = v);

      AddParam<bool>(
        prefix + ".EnableLatching",
        p => stvm.EnableLatching,
        (p, v) => stvm.EnableLatching = v);

      AddParam<bool>(
        prefix + ".FunctionEnabled",
        p => stvm.FunctionEnabled,
        (p, v) => stvm.FunctionEnabled = v);
    }

    /// <summary>
    /// Forwards the output's multi-threshold sub view model to the shared threshold registration,
    /// so the keys get the same names as any other threshold group.
    /// </summary>
    private void InitDigitalOutput(DigitalOutputViewModel dvm, string prefix)
    {
      InitCommonSimpleThresholdVM(dvm.getMultiThresholdViewModel(), prefix);
    }

    /// <summary>
    /// Both outputs get multi-threshold keys, but only output 2 gets gap voltage keys. The gap keys
    /// share the "Alarm limit 02" prefix and are told apart from the threshold keys by "Gap" in
    /// their names.
    /// </summary>
    protected virtual void InitAlarmLimitsParameters()
    {
      InitMultiThresholdVM((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", false);
      InitMultiThresholdVM((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", false);
      InitGapLimits((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOut2.getGapVoltageViewModel(), "Alarm limit 02");
    }

    /// <summary>
    /// Maps the view model's "Treshold" properties to "...Limit" keys and exposes FunctionEnabled
    /// as GapMonitoringEnabled. All seven lambdas close over gvvm rather than reading from p.
    /// </summary>
    private void InitGapLimits(GapVoltageDigitalOutputSubpartViewModel gvvm, string prefix)
    {
      AddParam<bool>(
        prefix + ".GapLimitSuppressionEnabled",
        p => gvvm.LimitSuppressionEnabled,
        (p, v) => gvvm.LimitSuppressionEnabled = v);

      AddParam<bool>(
        prefix + ".GapMonitoringEnabled",
        p => gvvm.FunctionEnabled,
        (p, v) => gvvm.FunctionEnabled = v);

      AddParam<float>(
        prefix + ".GapLowerAlertLimit",
        p => gvvm.LowerAlertGapVoltageTreshold,
        (p, v) => gvvm.LowerAlertGapVoltageTreshold = v);

      AddParam<float>(
        prefix + ".GapLowerDangerLimit",
        p => gvvm.LowerDangerGapVoltageTreshold,
        (p, v) => gvvm.LowerDangerGapVoltageTreshold = v);

      AddParam<float>(
        prefix + ".GapUpperAlertLimit",
        p => gvvm.UpperAlertGapVoltageTreshold,
        (p, v) => gvvm.UpperAlertGapVoltageTreshold = v);

      AddParam<float>(
        prefix + ".GapUpperDangerLimit",
        p => gvvm.UpperDangerGapVoltageTreshold,
        (p, v) => gvvm.UpperDangerGapVoltageTreshold = v);

      AddParam<float>(
        prefix + ".GapHysteresis",
        p => gvvm.Hysteresis,
        (p, v) => gvvm.Hysteresis = v);
    }

    /// <summary>
    /// All four calls use the same DigitalOutputMapping. Gap outputs are registered only for
    /// Channel2, using that channel's measurement parts.
    /// </summary>
    protected virtual void InitDigitalOutputsParameters()
    {
      InitCombinedMeasurementDigitalOutputs((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOutputMapping);
      InitCombinedAnalysisDigitalOutputs((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOutputMapping);
      InitGapDigitalOutputs((wrappedProfile as AbsoluteShaftVibrationProfile)?.Measurement.Channel2Parts, (wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOutputMapping, CommonDeviceInterface.Profile.ChannelEnum.Channel2);
      InitDigitalOutputMapping((wrappedProfile as AbsoluteShaftVibrationProfile).DigitalOutputMapping);
    }

    /// <summary>
    /// Unlike the threshold groups, these lambdas cast p on each call, so they resolve against
    /// whatever profile is passed in at get or set time.
    /// </summary>
    private void InitMeasurementParameters()
    {
      // The setter and the value list cast Measurement to the Dixon2 measurement view model to
      // reach AvailableEvaluations. Measurement must be of that type, and a display name with no
      // match makes First throw InvalidOperationException.
      AddSelectionParam(
        "Measurement.SelectedEvaluation",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.SelectedEvaluation.DisplayName,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.SelectedEvaluation = ((p as AbsoluteShaftVibrationProfile).Measurement as BrinoLia.ProfileDixon.AbsoluteShaftVibration.Dixon2AbsoluteShaftVibrationMeasurementViewModel).AvailableEvaluations.First(x => x.DisplayName == v),
        p => ((p as AbsoluteShaftVibrationProfile).Measurement as BrinoLia.ProfileDixon.AbsoluteShaftVibration.Dixon2AbsoluteShaftVibrationMeasurementViewModel).AvailableEvaluations.Select(x => x.DisplayName).ToArray());

      // The allowed names come from KeySources and the setter searches the same collection, so any
      // listed name resolves; an unlisted one throws in First.
      AddSelectionParam(
          "Measurement.SelectedKeySource",
          p => (p as AbsoluteShaftVibrationProfile).Measurement.SelectedKeySource.DisplayName,
          (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.SelectedKeySource = (p as AbsoluteShaftVibrationProfile).Measurement.KeySources.First(x => x.DisplayName == v),
          p => (p as AbsoluteShaftVibrationProfile).Measurement.KeySources.Select(x => x.DisplayName).ToArray());


      AddParam<string>(
        "Measurement.PointId",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.PointId,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.PointId = v);


      // Measuring range and the speed values below are plain double pass-throughs; no range checks
      // are made here.
      AddParam<double>(
        "Measurement.MeasuringRange",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.MeasuringRange,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.MeasuringRange = v);

      AddParam<double>(
        "Measurement.NominalSpeed",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.NominalSpeed,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.NominalSpeed = v);

      AddParam<double>(
        "Measurement.SubSpeed",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.SubSpeed,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.SubSpeed = v);

      AddParam<double>(
        "Measurement.OverSpeed",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.OverSpeed,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.OverSpeed = v);

      AddParam<double>(
        "Measurement.SpeedTolerance",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.SpeedTolerance,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.SpeedTolerance = v);

      // The rotations-per-cycle values are shorts, so the parameter layer must convert to short
      // before setting.
      AddParam<short>(
        "Measurement.RotationsPerCycleStationary",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.RotationsPerCycleStationary,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.RotationsPerCycleStationary = v);

      AddParam<short>(
        "Measurement.RotationsPerCycleInstationary",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.RotationsPerCycleInstationary,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.RotationsPerCycleInstationary = v);

      AddParam<double>(
        "Measurement.Sensor1Damping",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.Sensor1Damping,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.Sensor1Damping = v);

      AddParam<double>(
        "Measurement.Sensor1CutoffFrequency",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.Sensor1CutoffFrequency,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.Sensor1CutoffFrequency = v);

      // Allowed names come from the base GetTimeWindowList, but the setter searches
      // AvailableTimeWindows. The two must agree on display names, or a listed name throws in
      // First.
      AddSelectionParam(
        "Measurement.TimeWindow",
        p => (p as AbsoluteShaftVibrationProfile).Measurement.SelectedTimeWindow.DisplayName,
        (p, v) => (p as AbsoluteShaftVibrationProfile).Measurement.SelectedTimeWindow = (p as AbsoluteShaftVibrationProfile).Measurement.AvailableTimeWindows.First(x => x.DisplayName == v),
        p => GetTimeWindowList());
    }

    /// <summary>
    /// Analysis keys are registered before analysis output limits, and both read ValidAnalysis as
    /// it stands when this runs. Changing the valid analyses afterwards does not add or remove keys
    /// through this code.
    /// </summary>
    protected override void InitParameter()
    {
      InitBasicParameters();
      InitAnalogInputParameters();
      InitDigitalInputParameters();

      InitAlarmLimitsParameters();
      InitMeasurementParameters();
      InitAnalysisParameters();
      InitAnalysisOutputParameters();

      InitAnalogOutputParameters();
      InitDigitalOutputsParameters();
    }

    /// <summary>
    /// SelectedAnalysis is shown as its enum name and parsed back by GetAnalysis. The other keys
    /// are gated by the analysis types the pattern allows, and every lambda closes over avm.
    /// </summary>
    protected virtual void InitAnalysis(AbstractAnalysisViewModel avm, String Prefix)
    {
      AddSelectionParam(
        Prefix + ".SelectedAnalysis",
        p => avm.SelectedAnalysis.ToString(),
        (p, v) => avm.SelectedAnalysis = GetAnalysis(avm, v),
        p => GetValidAnalysisList(avm));

      // The five order slots Na to Ne share one value list, built by OrderList, and resolve
      // through GetOrder.
      if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
      {
        AddSelectionParam(
          Prefix + ".Na",
          p => avm.Na.Value.ToString(),
          (p, v) => avm.Na = GetOrder(avm, v),
          p => OrderList(avm));

        AddSelectionParam(
          Prefix + ".Nb",
          p => avm.Nb.Value.ToString(),
          (p, v) => avm.Nb = GetOrder(avm, v),
          p => OrderList(avm));

        AddSelectionParam(
          Prefix + ".Nc",
          p => avm.Nc.Value.ToString(),
          (p, v) => avm.Nc = GetOrder(avm, v),
          p => OrderList(avm));

        AddSelectionParam(
          Prefix + ".Nd",
          p => avm.Nd.Value.ToString(),
          (p, v) => avm.Nd = GetOrder(avm, v),
          p => OrderList(avm));

        AddSelectionParam(
          Prefix + ".Ne",
          p => avm.Ne.Value.ToString(),
          (p, v) => avm.Ne = GetOrder(avm, v),
          p => OrderList(avm));
      }

      // Band and energy-in-band analysis share the same eight min/max band ranges, so these keys
      // are registered once if either type is allowed.
      if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
      {
        AddParam<float>(
          Prefix + ".Band1RangeMax",
          p => avm.Band1RangeMax,
          (p, v) => avm.Band1RangeMax = v);

        AddParam<float>(
          Prefix + ".Band1RangeMin",
          p => avm.Band1RangeMin,
          (p, v) => avm.Band1RangeMin = v);

        AddParam<float>(
          Prefix + ".Band2RangeMax",
          p => avm.Band2RangeMax,
          (p, v) => avm.Band2RangeMax = v);

        AddParam<float>(
          Prefix + ".Band2RangeMin",
          p => avm.Band2RangeMin,
          (p, v) => avm.Band2RangeMin = v);

        AddParam<float>(
          Prefix + ".Band3RangeMax",
          p => avm.Band3RangeMax,
          (p, v) => avm.Band3RangeMax = v);

        AddParam<float>(
          Prefix + ".Band3RangeMin",
          p => avm.Band3RangeMin,
          (p, v) => avm.Band3RangeMin = v);

        AddParam<float>(
          Prefix + ".Band4RangeMax",
          p => avm.Band4RangeMax,
          (p, v) => avm.Band4RangeMax = v);

        AddParam<float>(
          Prefix + ".Band4RangeMin",
          p => avm.Band4RangeMin,
          (p, v) => avm.Band4RangeMin = v);

        AddParam<float>(
          Prefix + ".Band5RangeMax",
          p => avm.Band5RangeMax,
          (p, v) => avm.Band5RangeMax = v);

        AddParam<float>(
          Prefix + ".Band5RangeMin",
          p => avm.Band5RangeMin,
          (p, v) => avm.Band5RangeMin = v);

        AddParam<float>(
          Prefix + ".Band6RangeMax",
          p => avm.Band6RangeMax,
          (p, v) => avm.Band6RangeMax = v);

        AddParam<float>(
          Prefix + ".Band6RangeMin",
          p => avm.Band6RangeMin,
          (p, v) => avm.Band6RangeMin = v);

        AddParam<float>(
          Prefix + ".Band7RangeMax",
          p => avm.Band7RangeMax,
          (p, v) => avm.Band7RangeMax = v);

        AddParam<float>(
          Prefix + ".Band7RangeMin",
          p => avm.Band7RangeMin,
          (p, v) => avm.Band7RangeMin = v);

        AddParam<float>(
          Prefix + ".Band8RangeMax",
          p => avm.Band8RangeMax,
          (p, v) => avm.Band8RangeMax = v);

        AddParam<float>(
          Prefix + ".Band8RangeMin",
          p => avm.Band8RangeMin,
          (p, v) => avm.Band8RangeMin = v);
      }
    }

    /// <summary>
    /// The null-conditional chain yields null for a missing profile or measurement. Only analyses
    /// whose valid list is not solely Inactive get keys, prefixed "Analysis 1" or "Analysis 2".
    /// </summary>
    private void InitAnalysisParameters()
    {
      DixonAnalysisViewModel anal1 = (wrappedProfile as AbsoluteShaftVibrationProfile)?.Measurement?.AnalysisViewModel1;

      if (HasValidAnalysis(anal1))
      {
        InitAnalysis(anal1, "Analysis 1");
      }

      DixonAnalysisViewModel anal2 = (wrappedProfile as AbsoluteShaftVibrationProfile)?.Measurement?.AnalysisViewModel2;

      if (HasValidAnalysis(anal2))
      {
        InitAnalysis(anal2, "Analysis 2");
      }
    }

    /// <summary>
    /// Pairs analysis 1 with DigitalOut1 and analysis 2 with DigitalOut2, using the same prefixes
    /// as InitAlarmLimitsParameters, so all limits of one output sit under one prefix. There is no
    /// HasValidAnalysis check here; each limit group is gated by its own type.
    /// </summary>
    private void InitAnalysisOutputParameters()
    {
      DixonAnalysisViewModel analysis1 = (wrappedProfile as AbsoluteShaftVibrationProfile)?.Measurement?.AnalysisViewModel1;
      DigitalOutputViewModel digitalout1 = (wrappedProfile as AbsoluteShaftVibrationProfile)?.DigitalOut1;

      // analysis 1 alarm limits
      InitAnalysisAlarmLimits(analysis1, digitalout1, "Alarm limit 01");

      DixonAnalysisViewModel analysis2 = (wrappedProfile as AbsoluteShaftVibrationProfile)?.Measurement?.AnalysisViewModel2;
      DigitalOutputViewModel digitalout2 = (wrappedProfile as AbsoluteShaftVibrationProfile)?.DigitalOut2;

      // analysis 2 alarm limits
      InitAnalysisAlarmLimits(analysis2, digitalout2, "Alarm limit 02");
    }

    /// <summary>
    /// Each allowed analysis type adds its own limit group, so several can coexist under one
    /// prefix. Band and energy-in-band limits are separate groups, and order analysis brings the
    /// peak/phase limits.
    /// </summary>
    protected virtual void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, String prefix)
    {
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
    /// Registers four keys: the suppression flag, FunctionEnabled shown as
    /// PeakVueMonitoringEnabled, and the alert and danger limits.
    /// </summary>
    private void InitPeakVueLimits(PeakVueLimitsDigitalOutputSubpartViewModel pl, String prefix)
    {
      AddParam<bool>(
        prefix + ".PeakVueLimitSuppressionEnabled",
        p => pl.LimitSuppressionEnabled,
        (p, v) => pl.LimitSuppressionEnabled = v);

      AddParam<bool>(
        prefix + ".PeakVueMonitoringEnabled",
        p => pl.FunctionEnabled,
        (p, v) => pl.FunctionEnabled = v);

      AddParam<float>(
        prefix + ".PeakVueAlertLimit",
        p => pl.AlertLimit,
        (p, v) => pl.AlertLimit = v);

      AddParam<float>(
        prefix + ".PeakVueDangerLimit",
        p => pl.DangerLimit,
        (p, v) => pl.DangerLimit = v);
    }

    /// <summary>
    /// Registers 18 keys: two flags, then eight alert limits and eight danger limits, one per band.
    /// </summary>
    private void InitBandLimits(BandLimitsDigitalOutputSubpartViewModel bl, String prefix)
    {
      AddParam<bool>(
        prefix + ".BandLimitSuppressionEnabled",
        p => bl.LimitSuppressionEnabled,
        (p, v) => bl.LimitSuppressionEnabled = v);

      AddParam<bool>(
        prefix + ".BandMonitoringEnabled",
        p => bl.FunctionEnabled,
        (p, v) => bl.FunctionEnabled = v);

      AddParam<float>(
        prefix + ".Band1AlertLimit",
        p => bl.Band1AlertLimit,
        (p, v) => bl.Band1AlertLimit = v);

      AddParam<float>(
        prefix + ".Band2AlertLimit",
        p => bl.Band2AlertLimit,
        (p, v) => bl.Band2AlertLimit = v);

      AddParam<float>(
        prefix + ".Band3AlertLimit",
        p => bl.Band3AlertLimit,
        (p, v) => bl.Band3AlertLimit = v);

      AddParam<float>(
        prefix + ".Band4AlertLimit",
        p => bl.Band4AlertLimit,
        (p, v) => bl.Band4AlertLimit = v);

      AddParam<float>(
        prefix + ".Band5AlertLimit",
        p => bl.Band5AlertLimit,
        (p, v) => bl.Band5AlertLimit = v);

      AddParam<float>(
        prefix + ".Band6AlertLimit",
        p => bl.Band6AlertLimit,
        (p, v) => bl.Band6AlertLimit = v);

      AddParam<float>(
        prefix + ".Band7AlertLimit",
        p => bl.Band7AlertLimit,
        (p, v) => bl.Band7AlertLimit = v);

      AddParam<float>(
        prefix + ".Band8AlertLimit",
        p => bl.Band8AlertLimit,
        (p, v) => bl.Band8AlertLimit = v);

      AddParam<float>(
        prefix + ".Band1DangerLimit",
        p => bl.Band1DangerLimit,
        (p, v) => bl.Band1DangerLimit = v);

      AddParam<float>(
        prefix + ".Band2DangerLimit",
        p => bl.Band2DangerLimit,
        (p, v) => bl.Band2DangerLimit = v);

      AddParam<float>(
        prefix + ".Band3DangerLimit",
        p => bl.Band3DangerLimit,
        (p, v) => bl.Band3DangerLimit = v);

      AddParam<float>(
        prefix + ".Band4DangerLimit",
        p => bl.Band4DangerLimit,
        (p, v) => bl.Band4DangerLimit = v);

      AddParam<float>(
        prefix + ".Band5DangerLimit",
        p => bl.Band5DangerLimit,
        (p, v) => bl.Band5DangerLimit = v);

      AddParam<float>(
        prefix + ".Band6DangerLimit",
        p => bl.Band6DangerLimit,
        (p, v) => bl.Band6DangerLimit = v);

      AddParam<float>(
        prefix + ".Band7DangerLimit",
        p => bl.Band7DangerLimit,
        (p, v) => bl.Band7DangerLimit = v);

      AddParam<float>(
        prefix + ".Band8DangerLimit",
        p => bl.Band8DangerLimit,
        (p, v) => bl.Band8DangerLimit = v);
    }

    /// <summary>
    /// Same shape as the band limits, but every key carries "EnergyInBand", so both groups can
    /// share a prefix without clashing.
    /// </summary>
    private void InitEnergyInBandLimits(EnergyInBandLimitsDigitalOutputSubpartViewModel ebvm, String prefix)
    {
      AddParam<bool>(
        prefix + ".EnergyInBandLimitSuppressionEnabled",
        p => ebvm.LimitSuppressionEnabled,
        (p, v) => ebvm.LimitSuppressionEnabled = v);

      AddParam<bool>(
        prefix + ".EnergyInBandMonitoringEnabled",
        p => ebvm.FunctionEnabled,
        (p, v) => ebvm.FunctionEnabled = v);

      AddParam<float>(
        prefix + ".EnergyInBand1AlertLimit",
        p => ebvm.Band1AlertLimit,
        (p, v) => ebvm.Band1AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand2AlertLimit",
        p => ebvm.Band2AlertLimit,
        (p, v) => ebvm.Band2AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand3AlertLimit",
        p => ebvm.Band3AlertLimit,
        (p, v) => ebvm.Band3AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand4AlertLimit",
        p => ebvm.Band4AlertLimit,
        (p, v) => ebvm.Band4AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand5AlertLimit",
        p => ebvm.Band5AlertLimit,
        (p, v) => ebvm.Band5AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand6AlertLimit",
        p => ebvm.Band6AlertLimit,
        (p, v) => ebvm.Band6AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand7AlertLimit",
        p => ebvm.Band7AlertLimit,
        (p, v) => ebvm.Band7AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand8AlertLimit",
        p => ebvm.Band8AlertLimit,
        (p, v) => ebvm.Band8AlertLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand1DangerLimit",
        p => ebvm.Band1DangerLimit,
        (p, v) => ebvm.Band1DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand2DangerLimit",
        p => ebvm.Band2DangerLimit,
        (p, v) => ebvm.Band2DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand3DangerLimit",
        p => ebvm.Band3DangerLimit,
        (p, v) => ebvm.Band3DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand4DangerLimit",
        p => ebvm.Band4DangerLimit,
        (p, v) => ebvm.Band4DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand5DangerLimit",
        p => ebvm.Band5DangerLimit,
        (p, v) => ebvm.Band5DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand6DangerLimit",
        p => ebvm.Band6DangerLimit,
        (p, v) => ebvm.Band6DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand7DangerLimit",
        p => ebvm.Band7DangerLimit,
        (p, v) => ebvm.Band7DangerLimit = v);

      AddParam<float>(
        prefix + ".EnergyInBand8DangerLimit",
        p => ebvm.Band8DangerLimit,
        (p, v) => ebvm.Band8DangerLimit = v);
    }

    /// <summary>
    /// The two order selections use OrderNameId as their display string, taken from
    /// AvailableOrders. Peak and phase thresholds are doubles, and the phases also carry a
    /// baseline.
    /// </summary>
    private void InitPeakPhaseLimits(PeakPhaseDigitalOutputSubpartViewModel ppvm, String prefix)
    {
      AddSelectionParam(
        prefix + ".SelectedOrder1",
        p => ppvm.SelectedOrder1.OrderNameId,
        (p, v) => ppvm.SelectedOrder1 = GetPeakPhase_SelectedOrder(ppvm, v),
        p => GetPeakPhase_SelectedOrderList(ppvm));

      AddSelectionParam(
        prefix + ".SelectedOrder2",
        p => ppvm.SelectedOrder2.OrderNameId,
        (p, v) => ppvm.SelectedOrder2 = GetPeakPhase_SelectedOrder(ppvm, v),
        p => GetPeakPhase_SelectedOrderList(ppvm));

      AddParam<bool>(
        prefix + ".PeakPhaseLimitSuppressionEnabled",
        p => ppvm.LimitSuppressionEnabled,
        (p, v) => ppvm.LimitSuppressionEnabled = v);

      AddParam<bool>(
        prefix + ".PeakPhaseMonitoringEnabled",
        p => ppvm.FunctionEnabled,
        (p, v) => ppvm.FunctionEnabled = v);

      AddParam<double>(
        prefix + ".Peak1AlertThreshold",
        p => ppvm.Peak1AlertThreshold,
        (p, v) => ppvm.Peak1AlertThreshold = v);

      AddParam<double>(
        prefix + ".Peak1DangerThreshold",
        p => ppvm.Peak1DangerThreshold,
        (p, v) => ppvm.Peak1DangerThreshold = v);

      AddParam<double>(
        prefix + ".Peak1Hysteresis",
        p => ppvm.Peak1Hysteresis,
        (p, v) => ppvm.Peak1Hysteresis = v);

      AddParam<double>(
        prefix + ".Peak2AlertThreshold",
        p => ppvm.Peak2AlertThreshold,
        (p, v) => ppvm.Peak2AlertThreshold = v);

      AddParam<double>(
        prefix + ".Peak2DangerThreshold",
        p => ppvm.Peak2DangerThreshold,
        (p, v) => ppvm.Peak2DangerThreshold = v);

      AddParam<double>(
        prefix + ".Peak2Hysteresis",
        p => ppvm.Peak2Hysteresis,
        (p, v) => ppvm.Peak2Hysteresis = v);

      AddParam<double>(
        prefix + ".Phase1AlertThreshold",
        p => ppvm.Phase1AlertThreshold,
        (p, v) => ppvm.Phase1AlertThreshold = v);

      AddParam<double>(
        prefix + ".Phase1DangerThreshold",
        p => ppvm.Phase1DangerThreshold,
        (p, v) => ppvm.Phase1DangerThreshold = v);

      AddParam<double>(
        prefix + ".Phase1Hysteresis",
        p => ppvm.Phase1Hysteresis,
        (p, v) => ppvm.Phase1Hysteresis = v);

      AddParam<double>(
        prefix + ".Phase1Baseline",
        p => ppvm.Phase1Baseline,
        (p, v) => ppvm.Phase1Baseline = v);

      AddParam<double>(
        prefix + ".Phase2AlertThreshold",
        p => ppvm.Phase2AlertThreshold,
        (p, v) => ppvm.Phase2AlertThreshold = v);

      AddParam<double>(
        prefix + ".Phase2DangerThreshold",
        p => ppvm.Phase2DangerThreshold,
        (p, v) => ppvm.Phase2DangerThreshold = v);

      AddParam<double>(
        prefix + ".Phase2Hysteresis",
        p => ppvm.Phase2Hysteresis,
        (p, v) => ppvm.Phase2Hysteresis = v);

      AddParam<double>(
        prefix + ".Phase2Baseline",
        p => ppvm.Phase2Baseline,
        (p, v) => ppvm.Phase2Baseline = v);
    }

    protected OrderSet GetPeakPhase_SelectedOrder(PeakPhaseDigitalOutputSubpartViewModel do_viewModel, String name)
    {
      // Matches by OrderNameId; a name absent from AvailableOrders makes First throw
      // InvalidOperationException.
      return do_viewModel.AvailableOrders.First(x => x.OrderNameId == name);
    }

    protected String[] GetPeakPhase_SelectedOrderList(PeakPhaseDigitalOutputSubpartViewModel do_viewModel)
    {
      return do_viewModel.AvailableOrders.Select(x => x.OrderNameId).ToArray();
    }

    protected AnalysisEnum GetAnalysis(AbstractAnalysisViewModel analysis, String name)
    {
      // The analysis argument is not used. Enum.Parse is case-sensitive, also accepts numeric
      // strings, and throws ArgumentException for unknown names.
      return (AnalysisEnum)Enum.Parse(typeof(AnalysisEnum), name);
    }

    /// <summary>
    /// ValidAnalysis holds a pattern of numeric enum values. For example, "^(0|3)$" loses "^(" and
    /// ")$" to give "0|3", which splits into "0" and "3". Each part goes through Convert.ToInt16
    /// and Enum.GetName, so a non-numeric part throws FormatException.
    /// </summary>
    protected String[] GetValidAnalysisList(AbstractAnalysisViewModel analysis)
    {
      // trim regex chars
      String validAnalysis = analysis.ValidAnalysis.TrimStart('^', '(');
      // TrimStart and TrimEnd remove every leading or trailing character from their sets, not just
      // one, so doubled brackets are stripped too.
      validAnalysis = validAnalysis.TrimEnd(')', '$');

      List<String> rtv = new List<String>();

      foreach (String item in validAnalysis.Split('|'))
      {
        // Skips empty pieces, so a pattern like "^(|2)$" yields only the name for 2.
        if (!String.IsNullOrWhiteSpace(item))
        {
          rtv.Add(Enum.GetName(typeof(AnalysisEnum), Convert.ToInt16(item)));
        }
      }

      return rtv.ToArray();
    }

    protected Boolean HasAnalysisType(AbstractAnalysisViewModel analysis, String type)
    {
      // Re-parses the pattern on every call and compares against the enum name string, so callers
      // pass AnalysisEnum values via ToString.
      return GetValidAnalysisList(analysis).Contains(type);
    }

    /// <summary>
    /// Returns false only when the list has exactly one entry and it is Inactive. An empty list, or
    /// Inactive alongside other types, counts as valid.
    /// </summary>
    protected Boolean HasValidAnalysis(AbstractAnalysisViewModel analysis)
    {
      String[] temp = GetValidAnalysisList(analysis);

      if (temp.Length == 1)
      {
        return !temp[0].Equals(AnalysisEnum.Inactive.ToString());
      }

      return true;
    }

    protected Order GetOrder(AbstractAnalysisViewModel analysis, String name)
    {
      // The three special display strings are checked first because Convert.ToSingle cannot parse
      // them.
      if (name.Equals("Disabled"))
      {
        return analysis.OrdersInclDisabled.First(x => x.Value == 0);
      }
      else if (name.Equals("1/2"))
      {
        return analysis.OrdersInclDisabled.First(x => x.Value == -1);
      }
      else if (name.Equals("1/3"))
      {
        return analysis.OrdersInclDisabled.First(x => x.Value == -2);
      }

      // Any other name is parsed as a number, for example "2" to 2f, and matched exactly against
      // Value in OrdersInclDisabled. Parsing uses the current culture, and a value with no
      // matching order throws in First.
      return analysis.OrdersInclDisabled.First(x => x.Value == Convert.ToSingle(name));
    }

    /// <summary>
    /// Builds the display list from Orders, not OrdersInclDisabled, so the string "Disabled" is
    /// never produced here even though GetOrder accepts it.
    /// </summary>
    protected String[] OrderList(AbstractAnalysisViewModel analysis)
    {
      List<String> rtv = new List<String>();

      foreach (Order order in analysis.Orders)
      {
        // Value is cast to int for the switch. -2 and -1 become the fraction labels, and any other
        // value uses its own ToString, for example 3 gives "3".
        switch ((int)order.Value)
        {
          case -2:
            rtv.Add("1/3");
            break;
          case -1:
            rtv.Add("1/2");
            break;
          default:
            rtv.Add(order.Value.ToString());
            break;
        }
      }

      return rtv.ToArray();
    }

    /// <summary>
    /// An index at or past the end of Points returns an empty string instead of throwing; byte
    /// limits idx to 0 to 255.
    /// </summary>
    private String GetLinearizationPoint(LinearizationViewModel lin, byte idx)
    {
      if (idx < lin.Points.Count)
      {
        return lin.Points[idx].ValuePair;
      }
      return "";
    }

    /// <summary>
    /// Expects "voltage;position" split at the first ';'. For example, "2.5; 1.0" gives Voltage 2.5
    /// and PositionInMm 1.0, and a value with no ';' is ignored without error.
    /// </summary>
    private void SetLinearizationPoint(LinearizationViewModel lin, byte idx, String value)
    {
      if (value.Contains(";"))
      {
        LinearizationPoint lp = new LinearizationPoint();
        lp.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
        lp.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
        // When a point already sits at idx, it is removed through the view model's command before
        // insertion, so a set replaces that point instead of shifting the list.
        if (idx < lin.Points.Count)
        {
          lin.RemovePointCmd.Execute(lin.Points[idx]);
        }
        // LineNumber is set one-based, for example 4 for idx 3, and DoLineNumbering then renumbers
        // all points after the insert. An idx beyond Count makes Insert throw
        // ArgumentOutOfRangeException.
        lp.LineNumber = (byte)(idx + 1);
        lin.Points.Insert(idx, lp);
        lin.DoLineNumbering();
      }
    }

    /// <summary>
    /// Applies custom settings to both current outputs and to Measurement, each with a pattern
    /// string and the flag true.
    /// </summary>
    protected override void SetDefaults(Dixon4AbsoluteShaftVibrationProfile profile)
    {
      (profile as AbsoluteShaftVibrationProfile).CurrentOut1.SetCustomSettings("^Output$", true);
      (profile as AbsoluteShaftVibrationProfile).CurrentOut2.SetCustomSettings("^Output$", true);
      (profile as AbsoluteShaftVibrationProfile).Measurement.SetCustomSettings("^Measurement$", true);
    }
  }
}
