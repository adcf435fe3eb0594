using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CommonDAVFramework.Helper
{
    /// <summary>
    /// Class to add a change detection function to an {@link INotifyPropertyChanged} object
    /// 
    /// Monitors the individual properties registered by Add for changes but ignores anything else.
    /// 
    /// Provides a {@link hasChanges} Property which switches to true, if modification is detected
    /// and a callback function can be defined which should be triggered in this case
    /// 
    /// A public function SetOriginals is supplied. Every call to this function sets the current value of 
    /// the properties registered by Add to 'orginal' and sets hasChanges() == false
    /// 
    /// </summary>
    /// <typeparam name="T">Type of the observed object</typeparam>
    public class ChangeDetector<T> where T : INotifyPropertyChanged
    {
        #region Properties

        private T _observedObject = default(T);

        private bool _hasChanges = false;
        /// <summary>
        /// The setter calls SetHasChanges only on a real transition, not on every property event.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                if (this._hasChanges != value)
                {
                    this._hasChanges = value;
                    if(SetHasChanges != null)
                    {
                        this.SetHasChanges(value);
                    }
                }
            }
        }

        /// <summary>
        /// Optional function to be called when the modification state changes
        /// </summary>
        public Action<bool> SetHasChanges { get; set; }

        #endregion Properties

        #region Constructor

        /// <param name="observedObject">Object to monitor</param>
        public ChangeDetector(T observedObject)
        {
            // Keyed by property name, so registering the same name twice replaces the earlier
            // entry.
            this.cache = new Dictionary<string, ChangeDetectorCacheItem>();
            this._observedObject = observedObject;

            // Events for names not registered with Add are ignored.
            this._observedObject.PropertyChanged += ObservedObject_PropertyChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null current value counts as changed only when the baseline was not null. Otherwise
        /// the values are compared with Equals on the current value, so reference types without an
        /// Equals override compare by identity.
        /// </summary>
        private void ObservedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != null && this.cache.ContainsKey(e.PropertyName))
            {
                object currentValue = this.cache[e.PropertyName].Pinfo.GetValue(this._observedObject);
                if (currentValue == null)
                {
                    this.cache[e.PropertyName].HasChanges = this.cache[e.PropertyName].OriginalValue != null;
                }
                else
                {
                    this.cache[e.PropertyName].HasChanges = !currentValue.Equals(this.cache[e.PropertyName].OriginalValue);
                }
                // A change sets the overall flag at once. A revert recomputes it from every entry,
                // so it clears only when no entry is flagged. Entries fresh from Add are flagged,
                // so reverting A still leaves the flag true while B has never been baselined.
                if (this.cache[e.PropertyName].HasChanges)
                {
                    this.HasChanges = true;
                }
                else
                {
                    this.HasChanges = this.cache.Any(x => x.Value.HasChanges);
                }
            }
        }

        /// <summary>
        /// Call this function to set the current value of all monitored properties
        /// to "OriginalValue" and resets HasChanges() to false
        /// </summary>
        public void SetOriginals()
        {
            foreach (ChangeDetectorCacheItem item in this.cache.Values)
            {
                object currentValue = item.Pinfo.GetValue(this._observedObject);
                item.OriginalValue =currentValue ;
                item.HasChanges = false;
            }
            // Calls SetHasChanges(false) only if the flag was true.
            this.HasChanges = false;
        }

        Dictionary<string, ChangeDetectorCacheItem> cache;

        /// <summary>
        /// Used to add a member which should be monitored
        /// </summary>
        /// <param name="exp"></param>
        public ChangeDetector<T> Add(Expression<Func<T, object>> exp)
        {
            // Accepts x => x.Prop. When a value-type property is boxed to object, the body is a
            // Convert node wrapping the member access.
            MemberExpression memberExpr = exp.Body as MemberExpression;
            if (memberExpr == null)
            {
                // Any other body shape throws here.
                memberExpr = ((UnaryExpression)exp.Body).Operand as MemberExpression;
            }
            // Fields are ignored; only properties get registered.
            var pInfo = memberExpr.Member as System.Reflection.PropertyInfo;
            if (pInfo != null)
            {
                this.cache[pInfo.Name] = new ChangeDetectorCacheItem { Pinfo = pInfo, OriginalValue = null, HasChanges = true };
            }
            return this;
        }

        /// <summary>
        /// Used to add a member of a derived typeof(T) which should be monitored
        /// </summary>
        /// <typeparam name="TDerived"></typeparam>
        /// <param name="exp">Name of a function which returns the relevant member of the derived class</param>
        public ChangeDetector<T> Add<TDerived>(Expression<Func<TDerived, object>> exp) where TDerived : T
        {
            MemberExpression memberExpr = exp.Body as MemberExpression;
            if (memberExpr == null)
            {
                memberExpr = ((UnaryExpression)exp.Body).Operand as MemberExpression;
            }
            var pInfo = memberExpr.Member as System.Reflection.PropertyInfo;
            if (pInfo != null)
            {
                this.cache[pInfo.Name] = new ChangeDetectorCacheItem { Pinfo = pInfo, OriginalValue = null, HasChanges = true };
            }
            return this;
        }
        #endregion Methods
    }
}
