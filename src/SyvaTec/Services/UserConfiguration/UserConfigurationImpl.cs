/*
 * Manages device user accounts for one connected system: it shows the user list, exposes ribbon
 * commands to add, modify, delete, lock or unlock a user, change a password or edit the system use
 * notification, and sends these to the device through the enhanced command protocol. Socket,
 * notification and key events are turned into state machine events, and the state machine is
 * expected to feed back State and the user list through UpdateUserList. State, Users, SelectedUser
 * and the current user's rights drive every CanExecute predicate, so each change to them
 * re-queries the commands. Device error codes from command failures become localized modal
 * messages.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using System.Windows.Input;

using Prism.Commands;
using DelegateCommand = Prism.Commands.DelegateCommand;

using WendyBaseInterface.WendySystem;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Ribbon;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.Regions;
using CommonUIInterface.GlobalResources;

using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using CommonUIInterface.UiMessages;
using System.Windows.Media;
using WendyBaseInterface.WendyServices;

using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using SyvaTec.Services.UserConfiguration.StateMaschine;
using SyvaTec.Services.UserConfiguration.Dialog;
using PelraVia.GeneratedCode;
using SyvaTec.StateMachine;
using SyvaTec.Commands.TelterenCmds;
using System.Reflection;
using System.Xml.Serialization;
using CommonUIInterface.Navigation;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Xpf;



namespace SyvaTec.Services.UserConfiguration
{
	/// <summary>
	/// Acts as view model, navigation node, ribbon provider and state machine context at once, so
	/// all these roles share the same fields.
	/// </summary>
	public class UserConfigurationImpl : BindableBase, IWendySystemExtension, INotifyPropertyChanged, IAdditionalRibbonItems, IMainRegionViewModel, CommonUIInterface.Navigation.INavigationNode, ILoggedInUser, ISelectedDevice, ICleanUp, ITabView
	{
		public const string ServiceName = "UserConfiguration";
		/// <summary>
		/// Upper limit checked by CanAddUser; the add command is disabled once the list holds this
		/// many entries.
		/// </summary>
		public static uint MAX_ALLOWED_USERS = 35;
		protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly Ii18nManager i18nManager;
		private IStateMachine stateMaschine;

		/// <summary>
		/// Localized strings come from this i18n dictionary, while images come from
		/// GlobalResources.
		/// </summary>
		private ResourceDictionary globalRes;

		private AbstractStatusElement _statusRoot;

		private IAtgSocket _atgSocket;

		private IEnumerable<UserStatus> _users;
		private UserStatus _selectedUser;

		private IEnumerable<RibbonItem> _additionalRibbonItems;

		private DelegateCommand _addNewUserCmd;
		private DelegateCommand _modifyUserCmd;

		private DelegateCommand _deleteUserCmd;
		private DelegateCommand _lockUnlockUserCmd;
		private DelegateCommand _changeUserPasswordCmd;
		private DelegateCommand _changeSystemUseNotificationCmd;

		private I18nRibbonItem addNewUserRibbonItem;
		private I18nRibbonItem modifyUserRibbonItem;
		private I18nRibbonItem deleteUserRibbonItem;
		private I18nRibbonToggleItem lockUnlockUserRibbonItem;
		private I18nRibbonItem changeUserPasswordItem;
		private I18nRibbonItem changeSystemUseNotificationItem;

		private FrameworkElement _view;
		private TabViewModel _tabs;

		private bool _isExpanded;

		private string _displayName;

		private IDeviceKey _key;

		[XmlIgnore]
		public IEnhancedDataExechange EnhancedDataExechange { get; private set; }

		[XmlIgnore]
		public IEnhancedNotification Notification { get; private set; }

		[XmlIgnore]
		public IEnhancedCommandExecution CommandExecution { get; private set; }

		[XmlIgnore]
		public ResourceDictionary GlobalResources { get; private set; }
		[XmlIgnore]
		public IMsgProvider MsgProvider { get; private set; }

		public IWendySystem System { get; }

		public DevExpress.Mvvm.DelegateCommand<RowSortArgs> CustomColumnSortCmd { get; set; }

		/// <summary>
		/// The construction order matters: InitCommunicationServices creates the protocol services
		/// that the AtgSocket setter and the commands use, and Key is set last because its setter
		/// sends OnKeyAssignEvent into the state machine created just before.
		/// </summary>
		public UserConfigurationImpl(IWendySystem system)
		{
			System = system;

			i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
			// Registers DisplayName with the i18n manager under the "lblUsers" entry of the shared
			// dictionary.
			i18nManager.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblUsers", (x) => x.DisplayName);

			CustomColumnSortCmd = new DevExpress.Mvvm.DelegateCommand<RowSortArgs>(CustomColumnSort);

			InitCommunicationServices();

			InitRibbonCommands();
			InitStateMaschine();

			Key = CreateKey(system);
		}

		/// <summary>
		/// Custom sort only for the account status column: rows are ordered by the localized status
		/// text rather than by the raw flag; for any other column e.Result is left untouched.
		/// </summary>
		private void CustomColumnSort(RowSortArgs e)
		{
			if (e.FieldName == "RowData.Row.Accountenabled")
			{
				var firstUser = e.FirstItem as UserStatus;
				var secondUser = e.SecondItem as UserStatus;

				var firstDisplayName = GetAccessDisplayName(firstUser);
				var secondDisplayName = GetAccessDisplayName(secondUser);
				e.Result = firstDisplayName.CompareTo(secondDisplayName);
			}
		}

		/// <summary>
		/// A disabled account wins over a locked one, so a user that is both disabled and locked
		/// shows the "lblDisabled" text.
		/// </summary>
		string GetAccessDisplayName(UserStatus user)
        {
            if (user.Accountenabled == false)
            {
				return globalRes["lblDisabled"] as string;
			}
            if(user.Accountlocked == true)
			{
				return globalRes["lblLocked"] as string;
			}
			return globalRes["lblOk"] as string;
		}
        public AbstractStatusElement StatusRoot
		{
			get { return _statusRoot; }
			// Also notifies Headline1 and DisplayName so bindings on the headline refresh together
			// with the status tree.
			set
			{
				_statusRoot = value;

				RaisePropertyChanged("StatusRoot");
				RaisePropertyChanged("Headline1");
				RaisePropertyChanged("DisplayName");
			}
		}

		private void InitCommunicationServices()
		{
			MsgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
			EnhancedDataExechange = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
			Notification = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnhancedNotification>();
			// BlockChanged is subscribed before the state machine exists; OnStateMachineEvent uses
			// a null-conditional call, so a block change arriving that early is dropped.
			Notification.BlockChanged += Notification_BlockChanged;

			CommandExecution = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();

			GlobalResources = new GlobalResourceDictionary();
			globalRes = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
        }

        /// <summary>
        /// Wraps each changed data block in an OnBlockChangedEvent so the state machine decides how
        /// to react.
        /// </summary>
        private void Notification_BlockChanged(object sender, AbstractBlock e)
        {
			OnStateMachineEvent(new OnBlockChangedEvent(e));
		}

		protected AbstractState CreateInitialState()
		{
			return new StateMaschine.InitialState();
		}

		/// <summary>
		/// Passed to the factory as the error-state callback; the exception is ignored and every
		/// failure leads to OfflineState.
		/// </summary>
		protected AbstractState CreateErrorState()
		{
			return new StateMaschine.OfflineState();
		}

		private void InitStateMaschine()
		{
			{
				// The last lambda supplies the class name to the factory.
				this.stateMaschine = CommonServiceLocator.ServiceLocator.Current.GetInstance<IStateMachineFactory>().CreateStateMaschine(CreateInitialState(), this, (ex) => CreateErrorState(), () => this.GetType().Name);
			}
		}

		#region IWendySystemExtension

		/// <summary>
		/// Single entry point for all state machine events from socket, notification, key and
		/// update sources; it does nothing while stateMaschine is still null.
		/// </summary>
		public void OnStateMachineEvent(IStateMachineEvent evt)
		{
			{
				this.stateMaschine?.OnStateMachineEvent(evt);
			}
		}
		#endregion


		#region IAtg

		[XmlIgnore]
		public IAtgSocket AtgSocket
		{
			get { return _atgSocket; }
			// Assigning the same socket again does nothing; otherwise handlers move from the old
			// socket to the new one, and all three protocol services get the new socket before the
			// connection event is sent.
			set
			{
				if (_atgSocket != value)
				{
					if (_atgSocket != null)
					{
						_atgSocket.ConnectionLost -= ConnectionLost;
						_atgSocket.WaitDisconnect -= WaitDisconnect;
					}

					_atgSocket = value;
					EnhancedDataExechange.Socket = AtgSocket;
					Notification.Socket = AtgSocket;
					CommandExecution.Socket = AtgSocket;

					if (_atgSocket != null)
					{

						_atgSocket.ConnectionLost += ConnectionLost;
						_atgSocket.WaitDisconnect += WaitDisconnect;

						// A non-null socket produces a connection event, a null one a
						// disconnection event.
						OnStateMachineEvent(new OnConnectionEvent());
					}
					else
					{
						OnStateMachineEvent(new OnDisconnectionEvent());
					}
				}
			}
		}

		private void WaitDisconnect(object sender, EventArgs e)
		{

			OnStateMachineEvent(new OnWaitDisconnectionEvent());
		}

		/// <summary>
		/// CurrentUser is re-announced because it is read from System and may differ after the
		/// connection drops.
		/// </summary>
		private void ConnectionLost(object sender, Exception e)
		{
			OnStateMachineEvent(new OnDisconnectionEvent());
			RaisePropertyChanged("CurrentUser");
		}

		/// <summary>
		/// Only forwards the timestamp to the state machine; the actual read happens in the state
		/// handling the event.
		/// </summary>
		public void UpdateData(DateTime timestamp)
		{
			OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
		}

		private StateEnum _state = StateEnum.Idle;

		public StateEnum State
		{
			get { return _state; }
			// Every Can* predicate requires State to be Idle, so any change re-queries all six
			// commands.
			set
			{
				if (_state != value)
				{
					_state = value;
					RaisePropertyChanged("State");

					UiTaskHandler.DoInGUISync(() =>
					{
						UpdateCanExecuteAddCmd();
						UpdateCanExecuteChangeCmds();
					});
				}
			}
		}

		/// <summary>
		/// This extension has no configuration of its own and cannot be cloned for a virtual
		/// system.
		/// </summary>
		public ConfigStateEnum ConfigState => ConfigStateEnum.NotAvailable;

		public bool CanCreateVirtualClone(IWendySystem parent)
		{
			return false;
		}

		public IWendySystemExtension CreateVirtualClone(IWendySystem parent)
		{
			return null;
		}

		#endregion

		#region UsersList



		public void UpdateUserList(UserOverallStatus userStatus)
		{
			// Only the first Useditems entries of the fixed item array are valid; for example
			// Useditems 3 keeps Items[0] to Items[2]. Take is deferred, so Count() in CanAddUser
			// enumerates it again.
			Users = userStatus.Items.Take((int)userStatus.Useditems);
		}

		public IEnumerable<UserStatus> Users
		{
			get { return _users; }
			// The selection is restored by login name because each update brings new UserStatus
			// objects. If the selected login is missing from the new list, FirstOrDefault yields
			// null and the change commands are disabled; if the new list is null the old selection
			// stays.
			set
			{
				var oldLoginname = SelectedUser?.Loginname;
				_users = value;
				RaisePropertyChanged("Users");
				// IsDefaultViewVisible is re-announced here so the view re-reads the rights-based
				// flag with each data update.
				RaisePropertyChanged("IsDefaultViewVisible");
				if (oldLoginname != null && _users != null)
				{
					SelectedUser = _users.FirstOrDefault(x => x.Loginname == oldLoginname);
				}
			}
		}

		public UserStatus SelectedUser
		{
			get { return _selectedUser; }
			set
			{
				_selectedUser = value;
				if (_selectedUser != null)
				{
					// Mirrors the selected user's locked flag onto the toggle item built by
					// CreateAdditionalRibbonItems, so the button shows lock or unlock state.
					lockUnlockUserRibbonItem.IsChecked = _selectedUser.Accountlocked;
				}

				UpdateCanExecuteChangeCmds();
			}
		}

		/// <summary>
		/// Refreshes the five commands that depend on the selection; the add command is refreshed
		/// separately by UpdateCanExecuteAddCmd.
		/// </summary>
		private void UpdateCanExecuteChangeCmds()
		{
			UiTaskHandler.DoInGUISync(() =>
			{
				_modifyUserCmd.RaiseCanExecuteChanged();
				_deleteUserCmd.RaiseCanExecuteChanged();
				_lockUnlockUserCmd.RaiseCanExecuteChanged();
				_changeUserPasswordCmd.RaiseCanExecuteChanged();
				_changeSystemUseNotificationCmd.RaiseCanExecuteChanged();
			});
		}

		public void UpdateCanExecuteAddCmd()
		{

			UiTaskHandler.DoInGUISync(() =>
			{
				_addNewUserCmd.RaiseCanExecuteChanged();
			});
		}
		#endregion

		#region Ribbon
		public IEnumerable<RibbonItem> AdditionalRibbonItems
		{
			get
			{
				// The field is reset before the check, so every read builds a new list and new
				// ribbon items and replaces the item fields with them.
				_additionalRibbonItems = null;
				if (_additionalRibbonItems == null)
				{
					_additionalRibbonItems = CreateAdditionalRibbonItems();
				}
				return _additionalRibbonItems;
			}
		}

		/// <summary>
		/// Commands are created once in the constructor and shared by all ribbon items built later.
		/// </summary>
		private void InitRibbonCommands()
		{
			_addNewUserCmd = new DelegateCommand(OnAddUser, CanAddUser);
			_modifyUserCmd = new DelegateCommand(OnModifyUser, CanModifyUser);
			_deleteUserCmd = new DelegateCommand(OnDeleteUser, CanDeleteUser);
			_lockUnlockUserCmd = new DelegateCommand(OnLockUnlockUser, CanLockUnlockUser);
			_changeUserPasswordCmd = new DelegateCommand(OnChangeUserPassword, CanChangeUserPassword);
			_changeSystemUseNotificationCmd = new DelegateCommand(OnChangeSystemUseNotification, CanChangeSystemUseNotification);
		}

		/// <summary>
		/// Order values set the placement, not the list position: delete (2404) is placed between
		/// new (2403) and modify (2405).
		/// </summary>
		protected IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
		{
			var res = new List<RibbonItem>();

			ImageSource imgUserAdd = GlobalResources["user_add"] as ImageSource;
			addNewUserRibbonItem = new I18nRibbonItem("SyvaTec", "lblNewUser", _addNewUserCmd, imgUserAdd)
			{
				Order = 2403
			};
			res.Add(addNewUserRibbonItem);

			ImageSource imgUserModify = GlobalResources["user_modify"] as ImageSource;
			modifyUserRibbonItem = new I18nRibbonItem("SyvaTec", "lblModifyUser", _modifyUserCmd, imgUserModify)
			{
				Order = 2405
			};
			res.Add(modifyUserRibbonItem);

			ImageSource imgUserDelete = GlobalResources["user_delete"] as ImageSource;
			deleteUserRibbonItem = new I18nRibbonItem("SyvaTec", "lblDeleteUser", _deleteUserCmd, imgUserDelete)
			{
				Order = 2404
			};
			res.Add(deleteUserRibbonItem);

			ImageSource imgLockUnlock = GlobalResources["ico_set_password"] as ImageSource;
			lockUnlockUserRibbonItem = new I18nRibbonToggleItem("SyvaTec", "lblLockUser", _lockUnlockUserCmd, imgLockUnlock)
			{
				Order = 2407
			};
			// The toggle is enabled explicitly here; whether it can be clicked follows
			// CanLockUnlockUser.
			lockUnlockUserRibbonItem.IsEnabled = true;
			res.Add(lockUnlockUserRibbonItem);

			ImageSource imgChangeUserPassword = GlobalResources["user_change_password"] as ImageSource;
			changeUserPasswordItem = new I18nRibbonItem("SyvaTec", "lblChangeUserPassword", _changeUserPasswordCmd, imgChangeUserPassword)
			{
				Order = 2406
			};
			res.Add(changeUserPasswordItem);

			ImageSource imgChangeSystemUseNotification = GlobalResources["user_info"] as ImageSource;
			changeSystemUseNotificationItem = new I18nRibbonItem("SyvaTec", "lblChangeSystemUseNotification", _changeSystemUseNotificationCmd, imgChangeSystemUseNotification)
			{
				Order = 2408
			};
			res.Add(changeSystemUseNotificationItem);
			return res;
		}

		/// <summary>
		/// Needs Idle state, the AdminWrite right and a loaded list; with MAX_ALLOWED_USERS at 35,
		/// a list of 34 allows one more user and a list of 35 disables the command.
		/// </summary>
		public bool CanAddUser()
		{
			if (State != StateEnum.Idle || !System.HasUserRight(UserRights.AdminWrite) || Users == null)
			{
				return false;
			}

			return Users.Count() < MAX_ALLOWED_USERS;
		}

		private bool CanModifyUser()
		{
			return State == StateEnum.Idle && System.HasUserRight(UserRights.AdminWrite) && System.HasUserRight(UserRights.AdminWrite) && SelectedUser != null;
		}

		/// <summary>
		/// A user cannot delete the login that is currently signed in, and deletion is disabled
		/// while CurrentUser is null.
		/// </summary>
		private bool CanDeleteUser()
		{
			return State == StateEnum.Idle && SelectedUser != null && CurrentUser != null && SelectedUser.Loginname != CurrentUser.LoginName && System.HasUserRight(UserRights.AdminWrite);
		}

		/// <summary>
		/// Locking applies only to enabled accounts; a disabled account keeps the command off.
		/// </summary>
		private bool CanLockUnlockUser()
		{
			return State == StateEnum.Idle && System.HasUserRight(UserRights.AdminWrite) && SelectedUser != null && SelectedUser.Accountenabled;
		}

		private bool CanChangeUserPassword()
		{
			return State == StateEnum.Idle && System.HasUserRight(UserRights.AdminWrite) && SelectedUser != null;
		}

		private bool CanChangeSystemUseNotification()
		{
			return State == StateEnum.Idle && System.HasUserRight(UserRights.AdminWrite);
		}

		/// <summary>
		/// The dialog's view model gets this instance so it can send commands through the shared
		/// services.
		/// </summary>
		public void OnAddUser()
		{
			var vm = new AddUserConfigViewModel(this);
			var header = globalRes["lblNewUser"] as string;
			MsgProvider.ShowModalMsg<object>(header, new UserConfigView(vm), ButtonSetEnum.None);
		}

		/// <summary>
		/// The user's details are fetched fresh from the device instead of from the list row, so
		/// the dialog starts from the device's current data.
		/// </summary>
		public void OnModifyUser()
		{
			var loginname = SelectedUser.Loginname;
			GetUserCmdResult res;
			try
			{
				res = CommandExecution.ExcuteCmd<GetUserCmdResult>(new GetUserCmd(loginname));
			}
			catch (EnhancedCommandErrorException ex)
			{
				// Error code 0x16 gets the user-not-found message; other codes are logged and the
				// code is appended to the generic load failure text.
				if (ex.ErrorCode == 0x16)
				{
					string error = globalRes["lblError"] as string;
					string message = string.Format(globalRes["msgUserNotFound"] as string, loginname);
					MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				}
				else
				{
					log.Error(ex, ex);
					string error = globalRes["lblError"] as string;
					string message = (globalRes["msgFailedToLoad"] as string) + " (Error code: " + ex.ErrorCode + ")";
					MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				}
				return;

			}
			catch (AbortByUserException)
			{
				// A user abort ends the action without any message.
				return;
			}
			catch (Exception ex)
			{
				log.Error(ex, ex);
				string error = globalRes["lblError"] as string;
				string message = globalRes["msgFailedToLoad"] as string;
				MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				return;
			}

			if (res == null)
			{
				log.Error("User object is null");
				string error = globalRes["lblError"] as string;
				string message = globalRes["msgFailedToLoad"] as string;
				MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				return;
			}

			var vm = new ModifyUserConfigViewModel(this);
			vm.LoginName = loginname;
			vm.FirstName = res.FirstName;
			vm.LastName = res.LastName;
			vm.SelectedRole = (UserRoleType)(res.Role);
			// Only bit 0 of AccountEnabled counts: a value of 0x02 has bit 0 clear, so the dialog
			// opens with DisableAccount true.
			vm.DisableAccount = (res.AccountEnabled & 0x01) == 0;

			var header = string.Format(globalRes["lblModifyUserX"] as string, loginname);
			MsgProvider.ShowModalMsg<object>(header, new UserConfigView(vm), ButtonSetEnum.None);
		}
		/// <summary>
		/// Asks for confirmation first; nothing is sent unless the user answers Ok.
		/// </summary>
		public void OnDeleteUser()
		{
			var loginname = SelectedUser.Loginname;
			var header = globalRes["lblDeleteUser"] as string;
			var message = string.Format(globalRes["msgDoYouReallyWantToDeleteUser"] as string, loginname);
			if (MsgProvider.ShowModalMsg(header, message, ButtonSetEnum.OkCancel, ErrorLevelEnum.Question) == ResultEnum.Ok)
			{
				try
				{
					CommandExecution.ExcuteCmd(new DeleteUserCmd(loginname));
					// After a successful delete the commands are re-queried; the list itself is
					// not changed here.
					UpdateCanExecuteChangeCmds();
					UpdateCanExecuteAddCmd();
				}
				catch (EnhancedCommandErrorException ex)
				{

					// 0x18 shows the last-admin message, 0x16 the user-not-found message and 0x1A
					// the shared rights or locked-state message; any other code is logged and its
					// value appended to the delete failure text.
					switch (ex.ErrorCode)
					{
						case 0x18:
							{
								string error = globalRes["lblError"] as string;
								string errorMessage = string.Format(globalRes["msgRemoveLastAdmin"] as string, loginname);
								MsgProvider.ShowModalMsg(error, errorMessage, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
							}
							break;
						case 0x16:
							{
								string error = globalRes["lblError"] as string;
								string errorMessage = string.Format(globalRes["msgUserNotFound"] as string, loginname);
								MsgProvider.ShowModalMsg(error, errorMessage, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
							}
							break;
						case 0x1A:
							CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
							break;
						default:
							log.Error(ex, ex);
							string errorTitle = globalRes["lblError"] as string;
							string failureMessage = (globalRes["msgFailedToDelete"] as string) + " (Error code: " + ex.ErrorCode + ")";
							MsgProvider.ShowModalMsg(errorTitle, failureMessage, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
							break;
					}
				}
				catch (Exception ex)
				{
					log.Error(ex, ex);
					string error = globalRes["lblError"] as string;
					string errorMessage = globalRes["msgFailedToDelete"] as string;
					MsgProvider.ShowModalMsg(error, errorMessage, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				}
			}
		}

		public void OnLockUnlockUser()
		{
			var loginname = SelectedUser.Loginname;

			try
			{
				// Sends the inverse of the current flag: an unlocked user gets 0x01 and a locked
				// one 0x00, so the command toggles.
				byte lockUnlockByte = (byte)(!SelectedUser.Accountlocked ? 0x01 : 0x00);
				CommandExecution.ExcuteCmd(new SetUserLockedStatusCmd(loginname, lockUnlockByte));
			}
			catch (EnhancedCommandErrorException ex)
			{
				if (ex.ErrorCode == 0x16)
				{
					string error = globalRes["lblError"] as string;
					string message = string.Format(globalRes["msgUserNotFound"] as string, loginname);
					MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				}
				else
				{
					log.Error(ex, ex);
					string error = globalRes["lblError"] as string;
					string message = (globalRes["msgFailedToLockUnlock"] as string) + " (Error code: " + ex.ErrorCode + ")";
					MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				}

			}
			catch (Exception ex)
			{
				log.Error(ex, ex);
				string error = globalRes["lblError"] as string;
				string message = globalRes["msgFailedToLockUnlock"] as string;
				MsgProvider.ShowModalMsg(error, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
			}
		}


		/// <summary>
		/// The header is formatted with the login name, so the "lblChangeUserPassword" text is
		/// expected to hold a placeholder.
		/// </summary>
		public void OnChangeUserPassword()
		{
			var loginname = SelectedUser.Loginname;

			var vm = new ChangeUserPasswordViewModel(this);
			vm.LoginName = loginname;

			var header = string.Format(globalRes["lblChangeUserPassword"] as string, loginname);
			MsgProvider.ShowModalMsg<object>(header, new ChangeUserPasswordDialog(vm), ButtonSetEnum.None);
		}

		public void OnChangeSystemUseNotification()
		{

			AtgContainer container = null;
			// A thrown exception is only logged; container stays null and the check below shows
			// the error message.
			try
			{
				container = EnhancedDataExechange.GetContainer(GarnoTor.ComCardProContainerIDs.AdminWrite_AllRolesReadConfigContainer);
			}
			catch (Exception ex)
			{
				log.Error("Failed to get system use notification", ex);
			}
			if (container == null)
			{
				log.Error("Failed to get system use notification. Container was null");
				MsgProvider.ShowModalMsg(globalRes["lblError"] as string, globalRes["lblLoadSystemUseNotificationFailed"], ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
				return;
			}

			// The loaded container is handed to the dialog's view model, which edits the
			// notification from it.
			var vm = new ChangeSystemUseNotificationViewModel(this, container);

			var header = globalRes["lblSystemUseNotificationTitle"] as string;
			MsgProvider.ShowModalMsg<object>(header, new ChangeSystemUseNotificationView(vm), ButtonSetEnum.None);
		}
		#endregion
		#region DebugView
		private bool _showDebugStatus = true;

		[XmlIgnore]
		public bool ShowDebugStatus
		{
			get { return _showDebugStatus; }
			set
			{
				_showDebugStatus = value;
				RaisePropertyChanged("ShowDebugStatus");
			}
		}
		#endregion

		/// <summary>
		/// The overview view binds directly to this instance as its DataContext.
		/// </summary>
		protected FrameworkElement CreateView()
		{
			return new UsersStatusOverview() { DataContext = this };
		}

		#region ITabView

		/// <summary>
		/// Created on first read and reused afterwards; CleanUp refers to this same instance.
		/// </summary>
		public object View
		{
			get
			{
				if (_view == null)
				{
					_view = CreateView();
				}
				return _view;
			}
		}

		[XmlIgnore]
		public TabViewModel Tabs
		{
			get
			{
				if (_tabs == null)
				{
					// Tabs are created lazily; the developer status tab is only offered in
					// developer mode.
					_tabs = new TabViewModel() {
						new LazyTabItem<UsersStatusOverview>(this, "lblOverview"),
						new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView")
						{
							DeveloperModeRequired = true
						}
					};
				}
				return _tabs;
			}
		}

		/// <summary>
		/// The default view is shown to users without the AdminWrite right, who cannot use the
		/// editing commands.
		/// </summary>
		public bool IsDefaultViewVisible => !System.HasUserRight(UserRights.AdminWrite);
		#endregion


		#region INavigationNode

		public bool IsMarked => false;
		[XmlIgnore]
		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				_isExpanded = value;
				RaisePropertyChanged("IsExpanded");
			}
		}

		/// <summary>
		/// Re-queries all commands when the node becomes active, since rights or state may have
		/// changed while it was hidden.
		/// </summary>
		public void GetsActiveView(bool active)
		{
			if (active)
			{
				UpdateCanExecuteChangeCmds();
				UpdateCanExecuteAddCmd();
			}
		}

		public string DisplayName
		{
			get { return _displayName; }
			set
			{
				_displayName = value;
				RaisePropertyChanged("DisplayName");
				RaisePropertyChanged("Headline1");
			}
		}

		/// <summary>
		/// The headline is the same text as the navigation display name.
		/// </summary>
		public object Headline1 => DisplayName;
		#endregion
		#region IDeviceMixin

		public IDeviceKey Key
		{
			get { return _key; }
			protected set
			{
				_key = value;
				// Every key assignment is also reported to the state machine.
				OnStateMachineEvent(new OnKeyAssignEvent(value));
			}
		}

		/// <summary>
		/// The key combines the parent system's key with a fixed name.
		/// </summary>
		protected IDeviceKey CreateKey(IWendySystem system)
		{
			return new PseudoKey(system.Key, "UsersConfiguration");
		}

		/// <summary>
		/// Read live from the system on each access; it has no backing field.
		/// </summary>
		public IUserInfo CurrentUser => System.CurrentUser;

		/// <summary>
		/// A rights change affects every predicate, so both command groups are re-queried.
		/// </summary>
		public virtual void OnCurrentUserRightsChanged()
		{
			UpdateCanExecuteAddCmd();
			UpdateCanExecuteChangeCmds();
		}

		public object SelectedObject => this;

		/// <summary>
		/// Removes the cached view from the navigation history when this extension is cleaned up.
		/// </summary>
		public void CleanUp()
		{
			CommonServiceLocator.ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
		}

		#endregion
	}
}
