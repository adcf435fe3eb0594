/*
 * A ribbon button that opens the change-own-password dialog for the device currently focused in
 * the UI. The constructor subscribes to the focus manager's FocusedObject changes. Each change
 * rebinds CurrentDevice, which moves an OnlineState subscription from the old device to the new
 * one. Both events re-query CanChangeOwnPassword, so the button is enabled only for an online
 * device whose logged-in user has the ChangeOwnPassword right.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;

namespace SyvaTec.Authentication
{
	[RibbonExport(typeof(RibbonItem), "UserRibbonGroup", 1)]
	public class ChangeOwnPasswordRibbonBtn : I18nRibbonItem
	{
		private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

		private readonly IObjectFocusManager _objectFocusManager;

		private TelterenSystemDevice _currentDevice;

		private readonly DelegateCommand cmd;
		private readonly Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

		[ImportingConstructor]
		public ChangeOwnPasswordRibbonBtn()
			: base("SyvaTec", "lblChangePassword")
		{
			LargeImage = grd["ico_change_pasword"] as ImageSource;

			cmd = new DelegateCommand(ChangeOwnPassword, CanChangeOwnPassword);
			Command = cmd;

			_objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();

			// PropertyChangedEventManager is WPF's weak event manager, so this subscription does
			// not keep the button alive through the focus manager.
			PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
		}

		private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
		{
			// A focused object that is not a TelterenSystemDevice becomes null, which disables the
			// command.
			CurrentDevice = _objectFocusManager.FocusedObject as TelterenSystemDevice;
			cmd.RaiseCanExecuteChanged();
		}

		public TelterenSystemDevice CurrentDevice
		{
			get => _currentDevice;
			set
			{
				// The old device is unsubscribed first, so its online-state changes stop
				// re-evaluating the command once another device is focused.
				if (_currentDevice != null)
				{
					PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_OnlineStateChanged, "OnlineState");
				}
				_currentDevice = value;
				if (_currentDevice != null)
				{
					PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_OnlineStateChanged, "OnlineState");
				}
			}
		}
		
		private void CurrentDevice_OnlineStateChanged(object sender, PropertyChangedEventArgs e)
		{
			cmd.RaiseCanExecuteChanged();
		}

		private bool CanChangeOwnPassword()
		{
			if (CurrentDevice != null && CurrentDevice.OnlineState == OnlineStateEnum.Online &&
				CurrentDevice.CurrentUser != null && CurrentDevice.CurrentUser.HasRightTo(UserRights.ChangeOwnPassword))
			{
				return true;
			}
			return false;
		}

		private void ChangeOwnPassword()
		{
			var rd = _i18nManager.Value.GetResourceDictionary("SharedDictionaries_Gobal");
			// CurrentDevice and its CurrentUser are dereferenced without checks, relying on
			// CanChangeOwnPassword having held; here the view model's third argument is false,
			// whereas the login path in the authenticate strategy passes true.
			ChangeOwnPasswordDialog dialog = new ChangeOwnPasswordDialog(new ChangeOwnPasswordDialogViewModel(CurrentDevice.EnhancedCommandExecution, CurrentDevice.CurrentUser.LoginName, false));
			_msgProvider.Value.ShowModalMsg<object>(rd["lblChangePassword"] as string,
				dialog,
				ButtonSetEnum.OkCancel,
				ErrorLevelEnum.Info);
		}
	}
}
