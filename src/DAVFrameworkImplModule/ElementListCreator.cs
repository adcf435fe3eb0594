/*
 * Exposes ValueListVM's list building through MEF: element lists come from
 * ValueListVM.CreateElementList with no action command, value list view models are new ValueListVM
 * instances, and a single numeric getter/setter is built for one property picked by a lambda.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CommonDAVFramework.ViewModel;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using CommonDAVFramework.Helper;
using CommonServiceLocator;
using Prism.Events;

namespace DAVFrameworkImplModule
{
    [Export(typeof(IElementListCreator))]
    public class ElementListCreator : IElementListCreator
    {
        public IEnumerable<AbstractValueDescriptorViewModel> CreateElementList(object model, string groupFilter = null, Func<PropertyInfo, bool> filter = null)
        {
            return ValueListVM.CreateElementList(model, groupFilter, null, filter);
        }


        public AbstractNumericValueGetterSetter CreateSingleNumericValueGetterSetter<Tin>(Tin model, Expression<Func<Tin, object>> exp)
        {
            var i18nManager = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            IEventAggregator _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            // A lambda returning a value-type property as object has its body wrapped in a
            // conversion, such as m => m.Count for an int Count, so the member access is then
            // taken from the UnaryExpression's operand.
            MemberExpression memberExpression = exp.Body as MemberExpression;
            if (memberExpression == null)
            {
                memberExpression = (exp.Body as UnaryExpression).Operand as MemberExpression;
            }
            AbstractValueGetterSetter avgs = new NumericValueGetterSetter(memberExpression.Member as PropertyInfo, i18nManager, _eventAggregator) { Model = model };
            return avgs as AbstractNumericValueGetterSetter;
        }
    
        public IValueListViewModel CreateValueListViewModel()
        {
            return new ValueListVM();
        }
    }
}
