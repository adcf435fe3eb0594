/*
 * Authenticates a user against a ComCardPro card over an ATG connection. Init binds the
 * command-execution and data-exchange services to the socket from card connection (0, 1).
 * EnsureConnectionIsEstablished reconnects and rebinds whenever CleanUp or anything else has
 * cleared either socket. ForceAuthentication either logs in directly with supplied name/password
 * credentials or shows a modal login dialog on the GUI thread whose view model calls back into
 * AttemptAuthentication. AttemptAuthentication sends LoginViaCredentialsCmd and maps the reply or
 * device error code to a UserAuthenticationResult.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using SyvaTec.Commands.TelterenCmds;
using CommonDeviceInterface.DeviceFunctions;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.Authentication
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export(typeof(IAuthenticateStrategy))]
	public class ComCardProAuthenticateStrategy : IAuthenticateStrategy
	{
		protected static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		private readonly IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
		private readonly I18NResourceDictionary strings = new I18NResourceDictionary {ModuleId = "SharedDictionaries_Gobal"};

		private IAtgComInterface _comInterface;
		private IEnhancedCommandExecution _commandExecution;
		private IEnhancedDataExechange _dataExchange;
		
		public void Init(IAtgComInterface comInterface)
		{
			_comInterface = comInterface;
			IAtgSocket commandSocket = comInterface.GetCardConnection(0, 1);
			
			// Both services get the same socket object, here and on every reconnect.
			_commandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
			_commandExecution.Socket = commandSocket;
			_dataExchange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
			_dataExchange.Socket = commandSocket;
		}

		public void CleanUp()
		{
			if(_commandExecution != null)
			{
				_commandExecution.Socket = null;
			}
			if (_dataExchange != null)
			{
				_dataExchange.Socket = null;
			}
		}

		public UserAuthenticationResult ForceAuthentication(ICredentials credentials = null)
		{
			NamePasswordCredentials namePasswordCredentials = credentials as NamePasswordCredentials;
			// Null credentials are accepted and lead to the dialog; any other type that is not
			// NamePasswordCredentials is rejected.
			if (credentials != null && namePasswordCredentials == null)
			{
				throw new ArgumentException("Credentials are not assignable from NamePasswordCredentials");
			}

			// Connecting before the GUI work starts means the services handed to the dialog's view
			// model already have sockets.
			EnsureConnectionIsEstablished();
			// This is declared outside the lambda so the timeout handler can reach a dialog that
			// is still open.
			LoginDialogViewModel dialogViewModel = null;
			try
			{
				// The GUI-thread work runs synchronously with a 24-hour timeout, which ends in
				// TimeoutException.
				return UiTaskHandler.DoInGUISync(() =>
				{
					if (namePasswordCredentials == null || namePasswordCredentials.Password.Length == 0)
					{
						dialogViewModel = new LoginDialogViewModel(
							AttemptAuthentication,
							_commandExecution,
							_dataExchange,
							_comInterface);
						LoginDialog dialog = new LoginDialog(dialogViewModel);
					
						string message = string.Format(strings["lblLoginToAtgSystemX"] as string, _comInterface.ConnectionName);
					
						Tuple<ResultEnum, UserAuthenticationResult> result = msgProvider.ShowModalMsg<UserAuthenticationResult>(
							message,
							dialog,
							ButtonSetEnum.OkCancel,
							ErrorLevelEnum.Info);
					
						// Cancel or any other non-OK button gives Aborted rather than Failed,
						// keeping a dismissed dialog apart from rejected credentials.
						if (result.Item1 != ResultEnum.OK)
						{
							return new UserAuthenticationResult(AuthenticationAttemptResult.Aborted, null);
						}
					
						return result.Item2;
					}
				
					// Credentials with a non-empty password skip the dialog entirely.
					return AttemptAuthentication(namePasswordCredentials.LoginName, namePasswordCredentials.Password);
				}, true, TimeSpan.FromHours(24));
			}
			catch (TimeoutException)
			{
				if (dialogViewModel != null)
				{
					UiTaskHandler.DoInGUISync(() =>
					{
						// Closes the still-open dialog with Cancel, on the GUI thread, before the
						// timeout is rethrown to the caller.
						dialogViewModel.CloseCallback(ResultEnum.Cancel);
					});
				}

				throw;
			}
		}
		
		private UserAuthenticationResult AttemptAuthentication(string loginName, string password)
		{
			// A null password gives Failed without contacting the device.
			if (password == null)
			{
				return new UserAuthenticationResult(AuthenticationAttemptResult.Failed, null);
			}

			LoginViaCredentialsCmdResult commandData;
			try
			{
				EnsureConnectionIsEstablished();
				
				if (password.Length > 30)
				{
					password = string.Empty;
				}

				LoginViaCredentialsCmd command = new LoginViaCredentialsCmd(loginName, password);
				commandData = _commandExecution.ExcuteCmd(command);
			
				if (commandData == null)
				{
					log.Error("LoginViaCredentialsCmd result was null");
					return new UserAuthenticationResult(AuthenticationAttemptResult.Failed, null);
				}

				log.DebugFormat("Login credentials are correct. Role={0} RightBitmask={1}", commandData.Role, commandData.RightBitmask);
			}
			catch (EnhancedCommandErrorException exception)
			{
				// Code 5 is logged as invalid credentials and any unlisted code is logged with its
				// exception, both falling through to Failed. Code 25 instead opens the
				// change-password dialog, with true as the view model's third argument, and
				// returns Aborted.
				switch (exception.ErrorCode)
				{
				case 5:
					log.Info("Login failed. Invalid credentials!");
					break;
				case 25:
					ChangeOwnPasswordDialog dialog = new ChangeOwnPasswordDialog(new ChangeOwnPasswordDialogViewModel(_commandExecution, loginName, true));
					msgProvider.ShowModalMsg<object>(strings["lblChangePassword"] as string,
						dialog,
						ButtonSetEnum.OkCancel,
						ErrorLevelEnum.Info);
					return new UserAuthenticationResult(AuthenticationAttemptResult.Aborted, null);
				default:
					log.Error("Login failed. Error code " + exception.ErrorCode, exception);
					break;
				}
				return new UserAuthenticationResult(AuthenticationAttemptResult.Failed, null);
			}
			catch (Exception exception)
			{
				log.Error(exception);
				return new UserAuthenticationResult(AuthenticationAttemptResult.Failed, null);
			}

			try
			{
				// An ArgumentException while building the user info is logged as a malformed reply
				// and falls through to Failed.
				IUserInfo userInfo = new ComCardProUserInfo(loginName, commandData.FirstName, commandData.LastName, commandData.Role, commandData.RightBitmask);
				return new UserAuthenticationResult(AuthenticationAttemptResult.Success, userInfo);
			}
			catch (ArgumentException exception)
			{
				log.ErrorFormat("Invalid login command response format: {0}", exception.Message);
			}
			
			return new UserAuthenticationResult(AuthenticationAttemptResult.Failed, null);
		}
		
		private void EnsureConnectionIsEstablished()
		{
			// Either socket being null triggers a full Connect, after which both services point at
			// one fresh card connection.
			if (_commandExecution.Socket == null || _dataExchange.Socket == null)
			{
				_comInterface.Connect();

				IAtgSocket commandSocket = _comInterface.GetCardConnection(0, 1);
				_commandExecution.Socket = commandSocket;
				_dataExchange.Socket = commandSocket;
			}
		}

		public bool CanAuthenticate(AbstractBlock cardInfoBlock)
		{
			// Only an InfoComCardPro block whose module type equals the Comcardpro value
			// qualifies; every other block is declined.
			if (cardInfoBlock is InfoComCardPro infoBlock && infoBlock.Moduletype == new ModuleTypes().Comcardpro)
			{
				return true;
			}
			return false;
		}

		public void HandleCanceledLogin(IAtgComInterface comInterface)
		{
			// A cancelled login drops the whole connection.
			comInterface.Disconnect();
		}
	}
}
