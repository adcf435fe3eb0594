/*
 * Byte-backed choice of chamber 1 or chamber 2, with a display label key for each value.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure;

[EnumItemDisplayName(ChamberEnum.Chamber1, "lblChamber1", 0)]
[EnumItemDisplayName(ChamberEnum.Chamber2, "lblChamber2", 0)]
public enum ChamberEnum : byte
{
    Chamber1 = 1,
    Chamber2 = 2
}
