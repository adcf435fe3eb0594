/*
 * Represents one selectable data source in a digital output mapping: a channel, an output type, an
 * optional alarm subpart and a user-toggled flag saying whether the source should affect the
 * output. Its DisplayName is formatted from a translated resource key and translated parameters.
 * It is rebuilt each time the culture-changed event fires.
 */
using CommonUIInterface.I18n;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    public class PossiblyImpactingDataSourceObject : BindableBase
    {
        private static CommonUIInterfaces.I18n.Ii18nManager i18nManager;
        private static IEventAggregator eventAggregator;
        /// <summary>
        /// Resolves the translation manager and event aggregator once for the whole type on first
        /// use, so the service locator must be configured before any instance is created.
        /// </summary>
        static PossiblyImpactingDataSourceObject()
        {
            i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            eventAggregator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>();
        }

        public PossiblyImpactingDataSourceObject(byte channelNumber, bool shouldAffectDo, string displayKey, string[] displayParams, DigitalOutputType digitalOutputType, AbstractDigitalOutputSubpartViewModel subpart = null, bool isEditable = true)
        {
            ChannelNumber = channelNumber;
            ShouldAffectDo = shouldAffectDo;
            DigitalOutputType = digitalOutputType;
            AlarmSubpart = subpart;
            IsEditable = isEditable;
            DisplayKey = displayKey;
            DisplayParams = displayParams;
            // Update runs only after DisplayKey and DisplayParams are assigned, because it reads
            // both.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            Update();

        }

        void OnCurrentCultureChanged(string culture)
        {
            Update();
        }
        public string[] DisplayParams { get; private set; }
        public string DisplayKey { get; private set; }
        /// <summary>
        /// Raises change notification so bound views follow the toggle.
        /// </summary>
        public bool ShouldAffectDo
        {
            get => _shouldAffectDo;
            set
            {
                _shouldAffectDo = value;
                RaisePropertyChanged();
            }
        }
        public byte ChannelNumber { get; private set; }

        public string DisplayName { get; private set; }

        public AbstractDigitalOutputSubpartViewModel AlarmSubpart { get; private set; }

        public bool IsEditable { get; private set; }

        private bool _shouldAffectDo;

        public DigitalOutputType DigitalOutputType { get; }


        private void Update()
        {
            var uiDict = i18nManager.GetResourceDictionary(nameof(DixonProfileModule));
            // Falls back to the raw key when the dictionary holds no string for it.
            var translatedDisplayKey = uiDict[DisplayKey] as string ?? DisplayKey;
            var translatedDisplayParams = new string[4];
            // Translates the parameters in order, stopping at the first null; unfilled slots stay
            // null and string.Format renders them as empty text. For example, parameters ["lblA",
            // null] with key text "{0}-{1}" give the translation of lblA followed by "-".
            for (int i = 0; i < DisplayParams.Length && DisplayParams[i] != null; i++)
            {
                translatedDisplayParams[i] = uiDict[DisplayParams[i]] as string ?? DisplayParams[i];
            }
            DisplayName = string.Format(translatedDisplayKey, translatedDisplayParams);
        }
    }
}
