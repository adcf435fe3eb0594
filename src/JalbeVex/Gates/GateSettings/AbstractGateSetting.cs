/*
 * Base for a gate setting. It is a bindable object whose Name the i18n manager keeps filled with
 * localized text, and it also holds a unit id and an error flag. The flag raises a change only
 * when its value actually changes, and AbstractGate listens for that change.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Linq.Expressions;

namespace JalbeVex.Gates.GateSettings
{
    public abstract class AbstractGateSetting : BindableBase
    {
        private readonly Ii18nManager i18nManager;
        private string _name;
        private string _unitId;
        private bool _hasError;

        public AbstractGateSetting(string nameId, string moduleKey)
        {
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // nameId and moduleKey are used only for this registration; the manager writes the
            // text into Name through the given expression.
            i18nManager.RegisterPropertyUpdate(this, moduleKey, nameId, x => x.Name);
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string UnitId
        {
            get => _unitId;
            protected set
            {
                _unitId = value;
                RaisePropertyChanged(nameof(UnitId));
            }
        }

        public virtual bool HasError
        {
            get { return _hasError; }
            protected set
            {
                // Skipping equal values keeps a gate from re-raising HasError on every validation
                // pass.
                if (_hasError != value)
                {
                    _hasError = value;
                    RaisePropertyChanged(nameof(HasError));
                }
            }
        }
    }
}
