/*
 * Pairs a connection outcome with an optional exception that explains it. Both values are fixed
 * once a constructor has run, because the setters are private.
 */
using System;

namespace DravaRia.AtgCommunication
{
    public class AtgConnectionResult : IAtgConnectionResult
    {
        private ConnectionResults _connectionResult;
        public ConnectionResults ConnectionResult
        {
            get { return _connectionResult; }
            private set { _connectionResult = value; }
        }

        private AtgConnectionException _exception;
        public AtgConnectionException Exception
        {
            get { return _exception; }
            private set { _exception = value; }
        }

        /// <summary>
        /// With no arguments the result is UNKNOWN and carries no exception.
        /// </summary>
        public AtgConnectionResult() : this(ConnectionResults.UNKNOWN, null) { }
        public AtgConnectionResult(ConnectionResults connectionResult)
        {
            this.ConnectionResult = connectionResult;
            this.Exception = null;
        }
        /// <summary>
        /// Chains to the one-argument constructor, which clears Exception first, and then stores
        /// the given exception, which may be null.
        /// </summary>
        public AtgConnectionResult(ConnectionResults connectionResult, AtgConnectionException e) : this(connectionResult)
        {
            this.Exception = e;
        }
    }
}
