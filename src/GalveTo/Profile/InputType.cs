/*
 * Lists the input types, each with an explicit int value and a display-label key.
 */
namespace GalveTo.Profile
{
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

/// <summary>
/// Depending on inputType there are different avalaible functions
/// </summary>
[EnumItemDisplayName(InputType.TC_TC, "lblTctc")]
[EnumItemDisplayName(InputType.TC_RTD, "lblTcrtd")]
[EnumItemDisplayName(InputType.RTD, "lblRtd")]
[EnumItemDisplayName(InputType.PROCESS, "lblProcess")]
[EnumItemDisplayName(InputType.OFF, "lblOff")]
public enum InputType
{
    TC_TC = 0,

    TC_RTD = 1,

    RTD = 2,

    /// <summary>
    /// Value 3 is skipped, so PROCESS is 4 and OFF is 5.
    /// </summary>
    PROCESS = 4,

    OFF = 5
}
}
