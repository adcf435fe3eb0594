/*
 * Base for the typed getter-setters behind a value descriptor. Subclasses supply Model, validation
 * and clearing. Unit, Active, ValidationInfo and Description are stored here and raise
 * PropertyChanged through SetProperty only when their value actually changes.
 */
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractValueGetterSetter : BindableBase
    {
        private bool _isReadOnly;
        /// <summary>
        /// Active starts true, and the strings start empty rather than null.
        /// </summary>
        private bool _active = true;
        private string _unit = "";
        private string _validationInfo = "";
        private string _description = "";

        public abstract object Model { get; set; }

        public abstract void Validate(ObservableCollection<CheckResult> checkResults);

        public abstract void ClearValidation();

        public virtual string Unit
        {
            get => _unit;
            set => SetProperty(ref _unit, value, nameof(Unit));
        }

        public virtual bool Active
        {
            get => _active;
            set => SetProperty(ref _active, value, nameof(Active));
        }

        /// <summary>
        /// Changes to IsReadOnly raise no PropertyChanged.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get => _isReadOnly;
            protected set => _isReadOnly = value;
        }

        /// <summary>
        /// Reports valid and ignores writes unless a subclass overrides it.
        /// </summary>
        public virtual bool ValueIsValid
        {
            get { return true; }
            protected set { }
        }

        public virtual string ValidationInfo
        {
            get => _validationInfo;
            protected set => SetProperty(ref _validationInfo, value, nameof(ValidationInfo));
        }

        public virtual string Description
        {
            get => _description;
            protected set => SetProperty(ref _description, value, nameof(Description));
        }
    }
}
