using System;
using System.Linq;

namespace SpeedyConverterModule.STMBoot
{
    /// <summary>
    /// Contains all event-information, for a event raised from the async flashing process.
    /// </summary>
    public class FlashStateProgressEventArgs : EventArgs
    {
        FlashStates _flashState;
        double _progress;
        int _maxStateValue;

        /// <summary>
        /// maxStateValue 0 means progress is already absolute and ProgressRelative is 0.
        /// </summary>
        public FlashStateProgressEventArgs(FlashStates state, double progress, int maxStateValue = 0)
        {
            this._flashState = state;
            this._progress = progress;
            this._maxStateValue = maxStateValue;
        }

        public FlashStates FlashState
        {
            get { return _flashState; }
        }

        public double Progress
        {
            get { return _progress; }
        }

        public int MaxStateValue
        {
            get { return _maxStateValue; }
        }

        /// <summary>
        /// Returns the absolute progress. This means a range from 0-100 over all FlashStates
        /// </summary>
        public int ProgressTotal
        {
            get
            {
                // No maxValue is given, so the given progressValue is already absolut
                if ( MaxStateValue == 0 )
                {
                    return (int)FlashState;
                }

                // The FlashStates value is the start percentage of the state; e.g. state 20, max
                // 60, progress 0.5 gives 20 + 20 = 40.
                return (int)FlashState + (int)((MaxStateValue - (int)FlashState) * Progress);
            }
        }

        /// <summary>
        /// Returns the progress, that is releated to the current FlashState, in percent
        /// </summary>
        public int ProgressRelative
        {
            get
            {
                if ( MaxStateValue == 0 )
                {
                    return 0;
                }

                // Progress is a 0 to 1 fraction, so 0.25 gives 25.
                return (int)(Progress * 100);
            }
        }



    }
}
