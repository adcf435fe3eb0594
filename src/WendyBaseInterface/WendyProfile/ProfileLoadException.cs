/*
 * Exception carrying only a message; ProfileConstandException derives from it.
 */
using System;

namespace WendyBaseInterface.WendyProfile
{
    public class ProfileLoadException : Exception
    {
        public ProfileLoadException(string msg) : base(msg)
        {
        }
    }
}
