/*
 * Byte-backed enum of three ISF validation modes, each mapped to a display-name resource key for
 * the UI.
 */
using CommonDAVFramework.Attributes;

namespace SpeedyConverterModule.CaliVeriWizard
{
    [EnumItemDisplayName(ISFValidationEnum.Off, "lblOffShort")]
    [EnumItemDisplayName(ISFValidationEnum.Full, "lblFull")]
    [EnumItemDisplayName(ISFValidationEnum.Reduced, "lblReduced")]
    public enum ISFValidationEnum : byte
    {
        Off = 0x00,

        Full = 0x01,

        Reduced = 0x02
    }
}
