using System.ComponentModel;
using DixonProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.SMax;

/// <summary>
/// Parent contract of a scalar measurement that also raises property-change notifications and
/// exposes a nominal speed.
/// </summary>
public interface IMeasurementParent : IScalarMeasurement, INotifyPropertyChanged, INominalSpeed
{
    /// <summary>
    /// Aka Recommended Measuring Range from PD
    /// </summary>
    double MeasuringRange { get; set; }

    /// <summary>
    /// Aka Evaluation (High Pass Corner Frequency) from PD
    /// </summary>
    Evaluation SelectedEvaluation { get; set; }

    /// <summary>
    /// Aka key source override -> select Nominal Speed source
    /// </summary>
    KeySource SelectedKeySource { get; set; }

    /// <summary>
    /// True if the measurement has a low frequency evaluation (&lt;8Hz) or any internal function is activated that uses it
    /// </summary>
    bool IsLowFrequencyMeasurement { get; }

    /// <summary>
    /// Upper corner frequency is needed to determine the direct input handling from A/D
    /// </summary>
    float AcqUpperCutOffFrequencyAC { get; }

    /// <summary>
    /// Handles the manual/automated update of the minimum range frequency to protect the ADD module while retaining
    /// the highest possible dynamic range of the measurement system.
    /// 
    /// The lower band minimum range frequency must always be manually set by the user to the minimum measured frequency in
    /// the upcoming measurement round. If you set the band to low (f.e. 300Hz) and measure with 600RPM,
    /// you will overrun the A/D converter and get bad resolution.
    /// 
    /// If set to 100Hz the A/D converter will measure with 100Hz HPF on theoretically higher resolution, but not measure below 300Hz.
    /// The minimum range from Measurement Config defines the compressor range allowed to be measured below correct value.
    /// So somewhere between 300-100Hz it will jump between. - but all above shoudl be right measured (see ACQ)
    /// 
    /// Conclusion:
    /// 
    /// The Minimum Range must be set to 100Hz by default and this is done automatic if the measuring range
    /// settings for Speed and Evaluation are changed in advanced mode (-> IsManualMinimumRange is set to false).
    /// 
    /// The user should set the minimum range manually if he's aware of the back-effects and has recorded only higher frequencies (we'd see this be a sine-fan or rectangle)
    /// and needs higher accurate results. A warning will be given if the minimum speed falls below the minimum range (f.e. 500RPM &lt;-> 10Hz) 
    /// 
    /// Attention ->
    /// Minimum Range for Speed: 300RPM (5Hz) &lt;- allowed in general, because 100Hz will be set as default
    /// Minimum Range for Speed: 299RPM (4,98Hz) &lt;- not allowed, because 500RPM will be set as default
    /// You can't set it lower, because it's a unsigned small integer (as defined multiplication).
    /// 
    /// If the entered value is above 8Hz the default 100Hz setting will be applied automatically
    /// </summary>
    void UpdateBandMinRangeFrequency(AbstractAnalysisViewModel analysis);
}
