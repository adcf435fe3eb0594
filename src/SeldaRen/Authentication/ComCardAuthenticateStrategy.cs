/*
 * Logs the user in to the card over its card connection with a two-step challenge and response.
 * Init registers a handler for channel 5. ForceAuthentication gets a password on the GUI thread
 * and calls Authenticate, which stores the level, password and user name in fields, sends a
 * request, then polls for a result. The handler runs as packets arrive. It answers the challenge
 * packet with a hashed response built from those fields, and it stores the result code that ends
 * the polling. CleanUp removes the handler.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using CommonDeviceInterface.DeviceFunctions;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using log4net.Core;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using SeldaRen.Properties;
using System.Windows;
using DravaRia.Dialogs;

namespace SeldaRen.Authentication
{
    /// <summary>
    /// Exported through MEF as an IAuthenticateStrategy so it can be picked by CanAuthenticate.
    /// </summary>
    [Export(typeof(IAuthenticateStrategy))]
    public class ComCardAuthenticateStrategy : IAuthenticateStrategy
   
    {
        #region Fields

        private readonly IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();

        private readonly I18NResourceDictionary strings = new I18NResourceDictionary
                                                              {ModuleId = "SharedDictionaries_Gobal"};

        private uint userlevel = 0;
        private string password = null;
        private string username = null;
        /// <summary>
        /// Null means no result packet has arrived yet; the packet handler sets it and Authenticate
        /// polls it.
        /// </summary>
        private uint? AuthenticateErrorCode;
        private IAtgSocket socket;
        #endregion

        public void Init(IAtgComInterface comInterface)
        {
            socket = comInterface.GetCardConnection(0, 1);
            // If no connection is returned, no handler is registered, so no reply is ever
            // processed.
            if (socket != null)
                socket.AddPacketHandler(5, Socket_Cmp_PacketReceived);
            // The interface starts with a not-logged-in user until ForceAuthentication succeeds.
            comInterface.CurrentUser = new ComCardUserInfo(false);
        }

        public void CleanUp()
        {
            if (socket != null)
                socket.RemovePacketHandler(Socket_Cmp_PacketReceived);

        }

        public UserAuthenticationResult ForceAuthentication(CommonDeviceInterface.DeviceFunctions.ICredentials credentials = null)
        {
            PasswordOnlyCredentials passwordCredentials = credentials as PasswordOnlyCredentials;
            // Null credentials are allowed and lead to the password dialog; any other credential
            // type is rejected.
            if (credentials != null && passwordCredentials == null)
            {
                throw new ArgumentException("Credentials are not derived from PasswordOnlyCredentials");
            }

            // The whole prompt-and-authenticate sequence runs synchronously on the GUI thread,
            // with the wait allowed up to 24 hours.
            return UiTaskHandler.DoInGUISync(delegate
            {
                Tuple<ResultEnum, string> result;
                // A missing or empty password opens the dialog; Cancel there gives a non-Ok result
                // and the attempt is reported as Aborted.
                if (passwordCredentials == null || passwordCredentials.Password.Length == 0)
                {
                    result = msgProvider.ShowModalMsg<string>(strings["lblEnterPassword"] as string, new EnterPasswordDialog(), ButtonSetEnum.OkCancel);
                }
                else
                {
                    result = new Tuple<ResultEnum, string>(ResultEnum.Ok, passwordCredentials.Password);
                }

                ComCardUserInfo loggedInUser = null;
                AuthenticationAttemptResult authenticationAttemptResult = AuthenticationAttemptResult.Failed;
                if (result.Item1 == ResultEnum.Ok)
                {
                    string errorMsg = null;
                    // Level 2 is always requested, whatever the caller passed.
                    const uint cUserLevel = 2;
                    // The name sent to the card is the Windows session user, not anything from the
                    // credentials.
                    string username = Environment.UserName;
                    switch (Authenticate(cUserLevel, result.Item2, username))
                    {
                        case AuthenticateResultEnum.Ok:
                            authenticationAttemptResult = AuthenticationAttemptResult.Success;
                            loggedInUser = new ComCardUserInfo(true);
                            break;
                        case AuthenticateResultEnum.TimeOut:
                            errorMsg = strings["lblTimeOut"] as string;
                            break;
                        case AuthenticateResultEnum.InvalidHash:
                            errorMsg = strings["lblWrongPassword"] as string;
                            break;
                        case AuthenticateResultEnum.InvalidUserLevel:
                            errorMsg = strings["lblInsufficientRights"] as string;
                            break;
                        // InvalidClientType and UnknownErrorCode both land here as an unexpected
                        // error.
                        default:
                            errorMsg = strings["lblUnexpectedError"] as string;
                            break;
                    }

                    // errorMsg stays null only in the Ok case, so every failure shows one modal
                    // error.
                    if (errorMsg != null)
                    {
                        msgProvider.ShowModalMsg(strings["lblError"] as string, errorMsg, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                    }
                }
                else
                {
                    authenticationAttemptResult = AuthenticationAttemptResult.Aborted;
                }

                // loggedInUser is non-null only on Success.
                return new UserAuthenticationResult(authenticationAttemptResult, loggedInUser);
            }, false, TimeSpan.FromHours(24));

        }

        
        private AuthenticateResultEnum Authenticate(uint userlevel, string password, string username)
        {
            // Stored in fields because the packet handler builds the response from them when the
            // challenge arrives.
            this.userlevel = userlevel;
            this.password = password;
            this.username = username;

            // Reset before sending so a code left from an earlier attempt cannot end this wait
            // early.
            AuthenticateErrorCode = null;



            AuthenticateInit();

            // Waits at most 300 × 10 ms, about 3 seconds, stopping as soon as the handler stores a
            // code.
            for (int i = 0; (AuthenticateErrorCode == null) && (i < 300); i++)
            {
                Thread.Sleep(10);
            }

            if (AuthenticateErrorCode == null)
            {
                return AuthenticateResultEnum.TimeOut;
            }
            else switch (AuthenticateErrorCode)
                {
                    case 0:
                        return AuthenticateResultEnum.Ok;
                    case 1:
                        return AuthenticateResultEnum.InvalidClientType;
                    case 2:
                        return AuthenticateResultEnum.InvalidUserLevel;
                    case 3:
                        return AuthenticateResultEnum.InvalidHash;
                    default:
                        return AuthenticateResultEnum.UnknownErrorCode;
                }
        }

        // erste Rechneteil des Logons ruft Random aus der ComCard ab
        private void AuthenticateInit()
        {
         
            // Two-byte request: type 0x04, code 0x00; the reply with code 0x01 carries the
            // challenge.
            byte[] data = new byte[2];
            data[0] = 0x04;
            data[1] = 0x00;

            socket.SendPacket(5, data);
        }


        //*********************************
        // Eigene Logon-Methode !

        // Antwort auf AuthenticateInit()
        private void Socket_Cmp_PacketReceived(byte[] packet)
        {
            // Type 0x04 with code 0x01 or 0x03 reads a uint from bytes 2–5 in machine byte order;
            // all other packets are ignored.
            byte type = packet[0];
            byte code = packet[1];

          
            if (type == 0x04)
            {
                switch (code)
                {
                    case 0x01:
                        uint randomNumber = BitConverter.ToUInt32(packet, 2);
                        // Uses the level, password and name stored by Authenticate.
                        AuthenticateResponse(randomNumber, userlevel, password, username);
                        break;
                    case 0x03:
                        uint value = BitConverter.ToUInt32(packet, 2);
                        // Setting this ends the polling loop in Authenticate.
                        AuthenticateErrorCode = value;
                        break;
                }
            }
        }

        // 2.Rechenteil
        private void AuthenticateResponse(uint randomNumber, uint userlevel, string password, string username)
        {
            // 130 bytes: 2 header bytes, a 108-byte block from offset 2, and a 20-byte hash from
            // offset 110.
            byte[] data = new byte[130];
            data[0] = 0x04;
            data[1] = 0x02;

            // Block layout: 4 zero bytes, 4 bytes of user level, then the UTF-8 user name cut to
            // 100 bytes, with zero padding after it.
            byte[] temp = new byte[108];

            Array.Copy(BitConverter.GetBytes(0u), 0, temp, 0, 4);
            Array.Copy(BitConverter.GetBytes(userlevel), 0, temp, 4, 4);
            byte[] userNameBytes = Encoding.UTF8.GetBytes(username);
            Array.Copy(userNameBytes, 0, temp, 8, Math.Min(userNameBytes.Length, 100));

            var sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            // Hashes the 108-byte block, then the 4 challenge bytes, then the UTF-8 password;
            // SHA-1 gives exactly 20 bytes.
            byte[] hashBytes = sha1.ComputeHash(temp.
                    Concat(BitConverter.GetBytes(randomNumber)).
                    Concat(Encoding.UTF8.GetBytes(password)).ToArray());

            Array.Copy(temp, 0, data, 2, 108);
            Array.Copy(hashBytes, 0, data, 110, 20);

            socket.SendPacket(5, data);
      }



        public bool CanAuthenticate(AbstractBlock cardInfoBlock)
        {
            Info info = cardInfoBlock as Info;
            // True only for an Info block whose module type equals the Comcard type.
            return info == null ? false : info.Moduletype == new ModuleTypes().Comcard;
        }

        /// <summary>
        /// Nothing needs undoing after a canceled login here.
        /// </summary>
        public void HandleCanceledLogin(IAtgComInterface comInterface)
        {
            // Nothing
        }
    }
}
