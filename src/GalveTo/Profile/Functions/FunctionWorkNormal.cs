namespace GalveTo.Profile.Functions
{
using DravaRia.AtgCommunication;
using global::GalveTo.Profile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

/// <summary>
/// provides information about FunctionWorkNormal
/// </summary>
public class FunctionWorkNormal : AbstractTempProcBinaryFunction
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionWorkNormal" /> class.
    /// </summary>
    public FunctionWorkNormal()
        : base("Normal", "GalveTo", "lblWorkNormal", "lblWorkNormal", (ushort)TempProcFunctionIds.WORK_NORMAL)
    {
    }

    /// <summary>
    /// Gets a value indicating whether latch is active.
    /// </summary>
    public override bool Latch_Active
    {
        // No latch is used: the output simply follows the source.
        get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether function is not off.
    /// </summary>
    public override bool Function_Not_Off
    {
        // This function always drives the output, so it is never treated as off.
        get { return true; }
    }

    /// <summary>
    /// overwrites parent's WriteToContainer-routine
    /// </summary>
    /// <param name="configContainer">The configuration container.</param>
    /// <param name="outputPin">The output pin the function should control</param>
    /// <param name="number">The number to consider in statemachines and multtimers</param>
    /// <param name="scalarMeasurement">scalar Measurement to consider</param>
    /// <param name="scalarSource">scalar Source to consider</param>
    /// <param name="limitSuppression">Limit Suppression should be enabled</param>
    /// <param name="limitA">first limitvalue</param>
    /// <param name="limitB">second limitvalue</param>
    /// <param name="hysteresis">hysteresis to consider</param>
    /// <param name="alarmDelay">alarm-Delay</param>
    /// <param name="result">result</param>
    public override void WriteToContainer(
        AtgContainer configContainer,
        byte outputPin,
        byte number,
        IScalarMeasurement scalarMeasurement,
        AbstractScalarSource scalarSource,
        bool limitSuppression,
        double limitA,
        double limitB,
        double hysteresis,
        float alarmDelay,
        out BlockAddress result)
    {
        // Normal mode allocates no block; the output is wired straight to the source address.
        result = scalarSource.Source;
    }

    /// <summary>
    /// Overwrites parent's ReadFromContainer-routine
    /// </summary>
    /// <param name="configContainer">A reference to configContainer</param>
    /// <param name="number">The number to consider</param>
    /// <param name="scalarMeasurement">scalar Measurement to consider</param>
    /// <param name="scalarSource">scalar Source to consider</param>
    /// <param name="limitSuppression">limit-Suppresion should be enabled</param>
    /// <param name="limitA">the first limit-value</param>
    /// <param name="limitB">the second limit-value</param>
    /// <param name="hysteresis">the hystereses</param>
    /// <param name="alarmDelay">alarm-Delay</param>
    /// <param name="result">result</param>
    public override void ReadFromContainer(
        AtgContainer configContainer,
        byte number,
        IScalarMeasurement scalarMeasurement,
        AbstractScalarSource scalarSource,
        bool limitSuppression,
        out double limitA,
        out double limitB,
        out double hysteresis,
        out float alarmDelay,
        out BlockAddress result)
    {
        // No limits, hysteresis or delay apply, so all of them are reported as zero.
        limitA = 0.0;
        limitB = 0.0;
        hysteresis = 0.0;
        alarmDelay = 0.0f;
        // Read returns the source address, matching WriteToContainer, since there is no block to
        // look up.
        result = scalarSource.Source;
    }

    /// <summary>
    /// overwrites the meta-data-WriterRoutine from parent class
    /// </summary>
    /// <param name="configContainer">A reference to configuration container.</param>
    /// <param name="scalarMeasurement">scalar measurment to copnsider</param>
    /// <param name="scalarSource">scalar source to consider</param>
    /// <param name="chNumber">number of the Channel</param>
    /// <param name="gaugeNumber">number of the gauge</param>
    /// <param name="_ba_Monitoring">Blockaddress for moitoring </param>
    public override void WriteStatusMetaData(
        AtgContainer configContainer, 
        IScalarMeasurement scalarMeasurement, 
        AbstractScalarSource scalarSource, 
        byte chNumber, 
        byte gaugeNumber,
        BlockAddress _ba_Monitoring)
    {
    }
}
}
