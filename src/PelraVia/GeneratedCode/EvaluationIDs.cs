using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    // Registers to store Trigger-Para'
    // Triggermode
    // 
    // C1 Eval-Mode  Assignment
    //   0           acqu. Para
    //   1           Distance
    //   2           Roddrop
    //   3           Rodgap
    //   4
    //   5
    //   6
    //   7
    // 
    [EnumItemDisplayName(DISTANCE, "lblDistance")]
    [EnumItemDisplayName(RODDROP, "lblRoddrop")]
    [EnumItemDisplayName(RODGAP, "lblRodgap")]
    [EnumItemDisplayName(RODDROP_TRIGGERED, "lblRoddroptriggermode")]
    public enum EvaluationIDs : short
    {
        /// <summary>
        /// Eval-Mode 0 (acqu. Para): the default of MeasureStaticExt when nothing else is set.
        /// </summary>
        EVID_SPEED = 0,

        /// <summary>
        /// = "lblDistance"
        /// </summary>
        DISTANCE = 1,

        /// <summary>
        /// = "lblRoddrop"
        /// </summary>
        RODDROP = 2,

        /// <summary>
        /// = "lblRodgap"
        /// </summary>
        RODGAP = 3,

        /// <summary>
        /// = "lblRoddroptriggermode"
        /// </summary>
        RODDROP_TRIGGERED = 4,
    }
}
