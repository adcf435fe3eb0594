/*
 * Binds a ribbon button to a command built from the data context of the selected group in the
 * editor shown in the second main region. Changes cascade down a chain of setters. The first
 * active view's DataContext becomes the editor, its Profile becomes the profile, and the selected
 * group's UI DataContext cast to T becomes the context. getCommand turns that context into the
 * button's command. Each setter detaches its handler from the old object before attaching to the
 * new one, so only the current editor and profile can push updates.
 */
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DeviceUtilityConfigureModule.Ribbon
{
	public class ConfigEditorProfileDependendRibbonBtn<T> : I18nRibbonItem where T : class
    {
        private readonly ISecondMainRegionWrapper secondMainRegionWrapper;
        private System.Func<T, System.Windows.Input.ICommand> getCommand;

        /// <summary>
        /// Defaults to false, in which case an unusable context only disables the command and
        /// leaves Visibility as it was.
        /// </summary>
        protected bool HideIfInterfaceIsNotImplemented;

        public ConfigEditorProfileDependendRibbonBtn(string stringId, System.Func<T, System.Windows.Input.ICommand> getCommand, string moduleId) : base(moduleId, stringId)
        {
            this.getCommand = getCommand;
            secondMainRegionWrapper = ServiceLocator.Current.GetInstance<ISecondMainRegionWrapper>();
            secondMainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            // Called once with null arguments so a view already active at construction is picked
            // up.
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
                // Setting the profile cascades into CurrentContext and UpdateButtonVisibility, so
                // a null editor clears the context and disables the button.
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
            if(e.PropertyName == nameof(AbstractConfigProfile.SelectedGroup)) 
                CurrentContext = _currentProfile?.SelectedGroup?.Ui?.DataContext as T;
        }

        private void UpdateButtonVisibility()
        {
            // Through this class's setters, a non-null context is only reached via a non-null
            // editor, so CurrentEditor is dereferenced only after the context check passes. While
            // history drafts are shown, the button is disabled even when a context exists.
            if(_currentContext != null && (!CurrentEditor.ShowHistoryDrafts))
            {
                Command = getCommand(_currentContext);
                Visibility = Visibility.Visible;
            }
            else
            {
                // A placeholder whose CanExecute returns false, so the button shows as disabled
                // instead of keeping the previous context's command.
                Command = new Prism.Commands.DelegateCommand(() => { }, () => false);
                if(HideIfInterfaceIsNotImplemented)
                    Visibility = Visibility.Collapsed;
            }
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
