using System;
using System.ComponentModel;
using System.Xml.Serialization;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;

using CommonServiceLocator;

using Prism.Mvvm;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Base of every entry of the component database (sensors, converters, cables, materials...).
    /// Two components are the same component when their IDs match. The user's own components are
    /// kept as XML, so every concrete type needs a public parameterless constructor.
    /// </summary>
    [I18N(ModuleKey)]
    public abstract class BaseComponent : BindableBase, ICloneable
    {
        /// <summary>
        /// Module whose dictionary holds the labels of the component properties.
        /// </summary>
        public const string ModuleKey = "ComponentsDatabaseModule";

        private Guid _id;
        private string _name;
        private string _nameId;
        private string _nameId_Us;
        /// <summary>
        /// int.MaxValue marks a component of the user; the built-in catalogue sets its own version.
        /// </summary>
        private int _versionNo = int.MaxValue;
        private bool _isReadOnly;
        private bool _developerOnly;
        private IValueListViewModel _componentNameViewModel;

        protected BaseComponent()
        {
        }

        protected BaseComponent(BaseComponent anotherComponent)
        {
            _id = anotherComponent.ID;
            _name = anotherComponent.Name;
            _nameId = anotherComponent.NameId;
            _nameId_Us = anotherComponent.NameId_Us;
            _versionNo = anotherComponent.VersionNo;
            _isReadOnly = anotherComponent.IsReadOnly;
            _developerOnly = anotherComponent.DeveloperOnly;
        }

        [Visible(false)]
        public Guid ID
        {
            get => _id;
            set => SetProperty(ref _id, value, nameof(ID));
        }

        [Visible(false)]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(NameNew));
            }
        }

        /// <summary>
        /// The name shown and edited by the user; it is kept in <see cref="Name"/>.
        /// </summary>
        [XmlIgnore]
        [Group("ComponentName")]
        [Order(10)]
        [DisplayName("lblName")]
        [Description("lblName")]
        [Active("!IsActive")]
        [ValidValueValidator(TheRegex = ".+")]
        public string NameNew
        {
            get => Name;
            set => Name = value;
        }

        /// <summary>
        /// Resource key of the name.
        /// </summary>
        [Visible(false)]
        public string NameId
        {
            get => _nameId;
            set => SetProperty(ref _nameId, value, nameof(NameId));
        }

        /// <summary>
        /// Resource key of the name in US units.
        /// </summary>
        [Visible(false)]
        public string NameId_Us
        {
            get => _nameId_Us;
            set => SetProperty(ref _nameId_Us, value, nameof(NameId_Us));
        }

        [Visible(false)]
        public int VersionNo
        {
            get => _versionNo;
            set => SetProperty(ref _versionNo, value, nameof(VersionNo));
        }

        [Visible(false)]
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                RaisePropertyChanged(nameof(IsReadOnly));
                RaisePropertyChanged(nameof(IsActive));
            }
        }

        [Visible(false)]
        public bool DeveloperOnly
        {
            get => _developerOnly;
            set => SetProperty(ref _developerOnly, value, nameof(DeveloperOnly));
        }

        /// <summary>
        /// The values of a read-only component cannot be edited.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public bool IsActive => !IsReadOnly;

        /// <summary>
        /// A component of the user (its version marker is int.MaxValue), as IDatabase.IsCustomComponent tells it.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public bool IsCustomComponent => VersionNo == int.MaxValue;

        [Visible(false)]
        [XmlIgnore]
        public string ComponentTypeName => GetType().Name;

        /// <summary>
        /// Value list of the name alone; its CheckLevel tells whether the name is valid.
        /// </summary>
        [XmlIgnore]
        public IValueListViewModel ComponentNameViewModel
        {
            get
            {
                if (_componentNameViewModel == null)
                {
                    _componentNameViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    _componentNameViewModel.Groupfilter = "^ComponentName$";
                    _componentNameViewModel.Model = this;
                }

                return _componentNameViewModel;
            }
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            return obj is BaseComponent other && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
