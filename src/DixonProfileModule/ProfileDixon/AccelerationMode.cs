/*
 * Acceleration setting stored as a ushort, High 0 and Low 1, each tied to a display label key.
 */
using CommonAdministrativeInterface;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DixonProfileModule.Interfaces;
using static WendyProfileModule.ProfileHelper;

namespace DixonProfileModule.ProfileDixon
{
    [EnumItemDisplayName(AccelerationMode.High, "lblHighAcceleration")]
    [EnumItemDisplayName(AccelerationMode.Low, "lblLowAcceleration")]
    public enum AccelerationMode : ushort
    {
        /// <summary>
        /// Being 0, High is also the enum's default value.
        /// </summary>
        High = 0,
        Low = 1
    }
}
