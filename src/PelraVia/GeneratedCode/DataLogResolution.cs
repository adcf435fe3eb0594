using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Members start at 1 and alternate signed and unsigned for each width: 1 and 2 are 8 bit, 3
    /// and 4 are 16 bit, 5 and 6 are 32 bit.
    /// </summary>
    [EnumItemDisplayName(S8, "lbl8Bitsigned")]
    [EnumItemDisplayName(U8, "lbl8Bitunsigned")]
    [EnumItemDisplayName(S16, "lbl16Bitsigned")]
    [EnumItemDisplayName(U16, "lbl16Bitunsigned")]
    [EnumItemDisplayName(S32, "lbl32Bitsigned")]
    [EnumItemDisplayName(U32, "lbl32Bitunsigned")]
    public enum DataLogResolution
    {
        /// <summary>
        /// 8 Bit signed
        /// = "lbl8Bitsigned"
        /// </summary>
        S8 = 1,

        /// <summary>
        /// 8 Bit unsigned
        /// = "lbl8Bitunsigned"
        /// </summary>
        U8 = 2,

        /// <summary>
        /// 16 Bit signed
        /// = "lbl16Bitsigned"
        /// </summary>
        S16 = 3,

        /// <summary>
        /// 16 Bit unsigned
        /// = "lbl16Bitunsigned"
        /// </summary>
        U16 = 4,

        /// <summary>
        /// 32 Bit signed
        /// = "lbl32Bitsigned"
        /// </summary>
        S32 = 5,

        /// <summary>
        /// 32 Bit unsigned
        /// = "lbl32Bitunsigned"
        /// </summary>
        U32 = 6,
    }
}
