/*
 * Base for gate settings: a bindable object whose Name is registered with a service-located i18n
 * manager, plus a unit ID and an error flag that only subclasses set.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

using Prism.Mvvm;
using System;
using System.Linq.Expressions;
namespace TalraRa.Gates.GateSettings
{
    public abstract class AbstractGateSetting : BindableBase
    {
        private String _name;
        private string _unitId;

        private Ii18nManager i18nManager;

        public AbstractGateSetting(String nameId, String moduleKey)
        {
            // The manager is resolved from ServiceLocator.Current, so the locator must be
            // configured before any setting is constructed; Name is registered under moduleKey and
            // nameId.
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18nManager.RegisterPropertyUpdate(
                this, moduleKey, nameId, x => x.Name);
        }

        public String Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public String UnitId
        {
            get
            {
                return _unitId;
            }

            protected set
            {
                _unitId = value;
                RaisePropertyChanged();
            }
        }

        private bool _hasError;
        public virtual bool HasError
        {
            get
            {
                return _hasError;
            }
            protected set
            {
                // Notifies only on an actual change, which AbstractGate forwards as its own
                // HasError change.
                if (_hasError != value)
                {
                    _hasError = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
