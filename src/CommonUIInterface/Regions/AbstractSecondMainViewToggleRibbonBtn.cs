using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using Prism.Regions;

namespace CommonUIInterface.Regions
{
    public class AbstractSecondMainViewToggleRibbonBtn<T> : I18nRibbonToggleItem where T : INotifyPropertyChanged
    {
        private readonly ISecondMainRegionWrapper secondMainRegionWrapper;
        private readonly PropertyInfo togglePropertyInfo;

        /// <summary>
        /// Subclass constructors run after the first evaluation, so a value set there applies from
        /// the next active-view change.
        /// </summary>
        protected bool HideIfInterfaceIsNotImplemented = false;

        private T _currentT;

        public T CurrentT
        {
            get { return _currentT; }
            set
            {
                if (_currentT != null)
                {
                    // The weak event manager, filtered to the toggle property, keeps the button
                    // from holding the view model alive. The old source is unhooked before it is
                    // replaced.
                    PropertyChangedEventManager.RemoveHandler(_currentT, CurrentT_PropertyChanged, togglePropertyInfo.Name);
                }

                _currentT = value;

                if (_currentT != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentT, CurrentT_PropertyChanged, togglePropertyInfo.Name);
                }

                // Control aktiviereren wenn CurrentVm vorhanden ist, da sonst Crash im Wert-Setter
                IsEnabled = (_currentT != null);

                // Pulls the current value of the new view model into IsChecked.
                CurrentT_PropertyChanged();
            }
        }

        public AbstractSecondMainViewToggleRibbonBtn(string stringId, Expression<Func<T, bool>> toggleProperty, string moduleId)
            : base(moduleId, stringId)
        {
            // Prüfen ob es sich um MemberExpression handelt oder ob ein UnaryExpression vorliegt. Dies ist der Fall, würde der Lambda-Expression ein house cast passieren
            this.togglePropertyInfo = (toggleProperty.Body as MemberExpression ??
                                      ((UnaryExpression)toggleProperty.Body).Operand as MemberExpression).Member as PropertyInfo;

            secondMainRegionWrapper = ServiceLocator.Current.GetInstance<ISecondMainRegionWrapper>();
            secondMainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            // Evaluated once right away so CurrentT and IsChecked match the active view from the
            // start.
            ActiveViews_CollectionChanged(null, null);
        }

        /// <summary>
        /// Wird die ActiveView in der MainView gesezt wird, wird versucht via <see cref="ISecondMainRegionsCurrent"/> das entsprechende ViewModel zu finden und dessen Methode aufzurufen
        /// </summary>
        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts, and its DataContext must be a T.
            var settingsView = secondMainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;
            if (settingsView != null && settingsView.DataContext != null && settingsView.DataContext is T)
            {
                CurrentT = (T)settingsView.DataContext;
                if (HideIfInterfaceIsNotImplemented)
                    Visibility = Visibility.Visible;
            }
            else
            {
                CurrentT = default(T);
                if (HideIfInterfaceIsNotImplemented)
                    Visibility = Visibility.Collapsed;
            }
        }
        
        private void CurrentT_PropertyChanged(object sender = null, PropertyChangedEventArgs e=null)
        {
            if (CurrentT != null)
            {
                // The property must be a bool; the unboxing cast throws otherwise.
                bool toggleProp = (bool)togglePropertyInfo.GetValue(CurrentT);

                // Compared first so the resulting OnIsCheckedChanged finds no difference and
                // writes nothing back.
                if (toggleProp != IsChecked)
                {
                    IsChecked = toggleProp;
                }
            }
        }

        protected override void OnIsCheckedChanged()
        {
            base.OnIsCheckedChanged();

            // Nur setzen wenn ein Unterschied feststelbar ist, da PropertyChangedEventHandler des CurrentVm die Methode triggern würde
            if (CurrentT != null && (bool)togglePropertyInfo.GetValue(CurrentT) != IsChecked)
            {
                togglePropertyInfo.SetValue(CurrentT, IsChecked);
            }
        }
    }
}
