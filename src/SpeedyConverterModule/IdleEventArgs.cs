/*
 * Event data that carries a single idle flag; it is set at construction and can be changed later.
 */
using System;

namespace SpeedyConverterModule
{
    public class IdleEventArgs : EventArgs
    {
        private bool _isIdle;

        public IdleEventArgs(bool isIdle)
        {
            _isIdle = isIdle;
        }

        public bool IsIdle
        {
            get { return _isIdle; }
            set { _isIdle = value; }
        }
    }
}
