/*
 * Byte-backed key type enum: MultiEventWheel is 1 and Key is 2, and each value has a display label
 * key.
 */
using CommonDAVFramework.Attributes;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure
{
    [EnumItemDisplayName(KeyTypeEnum.MultiEventWheel, "lblMultiEventWheel", 0)]
    [EnumItemDisplayName(KeyTypeEnum.Key, "lblKey", 0)]
    public enum KeyTypeEnum : byte
    {
        MultiEventWheel = 1,

        /// <summary>
        /// normal key
        /// </summary>
        Key = 2,
    }
}
