using System;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Keeps the Name of an i18n ribbon element on the text of its string id in the module's
    /// dictionary: set at once, again when the id changes and on every culture change. A key
    /// without text shows the key itself.
    /// </summary>
    internal class I18nRibbonText
    {
        private readonly string _moduleId;
        private readonly Action<string> _setName;
        private string _stringId;

        public I18nRibbonText(string moduleId, string stringId, Action<string> setName)
        {
            _moduleId = moduleId;
            _setName = setName;
            // Held weakly by the aggregator, so the subscription ends with the ribbon element.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            UpdateStringId(stringId);
        }

        public void UpdateStringId(string stringId)
        {
            _stringId = stringId;
            OnCurrentCultureChanged(null);
        }

        private void OnCurrentCultureChanged(string culture)
        {
            var dictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(_moduleId);
            _setName(dictionary[_stringId] as string ?? _stringId);
        }
    }
}
