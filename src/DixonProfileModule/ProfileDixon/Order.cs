/*
 * Pairs an identifying float value and a separate numerical value with a display name that it
 * registers for translation with the i18n manager from the service locator.
 */
using System.Linq.Expressions;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace DixonProfileModule.ProfileDixon
{
    public class Order
    {
        #region definitions
        private float _value;

        private float _numericalValue;

        private string _displayName;
        #endregion

        /// <summary>
        /// NumericalValue falls back to idValue when the argument is omitted or NaN. For example,
        /// Order("id", 3) gives Value 3 and NumericalValue 3, while Order("id", 3, 0.5f) gives
        /// NumericalValue 0.5.
        /// </summary>
        public Order( string displayNameId, float idValue, float numericalValue = float.NaN)
        {
            // ServiceLocator.Current must be set before any Order is built. This class never
            // assigns DisplayName itself; the only link to it is the selector passed here with
            // displayNameId.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<Order>(this, "TorvoZo", displayNameId, x => x.DisplayName);
            Value = idValue;
            NumericalValue = float.IsNaN(numericalValue) ? idValue : numericalValue;
        }

        public float Value
        {
            get
            {
                return _value;
            }
            protected set
            {
                _value = value;
            }
        }

        public float NumericalValue
        {
            get
            {
                return _numericalValue;
            }
            protected set
            {
                _numericalValue = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
            }
        }
    }
}
