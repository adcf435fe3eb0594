/*
 * Toggle variant of the profile-dependent ribbon button. The same chain of active view, editor,
 * profile and selected group's UI DataContext supplies a context of type T, and getCommand turns
 * it into a toggle command. In addition, the button's IsChecked mirrors the bound command's
 * IsChecked. This is kept in step through the command's IsCheckedChanged event, which is attached
 * when a command is bound and detached when the disabled placeholder replaces it.
 */
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.CommandHelper;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DeviceUtilityConfigureModule.Ribbon
{
	public class ConfigEditorProfileDependendToggleRibbonBtn<T> : I18nRibbonToggleItem where T : class
    {
        /// <summary>
        /// Protected so derived buttons can look up resources; nothing in this class reads it.
        /// </summary>
        protected readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private readonly ISecondMainRegionWrapper secondMainRegionWrapper;
        private readonly System.Func<T, IToggleCommand> getCommand;

        protected bool HideIfInterfaceIsNotImplemented;

        public ConfigEditorProfileDependendToggleRibbonBtn(string stringId, System.Func<T, IToggleCommand> getCommand, string moduleId) : base(moduleId, stringId)
        {
            this.getCommand = getCommand;
            secondMainRegionWrapper = ServiceLocator.Current.GetInstance<ISecondMainRegionWrapper>();
            secondMainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            // Runs once with null arguments so a view already active at construction sets the
            // initial state.
            ActiveViews_CollectionChanged(null, null);
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CurrentEditor = (secondMainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement)?.DataContext as IEditorCommands;
        }

        private IEditorCommands _currentEditor;

        protected IEditorCommands CurrentEditor
        {
            get { return _currentEditor; }
            private set
            {
                if (_currentEditor != null)
                    _currentEditor.PropertyChanged -= CurrentEditor_PropertyChanged;
                _currentEditor = value;
                // The profile is assigned before the handler is attached, so the profile, context
                // and button state are rebuilt for the new editor first. A null editor ends with a
                // null context and the disabled command.
                CurrentProfile = _currentEditor?.Profile; 
                
                if (_currentEditor != null)
                    _currentEditor.PropertyChanged += CurrentEditor_PropertyChanged;
            }
        }

        private void CurrentEditor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(IEditorCommands.Profile))
                CurrentProfile = _currentEditor?.Profile;

            if(e.PropertyName == nameof(IEditorCommands.ShowHistoryDrafts))
                UpdateButtonVisibility();
        }

        private void UpdateButtonVisibility()
        {
            // Through this class's setters, a non-null context implies a non-null editor, so
            // CurrentEditor is read only after the context check.
            if(_currentContext != null && (!CurrentEditor.ShowHistoryDrafts))
            {
                // Visibility is restored here because the else branch may have collapsed the
                // button.
                Visibility = Visibility.Visible; 
                Command = getCommand(_currentContext);

                toggleCommand = Command as IToggleCommand;
                if(toggleCommand != null)
                {
                    toggleCommand.IsCheckedChanged += ToggleCommand_IsCheckedChanged;
                    // Copies the new command's current checked state right away rather than
                    // waiting for its first change event.
                    ToggleCommand_IsCheckedChanged();
                }
            }
            else
            {
                // Detaches from the command still bound, before the placeholder replaces it, so a
                // command no longer shown stops driving IsChecked.
                var oldToggleCommand = Command as IToggleCommand;
                if(oldToggleCommand != null)
                    oldToggleCommand.IsCheckedChanged -= ToggleCommand_IsCheckedChanged;

                Command = new Prism.Commands.DelegateCommand(() => { }, () => false);
                if(HideIfInterfaceIsNotImplemented)
                    Visibility = Visibility.Collapsed;
            }
        }

        private IToggleCommand toggleCommand;
        private void ToggleCommand_IsCheckedChanged(object sender = null, EventArgs e = null)
        {
            // Reads the currently bound Command rather than the sender, so IsChecked follows the
            // button's own command whichever command raised the event.
            var toggleCommand = Command as IToggleCommand;
            if(toggleCommand != null)
                IsChecked = toggleCommand.IsChecked;
        }

        private AbstractConfigProfile _currentProfile;

        protected AbstractConfigProfile CurrentProfile
        {
            get { return _currentProfile; }
            private set
            {
                if(_currentProfile != null)
                    _currentProfile.PropertyChanged -= CurrentProfile_PropertyChanged;
                _currentProfile = value;
                CurrentContext = _currentProfile?.SelectedGroup?.Ui?.DataContext as T;
                if(_currentProfile != null)
                    _currentProfile.PropertyChanged += CurrentProfile_PropertyChanged;
            }
        }

        private void CurrentProfile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected group switches the context; other profile property
            // changes are ignored.
            if(e.PropertyName == nameof(AbstractConfigProfile.SelectedGroup))
                CurrentContext = _currentProfile?.SelectedGroup?.Ui?.DataContext as T;
        }

        private T _currentContext;

        protected virtual T CurrentContext
        {
            get { return _currentContext; }
            set
            {
                _currentContext = value;
                UpdateButtonVisibility();
            }
        }
    }
}
