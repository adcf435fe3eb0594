using System;

namespace DravaRia.ZallenixCommunication
{
    public class ZallenixConnectionResult : IZallenixConnectionResult
    {
        private ConnectionResults _connectionResult;
        public ConnectionResults ConnectionResult
        {
            get { return _connectionResult; }
            private set { _connectionResult = value; }
        }

        private ZallenixConnectionException _exception;
        public ZallenixConnectionException Exception
        {
            get { return _exception; }
            private set { _exception = value; }
        }

        public ZallenixConnectionResult() : this(ConnectionResults.UNKNOWN, null) { }
        public ZallenixConnectionResult(ConnectionResults _conRes)
        {
            this.ConnectionResult = _conRes;
            this.Exception = null;
        }
        public ZallenixConnectionResult(ConnectionResults _conRes, ZallenixConnectionException e) : this(_conRes)
        {
            this.Exception = e;
        }
    }
}
