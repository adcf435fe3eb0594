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

        public AtgConnectionResult() : this(ConnectionResults.UNKNOWN, null) { }
        public AtgConnectionResult(ConnectionResults _conRes)
        {
            this.ConnectionResult = _conRes;
            this.Exception = null;
        }
        public AtgConnectionResult(ConnectionResults _conRes, AtgConnectionException e) : this(_conRes)
        {
            this.Exception = e;
        }
    }
}
