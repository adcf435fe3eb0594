using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Version info received from the device, split into four parts fixed at construction.
    /// </summary>
    public class OnVersionInfoReceivedEvent : IStateMachineEvent
    {
        private short _Major;
        private ushort _Minor;
        private ushort _Build;
        private ushort _Revision;

        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the version info has been received successfully.
        /// </summary>
        /// <param name="major">The version info's major value.</param>
        /// <param name="minor">The version info's minor value.</param>
        /// <param name="build">The version info's build value.</param>
        /// <param name="revision">The version info's revision value.</param>
        public OnVersionInfoReceivedEvent(short major, ushort minor, ushort build, ushort revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        /// <summary>
        /// Signed short, unlike the three unsigned parts, so it holds -32768 to 32767 while the
        /// others hold 0 to 65535.
        /// </summary>
        public short Major
        {
            get
            {
                return _Major;
            }
            private set
            {
                _Major = value;
            }
        }

        /// <summary>
        /// Minor, build and revision each store an unsigned 16-bit value passed through unchanged.
        /// </summary>
        public ushort Minor
        {
            get
            {
                return _Minor;
            }
            private set
            {
                _Minor = value;
            }
        }

        public ushort Build
        {
            get
            {
                return _Build;
            }
            private set
            {
                _Build = value;
            }
        }

        public ushort Revision
        {
            get
            {
                return _Revision;
            }
            private set
            {
                _Revision = value;
            }
        }
    }
}
