/*
 * A wizard page that collects the name, sample frequency and capture duration of an ad hoc
 * snapshot, plus a checklist of channels. The value list view model shows the three settings,
 * driven by their attributes, and reports their validation level. Next is enabled only while at
 * least one channel is selected and that level is not Error. Changes to CheckLevel or to any
 * channel's IsSelected re-run that check. NextPage builds a SetupAdhocGroupCmd from the choices
 * and passes it to the prepare step.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Mvvm;
using SeldaRen.Services.SnapshotService.Commands;
using SeldaRen.Services.SnapshotService.Profile.Groups;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    [I18N("SeldaRen")]
    public class AdhocSetupStep : AbstractWizardPage
    {
        /// <summary>
        /// Pairs a channel with its checkbox state; the page watches IsSelected to re-evaluate
        /// Next.
        /// </summary>
        public class ChannelSelectionItem : BindableBase
        {
            private bool isSelected;

            public ChannelSelectionItem(ChannelItem channelItem)
            {
                ChannelItem = channelItem;
            }

            public ChannelItem ChannelItem { get; }

            public bool IsSelected
            {
                get => isSelected;
                set
                {
                    isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }
        #region Private Members
        private IValueListViewModel _valueListViewModel;
        private string _description = "";
        private SnapshotFrequencies _fmax = SnapshotFrequencies.F3k;
        private double _captureDuration = 4;
        private SnapshotServiceImpl parent;
        private IEnumerable<ChannelSelectionItem> _channelList;
        #endregion Private Members
        #region Constructor
        /// <summary>
        /// Instantiates a new ADHOC SnapShot Setup-Step Page
        /// </summary>
        public AdhocSetupStep(SnapshotServiceImpl parent) : base("SeldaRen", "lblSettings")
        {
            this.parent = parent;
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // A weak-event handler limited to CheckLevel, so validation changes re-evaluate Next.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, Item_PropertyChanged, "CheckLevel");
            // The anchored regex matches only the group named exactly BasisSettings, which every
            // edited property uses.
            ValueListViewModel.Groupfilter = "^BasisSettings$"; //to limit group
            ValueListViewModel.Model = this;
            Description = "Ad hoc";
            HasNext = true;
        }
        #endregion Constructor

        public IValueListViewModel ValueListViewModel
        {
            get { return _valueListViewModel; }
            protected set { _valueListViewModel = value; }
        }
        #region Overrides
        public override IWizardPage NextPage()
        {
            // Selected channels keep their list order.
            var items = ChannelList.Where(item => item.IsSelected).Select(item => item.ChannelItem).ToList();

            var cmd = new SetupAdhocGroupCmd(
                items,
                CaptureDuration,
                Description,
                Fmax);
            return new AdhocPrepareStep(parent,cmd);
        }

        protected override object CreateContent()
        {
            return new AdhocSetupStepView() {DataContext = this};
        }
        #endregion Overrides

        [DisplayName("lblName")]
        [Description("lblName")]
        [Group("BasisSettings")]
        [Cardinality(30, "ascii")]
        [ValidValueValidator(TheRegex = ".+")]
        [Order(30)]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckDescriptionEmpty()
        {
            // Returns null when the name is valid; otherwise it returns a result tied to the
            // Description property.
            if (string.IsNullOrWhiteSpace(Description))
            {
                var ret = new CheckResult()
                {
                    Message = PropertyHelper.GetLocalizedString("lblName may not be Empty", "SeldaRen"),
                    PropertyInfos =
                    {
                        PropertyHelper.GetProperty<string>(() => Description)
                    }
                };
                return ret;
            }
            return null;
        }

        [DisplayName("lblFMax_SampleFreq")]
        [Description("lblFMax_SampleFreq")]
        [Unit("unit_hertz", "false")]
        [Group("BasisSettings")]
        [Order(40)]
        public SnapshotFrequencies Fmax
        {
            get { return _fmax; }
            set
            {
                _fmax = value;
                RaisePropertyChanged("Fmax");
            }
        }

        public int MaxCaptureDuration
        {
            get
            {
                // Each halving of the frequency doubles the limit, from 20 s at F48k to 320 s at
                // F3k; any other value gives 10.
                switch (Fmax)
                {
                    case SnapshotFrequencies.F48k: return 20;
                    case SnapshotFrequencies.F24k: return 40;
                    case SnapshotFrequencies.F12k: return 80;
                    case SnapshotFrequencies.F6k: return 160;
                    case SnapshotFrequencies.F3k: return 320;
                }
                return 10;
            }
        }

        [DisplayName("lblDuration")]
        [Description("lblDuration")]
        [Group("BasisSettings")]
        [Unit("unit_second", "false")]
        [DecimalPlaces("3")]
        [RangeValidator(Min ="1",Max ="!MaxCaptureDuration")]
        [Order(60)]
        public double CaptureDuration
        {
            get { return _captureDuration; }
            set
            {
                _captureDuration = value;
                RaisePropertyChanged("CaptureDuration");
            }
        }

        /// <summary>
        /// The enum's underlying integer value.
        /// </summary>
        public int FmaxNo => (int) _fmax;


        public IEnumerable<ChannelSelectionItem> ChannelList
        {
            get
            {
                if (_channelList == null)
                {
                    // Built once and materialized, so the same items keep their selection and
                    // handlers. The explicit call then sets NextIsActive to false, since nothing
                    // is selected yet. Reading ChannelList inside that call does not rebuild the
                    // list, because _channelList is already assigned.
                    _channelList = parent.GetAvailableChannels().Select(x => new ChannelSelectionItem(x)).ToList();
                    foreach (var item in _channelList)
                    {
                        PropertyChangedEventManager.AddHandler(item, Item_PropertyChanged, "IsSelected");
                    }

                    Item_PropertyChanged(null, null);
                }

                return _channelList;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This handler serves both the CheckLevel change and every channel's IsSelected
            // change.
            NextIsActive = ChannelList.Any(x => x.IsSelected) && ValueListViewModel.CheckLevel!= CheckLevel.Error;

        }
    }
}
