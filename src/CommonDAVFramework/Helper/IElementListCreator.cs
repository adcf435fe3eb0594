/*
 * The contract for building view models from a model object: a value-list view model, value
 * descriptors drawn from the model's properties, and a numeric getter/setter for one chosen
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using CommonDAVFramework.ViewModel;

namespace CommonDAVFramework.Helper
{
    public interface IElementListCreator
    {
        IValueListViewModel CreateValueListViewModel();

        /// <summary>
        /// Both filters are optional and default to null.
        /// </summary>
        IEnumerable<AbstractValueDescriptorViewModel> CreateElementList(object model, string groupFilter = null,
            Func<PropertyInfo, bool> filter = null);

        /// <summary>
        /// selectedProperty is an expression tree, not a delegate, so an implementation can read
        /// which property the lambda names.
        /// </summary>
        AbstractNumericValueGetterSetter CreateSingleNumericValueGetterSetter<Tin>(Tin model,
                                                                                     Expression<Func<Tin, object>> selectedProperty);
    }
}
