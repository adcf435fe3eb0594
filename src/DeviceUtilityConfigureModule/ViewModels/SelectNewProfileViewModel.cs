using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using Prism.Mvvm;

namespace DeviceUtilityConfigureModule.ViewModels
{
    /// <summary>
    /// Backstage panel "new configuration": the profiles that can be created for the editor's
    /// device, either through a factory descriptor (with its own settings view) or straight from a
    /// simple profile factory. Creating one puts the new profile into the editor as unsaved work.
    /// </summary>
    public class SelectNewProfileViewModel : BindableBase, IRibbonApplicationMenuItemContent
    {
        private EditorViewModel _model;
        private IEnumerable<object> _availableProfiles = new List<object>();
        private object _selectedProfile;
        private DelegateCommand _createCmd;

        public Action CloseMenu { get; set; }

        /// <summary>
        /// Setting the editor lists what its device supports.
        /// </summary>
        public EditorViewModel Model
        {
            get { return _model; }
            internal set
            {
                _model = value;
                UpdateAvailableProfiles();
            }
        }

        /// <summary>
        /// AbstractConfigProfileFactoryDescriptor and AbstractSimpleConfigProfileFactory items; both
        /// have a DisplayName.
        /// </summary>
        public IEnumerable<object> AvailableProfiles
        {
            get { return _availableProfiles; }
            private set
            {
                _availableProfiles = value;
                RaisePropertyChanged(nameof(AvailableProfiles));
            }
        }

        public object SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                // A descriptor's CanCreate follows its settings, so the command follows it too.
                if (_selectedProfile is AbstractConfigProfileFactoryDescriptor oldDescriptor)
                {
                    oldDescriptor.PropertyChanged -= Descriptor_PropertyChanged;
                }

                _selectedProfile = value;

                if (_selectedProfile is AbstractConfigProfileFactoryDescriptor newDescriptor)
                {
                    newDescriptor.PropertyChanged += Descriptor_PropertyChanged;
                }

                RaisePropertyChanged(nameof(SelectedProfile));
                CreateCmd.RaiseCanExecuteChanged();
            }
        }

        private void Descriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AbstractConfigProfileFactoryDescriptor.CanCreate))
            {
                CreateCmd.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand CreateCmd
        {
            get { return _createCmd ?? (_createCmd = new DelegateCommand(Create, CanCreate)); }
        }

        private void UpdateAvailableProfiles()
        {
            var device = _model?.DeviceContext;
            var available = new List<object>();

            if (device != null)
            {
                foreach (var descriptor in ServiceLocator.Current.GetAllInstances<AbstractConfigProfileFactoryDescriptor>().Where(x => x.SupportsDevice(device)))
                {
                    descriptor.RefreshFilter(device);
                    available.Add(descriptor);
                }

                available.AddRange(ServiceLocator.Current.GetAllInstances<AbstractSimpleConfigProfileFactory>().Where(x => x.SupportsDevice(device)));
            }

            AvailableProfiles = available;
            SelectedProfile = available.FirstOrDefault();
        }

        private bool CanCreate()
        {
            return _model != null &&
                   ((SelectedProfile as AbstractConfigProfileFactoryDescriptor)?.CanCreate == true || SelectedProfile is AbstractSimpleConfigProfileFactory);
        }

        private void Create()
        {
            var profile = (SelectedProfile as AbstractConfigProfileFactoryDescriptor)?.Create() ?? (SelectedProfile as AbstractSimpleConfigProfileFactory)?.CreateNew();

            if (profile == null)
            {
                return;
            }

            // The new profile is not saved yet: the editor shows it as a changed draft.
            _model.Profile = profile;
            profile.SetHasChanges();
            _model.IsSaved = false;
            CloseMenu?.Invoke();
        }
    }
}
