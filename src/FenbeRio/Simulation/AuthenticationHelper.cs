using WendyBaseInterface.DeviceFunctions;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using IxveRa.Commands;
using CommonDeviceInterface.DeviceFunctions;
using System.Threading;

namespace FenbeRio.Simulation
{
    static class AuthenticationHelper
    {
        /// <summary>
        /// Tries SetPassword up to 10 times. If the device reports it is already logged in, it
        /// forces authentication with the same credentials.
        /// </summary>
        public static void EnsureAuthentication(DixonMonitorDevice device)
        {
            string Password = "";
            ICredentials authPw = new PasswordOnlyCredentials(Password);
            bool forceAuth = false;



            // try up to 10 times
            for (int i = 10; i > 0; i--)
            {
                try
                {

                    SetPassword wendyCommand = new SetPassword(Password, Password);
                    device.CommandExecution.ExcuteCmd(wendyCommand);

                    break;
                }
                catch (EnhancedCommandErrorException _ex)
                {
                    switch (_ex.ErrorCode)
                    {
                        // Any other error code, or reaching the limit on retries, ends without
                        // forcing authentication.
                        case (uint)EnhancedCommandErrorExceptionCode.SourceDestinationMatch:
                            // change password failed, because we were already logged in
                            forceAuth = true;
                            break;
                        case (uint)EnhancedCommandErrorExceptionCode.ProtocolError:
                            // device seems to be busy => give it some time and try again
                            Thread.Sleep(25);
                            break;
                    };
                }

            }
            if (forceAuth)
            {
                // we have not been aware of beeing logged in for any reason
                device.AtgSocket.ForceAuthentication(authPw);
            }
        }
    }
}
