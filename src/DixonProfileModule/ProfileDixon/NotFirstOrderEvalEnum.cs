/*
 * Evaluation kinds stored as a byte, each with a display label: Peak2Peak 0, Zero2Peak 1 and Rms
 * 2.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System.Security.AccessControl;

namespace DixonProfileModule.ProfileDixon
{
    [EnumItemDisplayName(NotFirstOrderEvalEnum.Peak2Peak, "lblPeak2Peak")]
    [EnumItemDisplayName(NotFirstOrderEvalEnum.Zero2Peak, "lblZero2Peak")]
    [EnumItemDisplayName(NotFirstOrderEvalEnum.Rms, "lblRms")]
    public enum NotFirstOrderEvalEnum : byte
    {
        /// <summary>
        /// Peak2Peak is the default value.
        /// </summary>
        Peak2Peak = 0,
        Zero2Peak = 1,
        Rms = 2  
    };
}
