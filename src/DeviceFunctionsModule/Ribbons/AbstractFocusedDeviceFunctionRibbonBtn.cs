/*
 * Gives a ribbon button the command of whatever focused object implements TFunction, re-evaluated
 * each time the focus manager's FocusedObject changes. On a match the command comes from the
 * supplied getCommand delegate, the button is made visible and OnDeviceChanged lets subclasses
 * react. Otherwise a command whose CanExecute always returns false disables the button, and its
 * visibility is left unchanged unless HideIfInterfaceIsNotImplemented collapses it.
 */
using System.Windows;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using DeviceUtilityConfigureModule;
using System.ComponentModel;
using System.Windows.Input;
using Prism.Commands;
using System;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Ribbon-Button runs a function of the currently focused object
    /// </summary>
    public class AbstractFocusedDeviceFunctionRibbonBtn<TFunction> : I18nRibbonItem
        where TFunction : class
    {
        private IObjectFocusManager _deviceFocusManager;
        private Func<TFunction, ICommand> getCommand;
        /// <summary>
        /// A derived class can set this only in its constructor body, which runs after the base
        /// constructor's initial evaluation, so the flag takes effect from the next focus change.
        /// </summary>
        protected bool HideIfInterfaceIsNotImplemented = false;

        public AbstractFocusedDeviceFunctionRibbonBtn(string stringId, Func<TFunction, ICommand> getCommand, string moduleId) : base(moduleId, stringId)
        {
            this.getCommand = getCommand;
            _deviceFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_deviceFocusManager, OnFocusDeviceChanged, nameof(_deviceFocusManager.FocusedObject));
            OnFocusDeviceChanged(null, null);
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            var func = _deviceFocusManager.FocusedObject as TFunction;
            if (func != null)
            {
                Command = getCommand(func);
                Visibility = Visibility.Visible;
                OnDeviceChanged(func);
            }
            else
            {
                Command = new DelegateCommand(() => { }, () => false);

                if (HideIfInterfaceIsNotImplemented)
                {
                    Visibility = Visibility.Collapsed;
                }
            }
        }

        protected virtual void OnDeviceChanged(TFunction func)
        {
        }
    }
}
