using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SystemBootLoaderModule
{
    /// <summary>
    /// Represents a precondition for performing an action, including a message, a state, and subconditions.
    /// </summary>
    public class PreCondition : BindableBase
    {
        private string _message;
        private ConditionState _state;

        /// <summary>
        /// Nested checks that belong to this condition; the list starts empty, so a condition with
        /// no subconditions never holds null here.
        /// </summary>
        public List<PreCondition> Subconditions { get; private set; } = new List<PreCondition>();


        /// <summary>
        /// Represents a precondition for performing an action, including a message, a state, and subconditions.
        /// </summary>
        /// <param name="message">The message associated with the precondition.</param>
        public PreCondition(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Represents a precondition for performing an action.
        /// </summary>
        /// <param name="moduleId">The ID of the module.</param>
        /// <param name="messageId">The ID of the message.</param>
        public PreCondition(string moduleId, string messageId)
        {
            // The localized text is pushed into Message by the i18n manager, and it is updated
            // again when the language changes, so Message is not set directly here.
            var ii18N = ServiceLocator.Current.GetInstance<Ii18nManager>();
            ii18N.RegisterPropertyUpdate(this, moduleId, messageId, x => x.Message);
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                // Raised on every set, even when the value is unchanged, so bound views always
                // refresh.
                RaisePropertyChanged(nameof(Message));
            }
        }

        public ConditionState State
        {
            get
            {
                return _state;
            }
            set
            {
                // The precondition wizard step enables Next only when every condition reports Ok.
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }
    }
}
