/*
 * Byte-backed choice of where rod load is taken, AtCrossHeadPin (1) or AtPistonRod (2), with a
 * display label key for each value.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure
{
    [EnumItemDisplayName(RodLoadEnum.AtCrossHeadPin, "lblAtCrossHeadPin", 0)]
    [EnumItemDisplayName(RodLoadEnum.AtPistonRod, "lblAtPistonRod", 0)]
    public enum RodLoadEnum : byte
    {
        AtCrossHeadPin = 1,
        AtPistonRod = 2
    }
}
