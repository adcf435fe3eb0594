/*
 * Enumerates the three program states a system can have.
 */
using DravaRia;

namespace WendyBaseInterface.WendySystem
{
    public enum SystemProgramState
    {
        /// <summary>
        /// As the first member, Unknown is the enum's default value.
        /// </summary>
        Unknown,
        Locked,
        Unlocked
    }
}
