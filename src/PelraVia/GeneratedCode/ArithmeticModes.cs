using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    // Einfache Funktionen
    // Argumente A und B bzw. A und Scalierungsfaktor
    //          KonstA, KonstB...
    //           |    |
    // INPUT    v    v
    // _in1 _ _in2   |
    //    \ /    \   |
    //     o      |  |
    //     |      | /
    //     |      /v DivideBy0Flag_0 xor DivideBy0Flag_1
    //     v     /
    // Functionblock
    //
    //    \         /
    //     \       /
    //      \     /
    //       \---/
    //         |
    //         |
    //       _OUTPUT
    [EnumItemDisplayName(ADD, "lblAdd")]
    [EnumItemDisplayName(SUB, "lblSubtract")]
    [EnumItemDisplayName(MUL, "lblMultiply")]
    [EnumItemDisplayName(DIV, "lblDivide")]
    [EnumItemDisplayName(ADD_C, "lblAddconst")]
    [EnumItemDisplayName(SUB_C, "lblSubtractconst")]
    [EnumItemDisplayName(MUL_C, "lblMultiplyconst")]
    [EnumItemDisplayName(DIV_C, "lblDivideconst")]

    public enum ArithmeticModes
    {
        /// <summary>
        /// = "lblAdd"
        /// </summary>
        ADD = 1,

        /// <summary>
        /// = "lblSubtract"
        /// </summary>
        SUB = 2,

        /// <summary>
        /// = "lblMultiply"
        /// </summary>
        MUL = 3,

        /// <summary>
        /// = "lblDivide"
        /// </summary>
        DIV = 4,

        /// <summary>
        /// = "lblAddconst"
        /// </summary>
        ADD_C = 5,

        /// <summary>
        /// = "lblSubtractconst"
        /// </summary>
        SUB_C = 6,

        /// <summary>
        /// = "lblMultiplyconst"
        /// </summary>
        MUL_C = 7,

        /// <summary>
        /// = "lblDivideconst"
        /// </summary>
        DIV_C = 8,
    }
}
