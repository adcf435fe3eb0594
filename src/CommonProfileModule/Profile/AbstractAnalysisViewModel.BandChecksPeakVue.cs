/*
 * Holds the editable limits for bands 5 to 8, the cross-checks that reject any of the eight bands
 * whose maximum is not above its minimum, and the PeakVue settings with the code that writes them
 * into a device container. Each band check runs only while band analysis or energy-in-band
 * analysis is active, and returns null when there is nothing to report. The PeakVue properties are
 * edited in the UI, then WritePeakVueToContainer turns them into acquisition and measurement
 * settings on a MeasurePeakVue object. WritePeakVueMetadataToContainer then records the analysis
 * id, name, data source, unit, waveform flag and filter limits in the container's status metadata.
 * The filter limits it records are read from the MeasurePeakVue passed in, so they match what
 * WritePeakVueToContainer last set on that object.
 */
using System;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace CommonProfileModule.Profile
{
  public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
  {
    #region Properties
    /// <summary>
    /// Band limit properties show in display order 90 to 160, in steps of 10, with each minimum
    /// just before its maximum. The setters only store the value and raise change notification. The
    /// attribute declares the bounds of each value, and the matching CheckInputRangeNSetting method
    /// checks that the maximum stays above the minimum.
    /// </summary>
    [DisplayName("lblBand5Min"), GroupAttribute("OrderAnalysis"), Order(90), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band5RangeMin { get { return _band5RangeMin; } set { _band5RangeMin = value; RaisePropertyChanged(nameof(Band5RangeMin)); } }

    [DisplayName("lblBand5Max"), GroupAttribute("OrderAnalysis"), Order(100), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band5RangeMax { get { return _band5RangeMax; } set { _band5RangeMax = value; RaisePropertyChanged(nameof(Band5RangeMax)); } }

    [DisplayName("lblBand6Min"), GroupAttribute("OrderAnalysis"), Order(110), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band6RangeMin { get { return _band6RangeMin; } set { _band6RangeMin = value; RaisePropertyChanged(nameof(Band6RangeMin)); } }

    [DisplayName("lblBand6Max"), GroupAttribute("OrderAnalysis"), Order(120), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band6RangeMax { get { return _band6RangeMax; } set { _band6RangeMax = value; RaisePropertyChanged(nameof(Band6RangeMax)); } }

    [DisplayName("lblBand7Min"), GroupAttribute("OrderAnalysis"), Order(130), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band7RangeMin { get { return _band7RangeMin; } set { _band7RangeMin = value; RaisePropertyChanged(nameof(Band7RangeMin)); } }

    [DisplayName("lblBand7Max"), GroupAttribute("OrderAnalysis"), Order(140), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band7RangeMax { get { return _band7RangeMax; } set { _band7RangeMax = value; RaisePropertyChanged(nameof(Band7RangeMax)); } }

    [DisplayName("lblBand8Min"), GroupAttribute("OrderAnalysis"), Order(150), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band8RangeMin { get { return _band8RangeMin; } set { _band8RangeMin = value; RaisePropertyChanged(nameof(Band8RangeMin)); } }

    [DisplayName("lblBand8Max"), GroupAttribute("OrderAnalysis"), Order(160), UnitAttribute("unit_hertz", "false"), VisibleAttribute("!ShowBands"), ActiveAttribute("!ShowBands")]
    [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
    public float Band8RangeMax { get { return _band8RangeMax; } set { _band8RangeMax = value; RaisePropertyChanged(nameof(Band8RangeMax)); } }

    /// <summary>
    /// Cross-check for band 1, and the pattern the band 2 to 8 checks repeat. A null result means
    /// no problem. A CheckResult carries a localized message and both offending properties. For
    /// example, with Min 100 and Max 100 the test 100 &lt;= 100 is true, so equal limits are
    /// rejected.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange1Setting()
    {
      // Stays null unless the limits are out of order, so an inactive or valid band produces no
      // result.
      CheckResult res = null;
      // If neither analysis is active, the band limits are not checked at all, and even Max below
      // Min returns null.
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        // Max must be strictly greater than min. The message arguments take Max as {0} and Min as
        // {1}, matching the "0 must be greater than 1" text.
        if (Band1RangeMax <= Band1RangeMin)
        {
          // Display names are resolved through the CommonProfileModule resources, so the message
          // shows the same labels the user sees.
          string maxName = PropertyHelper.GetDisplayName(() => Band1RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band1RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          // Both properties are attached to the result, so the failure is tied to the pair rather
          // than to one field.
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band1RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band1RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 2 version of the check above. It returns null when neither analysis is active or when
    /// Band2RangeMax is above Band2RangeMin.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange2Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band2RangeMax <= Band2RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band2RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band2RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band2RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band2RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 3 version. It rejects Band3RangeMax &lt;= Band3RangeMin only while band or
    /// energy-in-band analysis is active.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange3Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band3RangeMax <= Band3RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band3RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band3RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band3RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band3RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 4 version. It uses the same gate, message key and pair of properties.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange4Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band4RangeMax <= Band4RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band4RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band4RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band4RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band4RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 5 version, checking the limits declared at the top of this file.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange5Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band5RangeMax <= Band5RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band5RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band5RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band5RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band5RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 6 version. Equal limits fail here too.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange6Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band6RangeMax <= Band6RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band6RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band6RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band6RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band6RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 7 version, with the same null-on-success result.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange7Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band7RangeMax <= Band7RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band7RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band7RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band7RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band7RangeMin));
        }
      }
      return res;
    }
    /// <summary>
    /// Band 8 version, the last of the eight band checks.
    /// </summary>
    [CrossCheckMethodAttribute]
    public CheckResult CheckInputRange8Setting()
    {
      CheckResult res = null;
      if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
      {
        if (Band8RangeMax <= Band8RangeMin)
        {
          string maxName = PropertyHelper.GetDisplayName(() => Band8RangeMax, "CommonProfileModule");
          string minName = PropertyHelper.GetDisplayName(() => Band8RangeMin, "CommonProfileModule");
          res = new CheckResult();
          res.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxName, minName);
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band8RangeMax));
          res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band8RangeMin));
        }
      }
      return res;
    }
    #endregion

    #region Properties PeakVue
    /// <summary>
    /// The unit comes straight from the feeder. It labels PeakVueMeasuringRange and is turned into
    /// a unit id in the metadata.
    /// </summary>
    public string PeakVueUnit => _feeder.UnitId;
    /// <summary>
    /// Fixed lower bound for the PeakVueMeasuringRange validator.
    /// </summary>
    public double PeakVueMeasuringRangeMin => 0;
    /// <summary>
    /// Half of the absolute AC voltage span converted to SI units, which gives a zero-to-peak
    /// limit. For example, a span of -10..10 V with factor 0.1 gives 20 * 0.1 / 2 = 1. Abs keeps
    /// the limit positive if the min and max are stored in reverse order. Without a feeder it is 0.
    /// </summary>
    public double PeakVueMeasuringRangeMax => _feeder == null ? 0 : Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor / 2;
    /// <summary>
    /// True only when SelectedAnalysis is PeakVueAnalysis. The PeakVue properties below refer to it
    /// in their VisibleAttribute.
    /// </summary>
    public bool PeakVueActiv => SelectedAnalysis == AnalysisEnum.PeakVueAnalysis;

    /// <summary>
    /// The setter also raises PeakVueActiv, so bindings that depend on it are re-evaluated.
    /// WritePeakVueToContainer turns the chosen value into a filter type and cutoffs.
    /// </summary>
    [DisplayName("lblSelectedPeakVueFilter"), Description("ttSelectedPeakVueFilter"), GroupAttribute("OrderAnalysis"), Order(220), VisibleAttribute("!PeakVueActiv")]
    public PeakVueFilterEnum SelectedPeakVueFilter { get => _selectedPeakVueFilter; set { _selectedPeakVueFilter = value; RaisePropertyChanged(nameof(SelectedPeakVueFilter)); RaisePropertyChanged(nameof(PeakVueActiv)); } }

    /// <summary>
    /// Validated between PeakVueMeasuringRangeMin (0) and PeakVueMeasuringRangeMax, which is
    /// derived from the feeder's AC range.
    /// </summary>
    [DisplayName("lblMeasuringRange"), Description("ttMeasuringRange"), GroupAttribute("OrderAnalysis"), Order(225), VisibleAttribute("!PeakVueActiv")]
    [UnitAttribute("!PeakVueUnit", "false"), RangeValidator(Min = "!PeakVueMeasuringRangeMin", Max = "!PeakVueMeasuringRangeMax")]
    public double PeakVueMeasuringRange { get => _peakVueMeasuringRange; set { _peakVueMeasuringRange = value; RaisePropertyChanged(nameof(PeakVueMeasuringRange)); RaisePropertyChanged(nameof(PeakVueActiv)); } }

    /// <summary>
    /// Sets the TimeDataId flag in the metadata. When true, it also causes a TimeDataName entry to
    /// be written.
    /// </summary>
    [DisplayName("lblUsePeakVueWaveform"), Description("ttUsePeakVueWaveform"), GroupAttribute("OrderAnalysis"), Order(230), VisibleAttribute("!PeakVueActiv")]
    public bool UsePeakVueWaveform { get => _usePeakVueWaveform; set { _usePeakVueWaveform = value; RaisePropertyChanged(nameof(UsePeakVueWaveform)); } }

    /// <summary>
    /// Fills the acquisition part (data source, AC filter, sample count, gain, offset, DC cutoff)
    /// and then the measurement part (bandwidth, sensitivity, speed trigger settings) of peakVue.
    /// The sample count is derived from the low cutoff, and the trigger value is derived from the
    /// sample count, so the filter must be set first. Being virtual, derived view models can
    /// replace this.
    /// </summary>
    protected virtual void WritePeakVueToContainer(AtgContainer container, MeasurePeakVue peakVue, BlockAddress tachSelect)
    {
      // The feeder must be set, since its Source, Volt2SIFactor and other members are read here
      // without a null test.
      peakVue.Acqpeakvue.Datasource = _feeder.Source;
      // Band-pass choices set both cutoffs. High-pass choices set only the low cutoff and write 0
      // as the high cutoff.
      switch (SelectedPeakVueFilter)
      {
        case PeakVueFilterEnum.BP_20_150:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 20;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 150;
          break;

        case PeakVueFilterEnum.BP_50_300:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 50;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 300;
          break;

        case PeakVueFilterEnum.BP_100_600:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 100;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 600;
          break;

        case PeakVueFilterEnum.BP_500_1000:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 500;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 1000;
          break;

        case PeakVueFilterEnum.HP_500:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 500;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0;
          break;

        case PeakVueFilterEnum.HP_1000:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 1000;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0;
          break;

        case PeakVueFilterEnum.HP_2000:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 2000;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0;
          break;

        case PeakVueFilterEnum.HP_5000:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 5000;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0;
          break;

        case PeakVueFilterEnum.HP_10000:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 10000;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0;
          break;

        case PeakVueFilterEnum.HP_15000:
          peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 15000;
          peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0;
          break;

        // An unlisted filter value leaves the type and cutoffs already present on peakVue
        // unchanged.
        default:
          break;
      }
      // Filter order 4 and ripple 0 apply whichever filter was chosen.
      peakVue.Acqpeakvue.Bandpassfilterac.Order = 4;
      peakVue.Acqpeakvue.Bandpassfilterac.Ripple = 0;
      // Derived from the low cutoff and truncated by the int cast. For BP_20_150: 20 * 2.56 =
      // 51.2, 48000 / 51.2 = 937.5, stored as 937. For HP_15000: 15000 * 2.56 = 38400, giving
      // 1.25, stored as 1.
      peakVue.Acqpeakvue.Nofmaxsamples = (int)(48000 / (peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow * 2.56));
      peakVue.Acqpeakvue.Inputgainac = 4;
      peakVue.Acqpeakvue.Inputoffsetac = 0;
      peakVue.Acqpeakvue.Cutofffrequencydc = 10.0f;

      // The measurement bandwidth uses the band-pass type with order, ripple, damping and both
      // cutoffs set to 0.
      peakVue.Measpeakvue.Bandwidthsettings.Type = FilterType.BUTT_BANDPASS;
      peakVue.Measpeakvue.Bandwidthsettings.Order = 0;
      peakVue.Measpeakvue.Bandwidthsettings.Ripple = 0;
      peakVue.Measpeakvue.Bandwidthsettings.Damping = 0;
      peakVue.Measpeakvue.Bandwidthsettings.Cutofffrequencylow = 0;
      peakVue.Measpeakvue.Bandwidthsettings.Cutofffrequencyhigh = 0;

      // calculation for the respective speed
      peakVue.Measpeakvue.Sensitivityfactorvolttosi = Convert.ToSingle(_feeder.Volt2SIFactor);
      // Default used when the sample count is 0, which also avoids dividing by zero below.
      int speedstarttriggervalue = 48;
      if (peakVue.Acqpeakvue.Nofmaxsamples != 0)
      {
        // For 937 samples, 48000 / 937 is about 51.2, doubled to give 102. For 1 sample it gives
        // 96000. A smaller low cutoff means more samples and so a smaller trigger value.
        speedstarttriggervalue = (int)(48000 / peakVue.Acqpeakvue.Nofmaxsamples * 2);
      }

      // The tacho source is passed in by the caller rather than taken from the view model.
      peakVue.Measpeakvue.Speedsetting.Tachselect = tachSelect;
      // The default trigger mode and every entry of Speedstarttriggermode get the same
      // fixed-block-length trigger, the same value and speed 2950. An empty array leaves only the
      // default set.
      peakVue.Measpeakvue.Speedsetting.Speedstarttriggermodedefault.Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
      peakVue.Measpeakvue.Speedsetting.Speedstarttriggermodedefault.Triggersourcevalue = speedstarttriggervalue;
      peakVue.Measpeakvue.Speedsetting.Speedstarttriggermodedefault.Speedvalue = 2950;
      int triggerModeCount = peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode.Length;
      for (int i = 0; i < triggerModeCount; i++)
      {
        peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode[i].Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
        peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode[i].Triggersourcevalue = speedstarttriggervalue;
        peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode[i].Speedvalue = 2950;
      }
      peakVue.Measpeakvue.Speedsetting.Timeout = 0;
    }

    /// <summary>
    /// Reads the container's status metadata as a BSON document, adds the PeakVue entries, and
    /// stores it back with SetStatusMetaData as the last step. Unlike WritePeakVueToContainer, this
    /// method is not virtual.
    /// </summary>
    protected void WritePeakVueMetadataToContainer(AtgContainer container, MeasurePeakVue measPeakVue)
    {
      // Text
      Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
      // Meta Data
      BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);
      // Id
      metaData.SetElement(this.AnalyseIdPath + ".C", (UInt16)3);
      // Name
      metaData.SetElement(this.AnalyseNamePath + ".C", "PeakVue");
        
      // Block with data is BlockDataSource ...
      string chartTypePath = this.MetaDataDataPath + ".Analysis.PeakVue";
      // Points at the PeakVue status component of this channel. The byte cast keeps only the low 8
      // bits of ChannelNumber.
      BlockAddress blockAddress = new BlockAddress(BlockAddress.COMPONENT_PEAKVUE_STATUS, (byte)this.ChannelNumber, 0);
      // The data source reads the _Zero2Peak value of each StatusDataPeakVue block at that
      // address.
      metaData.SetElement(chartTypePath + ".Value.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(blockAddress, blk => blk._Zero2Peak, null, null));
      metaData.SetElement(chartTypePath + ".Value.U", i18nManager.GetUnitId(PeakVueUnit));

      // waveform
      metaData.SetElement(MetaDataDataPath + ".TimeDataId.C", Convert.ToUInt16(UsePeakVueWaveform));
      if (UsePeakVueWaveform)
      {
        // Written only when the waveform is used. Otherwise no TimeDataName entry is set by this
        // method.
        metaData.SetElement(MetaDataDataPath + ".TimeDataName.C", "PeakVue data");
      }

      // The limits come from the filter on measPeakVue. For a high-pass choice, the upper limit
      // recorded is 0.
      metaData.SetElement(chartTypePath + ".LowerFilterLimit.C", measPeakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow);
      metaData.SetElement(chartTypePath + ".UpperFilterLimit.C", measPeakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh);
      // The physical quantity is written with the same unit id used for the value entry above.
      WritePhysicalQuantity(metaData, i18nManager.GetUnitId(PeakVueUnit));

      ProfileHelper.SetStatusMetaData(container, metaData);
    }
    #endregion
  }
}
