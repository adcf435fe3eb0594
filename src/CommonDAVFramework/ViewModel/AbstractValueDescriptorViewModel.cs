/*
 * Abstract contract for one row of a property editor. A row carries descriptive texts, an active
 * flag, the model it edits and the typed getter-setter holding its value. It also carries an
 * optional action with name, tooltip, icon and command, plus visibility, a group name and
 * validation into a list of check results. It holds no state; every member is left to subclasses,
 * most with setters only subclasses can call.
 */
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace CommonDAVFramework.ViewModel
{
    /// <summary>
    /// Base class to implement a property editor view in many view model frameworks
    /// </summary>
    public abstract class AbstractValueDescriptorViewModel : BindableBase
    {
        #region Properties

        public abstract string Description { get; protected set; }
        public abstract string DisplayName { get; protected set; }
        public abstract string Unit { get; protected set; }
        public abstract bool Active { get; protected set; }
        public abstract string ValidationInfo { get; protected set; }
        /// <summary>
        /// Model and GroupName are the only members settable from outside.
        /// </summary>
        public abstract object Model { get; set; }

        /// <summary>
        /// Returns the ValueGetterSetter instance which implements the get/set methods for the value of the propertyValueDescriptor
        /// </summary>
        public abstract AbstractValueGetterSetter Value { get; protected set; }

        #endregion Properties

        #region Action

        public abstract bool ActionAvailable { get; protected set; }

        public abstract string ActionName { get; protected set; }

        public abstract string ActionTooltip { get; protected set; }

        public abstract Brush Icon { get; protected set; }

        public abstract ICommand ActionCommand { get; protected set; }

        #endregion Action

        #region Visibility

        /// <summary>
        /// Receives the collection that findings are gathered into; what is added is up to the
        /// subclass.
        /// </summary>
        public abstract void Validate(ObservableCollection<CheckResult> checkResults);

        public abstract Visibility Visible { get; protected set; }
        public abstract string GroupName { get; set; }

        #endregion Visibility

        public abstract ObservableCollection<CheckResult> CheckResults { get; protected set; }
    }
}
