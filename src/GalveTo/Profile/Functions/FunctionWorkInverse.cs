namespace GalveTo.Profile.Functions
{
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using global::GalveTo.Profile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;

/// <summary>
/// Provides Information about FunctionWorkInverse
/// </summary>
public class FunctionWorkInverse : AbstractTempProcBinaryFunction
{
    /// <summary>
    /// Block identifier of the logic block
    /// </summary>
    private const byte LogicBlockIdentifier = 13;

    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionWorkInverse" /> class.
    /// </summary>
    public FunctionWorkInverse()
        : base("Inverse", "GalveTo", "lblWorkInverse", "lblWorkInverse", (ushort)TempProcFunctionIds.WORK_INVERSE)
    {
    }

    /// <summary>
    /// Gets a value indicating whether latch is active.
    /// </summary>
    public override bool Latch_Active
    {
        // No latch is used: the output follows the inverted input directly.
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
    /// <param name="configContainer">A reference to configuration container.</param>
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
        // Write and read derive the tag from the same number, so the read finds exactly the block
        // this write allocated.
        ushort tag = this.GetTag(number);
        // Allocates one logic block and stamps it with the tag; the tag is the only link the read
        // side uses to find it again.
        LogicBlock block = ProfileHelper.AllocBlocks<LogicBlock>(
            configContainer, 
            LogicBlockIdentifier, 
            1, 
            x => x.Tag = tag)[0];
        // A single input is taken from the scalar source with inversion on, so the block outputs
        // the negated source signal.
        this.SetInverterLogic(block, scalarSource.Source, true);
        // The function's output is value 1 of the logic block, not the source itself; read must
        // return the same address.
        result = block.Address.GetValueAddr(1);
        return;
    }

    /// <summary>
    /// Overwrites parent's ReadFromContainer-routine
    /// </summary>
    /// <param name="configContainer">A reference to configuration container</param>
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
        // Must match the tag computed in WriteToContainer for the same number, or the lookup below
        // finds nothing.
        ushort tag = this.GetTag(number);
        // Takes the first block with the tag; the lookup result is indexed at 0 with no count
        // check.
        LogicBlock block = ProfileHelper.GetAllocBlocks<LogicBlock>(
            configContainer, 
            LogicBlockIdentifier,
            x => x.Tag == tag)[0];
        // Verifies the block still holds the one-input, inverted wiring that WriteToContainer set
        // up.
        this.CheckInverterLogic(block, scalarSource.Source, true);
        // This function has no limits, hysteresis or delay, so all outputs are reported as zero.
        limitA = 0.0;
        limitB = 0.0;
        hysteresis = 0.0;
        alarmDelay = 0.0f;
        // Same address that WriteToContainer returned, so a round trip yields an identical result.
        result = block.Address.GetValueAddr(1);
        return;
    }

    /// <summary>
    /// overwrites Meta-Data-WriterRoutine from parent
    /// </summary>
    /// <param name="configContainer">A reference to configuration container.</param>
    /// <param name="scalarMeasurement">scalar measurment to consider</param>
    /// <param name="scalarSource">scalar source to consider</param>
    /// <param name="chNumber">number of the Channel</param>
    /// <param name="gaugeNumber">number of the gauge</param>
    /// <param name="_ba_Monitoring">Blockaddress for moitoring</param>
    public override void WriteStatusMetaData(
        AtgContainer configContainer, 
        IScalarMeasurement scalarMeasurement, 
        AbstractScalarSource scalarSource, 
        byte chNumber, 
        byte gaugeNumber,
        BlockAddress _ba_Monitoring)
    {
    }

    /// <summary>
    /// sets Inverter Logic
    /// </summary>
    /// <param name="logicBlock"> logicBlock as reference</param>
    /// <param name="dataSource">the DataSource</param>
    /// <param name="invert">should be inverted</param>
    protected void SetInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, bool invert = false)
    {
        // Only input 0 is used; the count must stay 1 to match CheckInverterLogic.
        logicBlock._NofUsedInputs = 1;
        logicBlock._Input[0] = dataSource;
        // Bit 0 of the mask inverts input 0: 1U inverts, 0U passes through.
        logicBlock._InversionMask = invert ? 1U : 0U;
    }

    /// <summary>
    /// Checks the inverter logic
    /// </summary>
    /// <param name="logicBlock">the logical Block</param>
    /// <param name="dataSource">the Datasource</param>
    /// <param name="invert">should be inverted</param>
    public void CheckInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, bool invert)
    {
        // When checking is inactive, no comparison is made and no exception is raised.
        if (ProfileHelper.checkInactive())
        {
            return;
        }

        // Each check mirrors one assignment in SetInverterLogic; any mismatch throws with the name
        // of the differing field.
        if (logicBlock.Nofusedinputs != 1)
        {
            throw new ProfileConstandException("LogicBlock.Nofusedinputs");
        }

        if (logicBlock.Input[0] != dataSource)
        {
            throw new ProfileConstandException("LogicBlock.Datasource");
        }

        if (logicBlock.Inversionmask != (invert ? 1U : 0U))
        {
            throw new ProfileConstandException("LogicBlock.Inversionmask");
        }
    }
}
}
