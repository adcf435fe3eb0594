/*
 * Byte-backed choice between the Api618 convention (1) and the non-Api618 convention (2), with a
 * display label key for each value.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure;


[EnumItemDisplayName(Api618Enum.Api618Convention, "lblApi618Convention", 0)]
[EnumItemDisplayName(Api618Enum.NonApi618Convention, "lblNonApi618Convention", 0)]
public enum Api618Enum : byte
{
    Api618Convention = 1,
    NonApi618Convention = 2,
}
