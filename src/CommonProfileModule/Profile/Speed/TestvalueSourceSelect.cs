/*
 * Enumerates the two choices, speed or acceleration, stored as a byte and each tied to a label
 * key.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.Speed.Functions;
using DryIoc;

namespace CommonProfileModule.Profile.Speed
{
    [EnumItemDisplayName(TestvalueSourceSelect.SPEED, "lblSpeed")]
    [EnumItemDisplayName(TestvalueSourceSelect.ACCELERATION, "lblAcceleration")]
    public enum TestvalueSourceSelect : byte
    {
        SPEED = 0,
        /// <summary>
        /// Implicitly 1.
        /// </summary>
        ACCELERATION
    }

}
