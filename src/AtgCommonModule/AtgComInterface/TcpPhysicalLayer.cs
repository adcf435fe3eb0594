/*
 * Carries byte traffic to a device over a TCP socket, optionally wrapped in TLS. Connect tries
 * plain TCP and then TLS, each on a new TcpClient, and accepts a connection only if a ping in the
 * transport package format gets the expected answer. Server certificates are checked against an
 * embedded root certificate, and the outcome is kept in two flags. Read and Write use the stream
 * chosen at connect time and drop the connection on any error. A lock shared by Connect,
 * Disconnect and Connected serializes changes to the client.
 */
using DravaRia.AtgCommunication;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace AtgCommonModule.AtgComInterface
{
    public class TcpPhysicalLayer : IPhysicalLayer
    {
        private TcpClient _client;
        private Stream _dataStream;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Used by Port whenever the constructor was given a negative port; the constructor's
        /// default is -1.
        /// </summary>
        private const int DEFAULT_PORT = 4838;

        private static X509Certificate2 RootCertificate
        {
            get { return _rootCertificate.Value; }
        }

        /// <summary>
        /// Loaded once, on first use, from a PEM resource in the entry assembly and shared by all
        /// instances.
        /// </summary>
        private static readonly Lazy<X509Certificate2> _rootCertificate = new Lazy<X509Certificate2>(() =>
        {
            using (var stream = Assembly.GetEntryAssembly().GetManifestResourceStream("DeviceUtility.Resources.rootCert.pem"))
            using (var mem = new MemoryStream())
            {
                // ReSharper disable once PossibleNullReferenceException - Resource should be available
                stream.CopyTo(mem);
                return new X509Certificate2(mem.ToArray());
            }
        });
        private readonly string _hostname;
        private readonly int _port;

        /// <summary>
        /// When true, ValidateServerCertificate accepts any server certificate and leaves the two
        /// TLS flags at their last values.
        /// </summary>
        public bool IgnoreServerCertificate { get; set; }

        public int Port
        {
            get { return _port < 0 ? DEFAULT_PORT : _port; }
        }

        /// <summary>
        /// Set during each TLS certificate check; both start true, so they stay true as long as no
        /// check has run.
        /// </summary>
        public bool TLSCertificateTimeRangeValid { get; private set; } = true;

        public bool TLSCertificateChainValid { get; private set; } = true;

        public TcpPhysicalLayer(string hostname, int port = -1)
        {
            _port = port;
            _hostname = hostname;
        }

        /// <summary>
        /// Guards _client across Connect, Disconnect and Connected; Read and Write do not take it.
        /// </summary>
        private readonly object _connectionMutex = new object();

        public bool Connect()
        {
            lock (_connectionMutex)
            {
                if (_client != null && _client.Connected)
                    return true;
                try
                {
                    Log.Debug("Attempting connection using TCP");
                    // Plain TCP is tried first; TLS runs only when the TCP attempt throws or the
                    // device does not answer the ping on it.
                    var result = TryConnect(ConnectTCP);
                    if (!result)
                    {
                        Log.Debug("Attempting connection using TLS");
                        result = TryConnect(ConnectTLS);
                    }

                    return result;
                }
                catch (AuthenticationException)
                {
                    throw;
                }
                catch (AtgTooManyConnectionsException)
                {
                    throw;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private bool TryConnect(Func<TcpClient, Stream> connectionMethod)
        {
            // Each attempt starts from a new TcpClient, so the socket left by a failed TCP attempt
            // is closed before TLS tries again.
            if (_client != null)
            {
                _client.Close();
                _client.Dispose();
            }
            _client = new TcpClient();
            try
            {
                _dataStream = connectionMethod(_client);
                // An open socket alone does not count as success; the device must also answer the
                // ping.
                if (!IsCmpPingPossible())
                {
                    Log.WarnFormat("Ping not possible using {0}", connectionMethod.GetMethodInfo().Name);
                    return false;
                }
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (AtgTooManyConnectionsException)
            {
                Log.Error("Connection rejected by device: Too many connections");
                throw;
            }
            catch (Exception e)
            {
                Log.Error("Connection failed using "+ connectionMethod.GetMethodInfo().Name + ":", e);
                return false;
            }
            Log.DebugFormat("Connection successful using {0}", connectionMethod.GetMethodInfo().Name);
            return true;
        }

        private NetworkStream ConnectTCP(TcpClient client)
        {
            // Configures the field _client, which TryConnect has just set to the same object as
            // the argument. Reads and writes time out after 5 seconds, and the connect wait below
            // gives up after 2.
            _client.NoDelay = true;
            _client.ReceiveTimeout = 5 * 1000;
            _client.SendTimeout = 5 * 1000;

            var connectRes = _client.BeginConnect(_hostname, Port, null, null);
            var connected = connectRes.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));
            // After 2 seconds without a connection an IOException is thrown, which TryConnect
            // turns into false.
            if (!connected)
            {
                throw new IOException(string.Format("Failed to connect: {0}", client.Client?.RemoteEndPoint));
            }
            _client.EndConnect(connectRes);
            return _client.GetStream();
        }

        private SslStream ConnectTLS(TcpClient client)
        {
            // Builds on a plain TCP stream from ConnectTCP and requires encryption; certificate
            // checks go through ValidateServerCertificate.
            var clientStream = new SslStream(ConnectTCP(client), false, ValidateServerCertificate, null,
                                             EncryptionPolicy.RequireEncryption);

            // SslProtocols.None lets the operating system choose the protocol version, and the
            // false argument turns off revocation checking.
            var authenticateRes =  clientStream.BeginAuthenticateAsClient(_hostname, null, SslProtocols.None, false, null, null);
            var authenticated = authenticateRes.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));
            if (!authenticated)
            {
                // A handshake slower than 2 seconds ends here; a CryptographicException is not an
                // AuthenticationException, so TryConnect reports false instead of rethrowing.
                throw new CryptographicException("Failed to authenticate as client.");
            }
            clientStream.EndAuthenticateAsClient(authenticateRes);
            return clientStream;
        }

        private static bool BuildCertificateChain(X509Chain chain, X509Certificate2 rootCert, X509Certificate2 hostCert)
        {
            // Revocation is not checked, and the embedded root certificate is given as an extra
            // store so that the chain can end at it.
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreRootRevocationUnknown;
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.ExtraStore.Add(RootCertificate); // Add additionally trusted root certificate
            if (!chain.Build(hostCert))
            {
                // Check status list of chain to ignore certificate errors
                var statusValid = chain.ChainStatus.All(chainStatus =>
                {
                    if (chainStatus.Status == X509ChainStatusFlags.NoError)
                        return true;
                    // Ignore certificate authority errors
                    if (chainStatus.Status == X509ChainStatusFlags.UntrustedRoot)
                    {
                        var root = chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Thumbprint;
                        return rootCert.Thumbprint == root;
                    }
                    return false;
                });
                return statusValid;
            }
            return true;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (IgnoreServerCertificate)
                return true;

            var rootCertificate = RootCertificate;
            var clientCertificate = new X509Certificate2(certificate);

            // certificate chain
            TLSCertificateChainValid = BuildCertificateChain(chain, rootCertificate, clientCertificate);

            // time validity
            TLSCertificateTimeRangeValid = chain.ChainStatus.All(x => x.Status != X509ChainStatusFlags.NotTimeValid);

            // The connection is accepted only when both checks pass. Otherwise the SSL policy
            // errors are logged and false makes the handshake throw an AuthenticationException,
            // which Connect passes on.
            if (TLSCertificateChainValid && TLSCertificateTimeRangeValid)
                return true;

            Log.ErrorFormat("SSL Error: {0}", sslPolicyErrors);
            return false;
        }

        private bool IsCmpPingPossible()
        {
            // Sends a ping from address 0 to 1 with a two-byte zero payload; a valid reply swaps
            // the two addresses and keeps the same protocol id.
            var pack = new TransportLayerPackage();
            pack.SourceAddress = 0;
            pack.DestinationAddress = 1;
            pack.ProtocolId = (ushort)ProtocolIds.CmdProtocolPing;
            pack.Payload = new byte[2];

            try
            {
                pack.Send(this);
                var resultPackage = TransportLayerPackage.Recv(this);

                if (resultPackage.SourceAddress != 1 || resultPackage.DestinationAddress != 0 ||
                    resultPackage.ProtocolId != (ushort)ProtocolIds.CmdProtocolPing)
                    return false;

                // A payload of 0,1 means success and 2,1 means the device refuses another
                // connection. Any other answer, or a payload shorter than two bytes, counts as
                // failure.
                if (resultPackage.Payload[0] == 0 && resultPackage.Payload[1] == 1)
                {
                    Log.Debug("Echo command (Ping) was successful");
                    return true;
                }
                if (resultPackage.Payload[0] == 2 && resultPackage.Payload[1] == 1)
                {
                    throw new AtgTooManyConnectionsException();
                }
            }
            catch (AtgTooManyConnectionsException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Error("Failed to execute Echo command (Ping) via Command message protocol:", e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Any write error closes the connection before the exception is passed on, so the caller
        /// has to reconnect.
        /// </summary>
        public void Write(byte[] buffer)
        {
            try
            {
                _dataStream.Write(buffer, 0, buffer.Length);
            }
            catch (Exception e)
            {
                Log.Error("Failed to write to TCP data stream", e);
                Disconnect();
                throw;
            }
        }

        private bool SocketConnected()
        {
            // Reports false only when the socket polls readable yet a one-byte peek returns
            // nothing, meaning the peer closed; with no client or no socket it reports true.
            return _client == null || _client.Client == null || !_client.Client.Poll(0, SelectMode.SelectRead) ||
                   _client.Client.Receive(new byte[1], SocketFlags.Peek) != 0;
        }

        public byte[] Read(int len)
        {
            try
            {
                var readBytes = 0;
                // Collects exactly len bytes over as many stream reads as needed; a len of 0
                // returns an empty array at once.
                var res = new byte[len];

                while (readBytes < len && SocketConnected())
                {
                    var bytes = _dataStream.Read(res, readBytes, len - readBytes);
                    if (bytes == 0)
                    {
                        // A zero-byte read means the stream ended, so the bytes gathered so far
                        // are checked for a TLS alert before giving up.
                        CheckTlsAlert(readBytes, res);
                        break;
                    }

                    readBytes += bytes;
                }

                // A short result, whether from the end of the stream or a closed socket, becomes
                // an EndOfStreamException; the catch below logs it, disconnects and rethrows.
                if (readBytes < len)
                {
                    throw new EndOfStreamException(string.Format("Connection closed after {0} of {1} bytes", readBytes, len));
                }

                return res;
            }
            catch (Exception e)
            {
                Log.Error(string.Format("Error while Read {0} bytes", len), e);
                Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Only a read that ended after exactly 7 bytes is checked: a 5-byte record header plus a
        /// 2-byte alert body. For example, 21, 3, 3, 0, 2, 2, 40 gives a record length of
        /// 0&lt;&lt;8|2 = 2 and level 2. That alert is logged as HandshakeFailure and an
        /// EndOfStreamException is thrown; any other content returns without effect.
        /// </summary>
        private static void CheckTlsAlert(int bytesReceived, byte[] buffer)
        {
            // Check whether received packet is an TLS encoded alert
            if (bytesReceived != 7)
            {
                return;
            }

            var recordType = buffer[0];
            var versionMajor = buffer[1];
            var versionMinor = buffer[2];
            var recordLength = (ushort)((buffer[3] << 8) | buffer[4]);
            var messageLevel = buffer[5];
            var messageType = buffer[6];

            // 21 = alert record; 2 = alert message length of 2 bytes; 2 = alert level type "fatal"
            if (recordType != 21 || recordLength != 2 || messageLevel != 2)
            {
                return;
            }

            // Log the known alert message text
            var alertMessageText = Enum.IsDefined(typeof (TlsAlertMessageTypes), messageType)
                ? Enum.GetName(typeof (TlsAlertMessageTypes), messageType)
                : messageType.ToString();
            Log.Error(string.Format("Failed to read data. A TLS alert of level 'Fatal' occured. TLS legacy version major={0} and minor={1}. Alert message: {2}",
                    versionMajor, versionMinor, alertMessageText));

            throw new EndOfStreamException("TLS error occured that has ended the network stream");
        }

        public bool Reconnect()
        {
            try
            {
                // Connect runs only when Disconnect succeeded; exceptions from either, including
                // authentication failures, become false.
                return Disconnect() && Connect();
            }
            catch
            {
                return false;
            }
        }

        public bool Disconnect()
        {
            lock (_connectionMutex)
            {
                try
                {
                    if (_client != null)
                    {
                        _client.Close();
                        _client = null;
                        _dataStream = null;
                    }
                    return true;
                }
                catch
                {
                    // If Close throws, the client is still dropped so that the next Connect starts
                    // fresh, but false is returned.
                    _client = null;
                    return false;
                }
            }
        }

        public bool Connected
        {
            get
            {
                lock (_connectionMutex)
                {
                    return _client != null && _client.Connected;
                }
            }
        }

        public string ConnectionName
        {
            get { return _hostname; }
        }

        public ConnectionQualityEnum ConnectionQuality
        {
            // Always reports full connectivity, whatever the socket's state.
            get { return ConnectionQualityEnum.FullConnectivity; }
        }
    }

    /// <summary>
    /// Names for the alert codes read in CheckTlsAlert; a code not listed here is logged as its
    /// number.
    /// </summary>
    internal enum TlsAlertMessageTypes : byte
    {
        CloseNotify = 0,
        UnexpectedMessage = 10,
        BadRecordMac = 20,
        DecryptionFailed = 21,
        RecordOverflow = 22,
        DecompressionFailure = 30,
        HandshakeFailure = 40,
        BadCertificate = 42,
        UnsupportedCertificate = 43,
        CertificateRevoked = 44,
        CertificateExpired = 45,
        CertificateUnknown = 46,
        IllegalParameter = 47,
        UnknownCA = 48,
        AccessDenied = 49,
        DecodeError = 50,
        DecryptError = 51,
        ExportRestriction = 60,
        ProtocolVersion = 70,
        InsufficientSecurity = 71,
        InternalError = 80,
        UserCancelled = 90,
        NoRenegotiation = 100,
        UnsupportedExtension = 255
    }
}
