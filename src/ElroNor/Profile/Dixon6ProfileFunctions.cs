/*
 * Holds two shared, settable reset-latch function addresses for channel-OK 1 and 2.
 */
using DravaRia.AtgCommunication;

namespace ElroNor.Profile
{
    public static class Dixon6ProfileFunctions
    {
        public static BlockAddress Ba_ResetLatchCok1Fct;
        public static BlockAddress Ba_ResetLatchCok2Fct;
    }
}
