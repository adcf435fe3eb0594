using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Numbering starts at 1, so 0 is not a valid member; ADD and SUB here are labelled
    /// "lblAddition" and "lblSubstraction", unlike ArithmeticModes.
    /// </summary>
    [EnumItemDisplayName(DIFF, "lblDifference")]
    [EnumItemDisplayName(MIN_MAX, "lblMinimumandmaximum")]
    [EnumItemDisplayName(CONE1, "lblCone1")]
    [EnumItemDisplayName(CONE2, "lblCone2")]
    [EnumItemDisplayName(CONE3, "lblCone3")]
    [EnumItemDisplayName(DOUBLE_CONE, "lblDoublecone")]
    [EnumItemDisplayName(TANDEM, "lblTandem")]
    [EnumItemDisplayName(ADD, "lblAddition")]
    [EnumItemDisplayName(SUB, "lblSubstraction")]
    public enum CalculationType
    {
        /// <summary>
        /// = "lblDifference"
        /// </summary>
        DIFF = 1,

        /// <summary>
        /// = "lblMinimumandmaximum"
        /// </summary>
        MIN_MAX = 2,

        /// <summary>
        /// = "lblCone1"
        /// </summary>
        CONE1 = 3,

        /// <summary>
        /// = "lblCone2"
        /// </summary>
        CONE2 = 4,

        /// <summary>
        /// = "lblCone3"
        /// </summary>
        CONE3 = 5,

        /// <summary>
        /// = "lblDoublecone"
        /// </summary>
        DOUBLE_CONE = 6,

        /// <summary>
        /// = "lblTandem"
        /// </summary>
        TANDEM = 7,

        /// <summary>
        /// = "lblAddition"
        /// </summary>
        ADD = 8,

        /// <summary>
        /// = "lblSubstraction"
        /// </summary>
        SUB = 9,
    }
}
