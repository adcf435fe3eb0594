namespace CommonProfileModule.Profile {
    using System.Linq.Expressions;

    using CommonServiceLocator;

    using CommonUIInterfaces.I18n;

    /// <summary>
    /// Class Order, to define a order with a given DisplayName
    /// </summary>
    public class Order {
        /// <summary>
        /// Registers for translation updates so DisplayName is filled from the resource id given
        /// here, not from a value passed in.
        /// </summary>
        public Order(string displayNameId, float value) {
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<Order>(this, "CommonProfileModule", displayNameId, x => x.DisplayName);
            this.Value = value;
        }

        /// <summary>
        /// Gets/Sets the value.
        /// </summary>
        /// <value>The value.</value>
        public float Value {
            get { return this._value; }
            protected set { this._value = value; }
        }

        /// <summary>
        /// Gets/Sets the displaymember.
        /// </summary>
        /// <value>The displaymember.</value>
        public string DisplayName {
            get { return this._displayName; }
            protected set { this._displayName = value; }
        }

        private float _value;
        private string _displayName;
    }
}
