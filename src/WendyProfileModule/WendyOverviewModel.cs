/*
 * Builds the overview model for a profile. ConfigGroups lazily holds a single overview group, and
 * ChannelList lazily splits the profile's Wendy group summaries into one BobOverviewSubModel per
 * channel. Profile must be assigned before ChannelList is first read, because the list is built
 * from Profile.ConfigGroups. On that first read, each grouped summary gets a weak listener for its
 * Channel property, and any such change rebuilds the whole list and raises ChannelList.
 * GotoGroupCmd selects a group on the profile, and each sub-model shows its channel's groups in
 * input, processing and output columns under a translated name.
 */
using System.Collections.Generic;
using System.Linq;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using Prism.Commands;
using Prism.Mvvm;
using WendyProfilModule.Groups;
using FrameworkElement = System.Windows.FrameworkElement;

namespace WendyProfileModule
{
    [I18N("WendyProfileModule")]
    public class WendyOverviewModel : BindableBase, IProfilePart
    {

        #region Private Members

        #region Overview

        private object _dataContext;

        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// A plain field with no change notification; CreateChannelList and GotoGroupCmd both
        /// dereference it.
        /// </summary>
        private AbstractConfigProfile _profile;

        private IEnumerable<BobOverviewSubModel> _channelList;

        public WendyOverviewModel(object dataContext)
        {
            _dataContext = dataContext;
            // The lambda reads Profile only when the command executes, so Profile may be assigned
            // after construction but must not be null by then.
            GotoGroupCmd = new DelegateCommand<ProfileConfigGroup>(x => Profile.SelectedGroup = x);
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on the first read and cached for the lifetime of this model, so
                // CreateConfigGroups runs at most once.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // The group's factory creates a WendyMonitorProfileOverview with its DataContext set
            // to the argument, and this model is passed alongside it. Its summary has Type
            // Overview, Column None and no summary props. Type Overview is exactly what
            // CreateChannelList filters out, so this group never appears in a channel column.
            var configGroups = new List<ProfileConfigGroup>();
            // ############# Overview #########################

            var boardOverview = new I18nProfileConfigGroup("WendyProfileModule", "lblOverview",
                x => new WendyMonitorProfileOverview() { DataContext = x },
                this, new WendyGroupSummary(new List<SimpleSummaryProp>()) { Column = OverviewColumn.None, Type = GroupType.Overview });
            configGroups.Add(boardOverview);
            
            return configGroups;
        }

        /// <summary>
        /// the profile
        /// </summary>
        public AbstractConfigProfile Profile
        {
            // Setting this does not rebuild an already cached ChannelList or ConfigGroups.
            get { return _profile; }
            set { _profile = value; }
        }


        #endregion


        #region channel list for overview

        public IEnumerable<BobOverviewSubModel> ChannelList
        {
            get
            {
                if (_channelList == null)
                {
                    // Only the first read, or GroupSummary_PropertyChanged, builds the list; later
                    // reads return the cached instance.
                    _channelList = CreateChannelList();
                    // Enumerating the sub-models' deferred queries here evaluates them against the
                    // profile's current groups. Only groups that landed in some sub-model column
                    // are visited.
                    foreach (var item in _channelList.SelectMany(x => x.InputConfigGroups.Concat(x.ProcessConfigGroups).Concat(x.OutputConfigGroups)))
                    {
                        // PropertyChangedEventManager keeps only a weak reference to this handler,
                        // so the summaries do not keep this model alive. The filter passes only
                        // changes to the Channel property. The cast throws InvalidCastException if
                        // a summary does not implement INotifyPropertyChanged.
                        System.ComponentModel.PropertyChangedEventManager.AddHandler((System.ComponentModel.INotifyPropertyChanged)item.GroupSummary, GroupSummary_PropertyChanged, "Channel");
                    }
                }
                return _channelList;
            }
        }

        /// <summary>
        /// event handler to handle dynamic change on group summary properties
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupSummary_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The whole list is recreated rather than moving one group. No new subscriptions are
            // added here; the summaries subscribed on the first read keep firing.
            _channelList = CreateChannelList();
            // wir müssen noch die ChannelList aktualisieren
            RaisePropertyChanged("ChannelList");
        }

        /// <summary>
        /// creates the sub model channel list for the general overview
        /// </summary>
        /// <returns></returns>
        private IEnumerable<BobOverviewSubModel> CreateChannelList()
        {
            // fetch all groups having a group summary defined (so we use this for the overview)
            IEnumerable<ProfileConfigGroup> groupList = Profile.ConfigGroups.Where(
                groupOverview =>
                    groupOverview.GroupSummary != null &&
                    (groupOverview.GroupSummary is WendyGroupSummary) && ((WendyGroupSummary)groupOverview.GroupSummary).Type != GroupType.Overview);

            // create a list for all the sublists
            List<BobOverviewSubModel> subList = new List<BobOverviewSubModel>();

            // if there is any of group summary with channel 0 then we show common info
            if (groupList.Any(x => x.GroupSummary.Channel == ChannelEnum.Common))
            {
                // Common is built without a measure name, so the empty default leaves its display
                // name without a suffix.
                var proModel = new BobOverviewSubModel(
                    ChannelEnum.Common,
                    groupList,
                    "SharedDictionaries_Widgets",
                    "lblCommonInfo"
                    );
                // Sub-models are always added in the fixed order Common, combined, Channel1 to
                // Channel4, whatever the profile order. Summaries on Channel2 and Common give the
                // list [Common, Channel2]. Groups on any other channel value get no sub-model.
                subList.Add(proModel);
            }

            // if there is any of group summary with channel 100 then we have a combined output channel as well
            if (groupList.Any(x => x.GroupSummary.Channel == ChannelEnum.ChannelComb))
            {
                // find the measure name
                string measureName = groupList.Where(item => item.GroupSummary != null && item.GroupSummary is WendyGroupSummary)
                       .Select(item => (WendyGroupSummary)item.GroupSummary)
                       .Where(grp => grp.Type == GroupType.Measuring && !string.IsNullOrEmpty(grp.MeasureName))
                       .Where(grp => grp.Channel == ChannelEnum.ChannelComb)
                       .Select(grp => grp.MeasureName)
                       .FirstOrDefault();

                // Each channel block below differs only in the ChannelEnum value and label key it
                // uses.
                var proModel = new BobOverviewSubModel(
                    ChannelEnum.ChannelComb,
                    groupList,
                    "SharedDictionaries_Widgets",
                    "lblChannelCombined",
                    measureName
                    );
                subList.Add(proModel);
            }

            // if there is any of group summary with channel 1 then we have channel one as well
            if (groupList.Any(x => x.GroupSummary.Channel == ChannelEnum.Channel1))
            {
                // find the measure name
                string measureName = groupList.Where(item => item.GroupSummary != null && item.GroupSummary is WendyGroupSummary)
                       .Select(item => (WendyGroupSummary)item.GroupSummary)
                       .Where(grp => grp.Type == GroupType.Measuring && !string.IsNullOrEmpty(grp.MeasureName))
                       .Where(grp => grp.Channel == ChannelEnum.Channel1)
                       .Select(grp => grp.MeasureName)
                       .FirstOrDefault();

                var proModelCh1 = new BobOverviewSubModel(
                    ChannelEnum.Channel1,
                    groupList,
                    "SharedDictionaries_Widgets",
                    "lblChannel1",
                    measureName
                    );
                subList.Add(proModelCh1);
            }

            // if there is any of group summary with channel 2 then we have channel two as well
            if (groupList.Any(x => x.GroupSummary.Channel == ChannelEnum.Channel2))
            {
                // find the measure name
                string measureName = groupList.Where(item => item.GroupSummary != null && item.GroupSummary is WendyGroupSummary)
                       .Select(item => (WendyGroupSummary)item.GroupSummary)
                       .Where(grp => grp.Type == GroupType.Measuring && !string.IsNullOrEmpty(grp.MeasureName))
                       .Where(grp => grp.Channel == ChannelEnum.Channel2)
                       .Select(grp => grp.MeasureName)
                       .FirstOrDefault();

                var proModelCh2 = new BobOverviewSubModel(
                    ChannelEnum.Channel2,
                    groupList,
                    "SharedDictionaries_Widgets",
                    "lblChannel2",
                    measureName
                    );
                subList.Add(proModelCh2);
            }

            // if there is any of group summary with channel 3 then we have channel three as well
            if (groupList.Any(x => x.GroupSummary.Channel == ChannelEnum.Channel3))
            {
                // find the measure name
                string measureName = groupList.Where(item => item.GroupSummary != null && item.GroupSummary is WendyGroupSummary)
                       .Select(item => (WendyGroupSummary)item.GroupSummary)
                       .Where(grp => grp.Type == GroupType.Measuring && !string.IsNullOrEmpty(grp.MeasureName))
                       .Where(grp => grp.Channel == ChannelEnum.Channel3)
                       .Select(grp => grp.MeasureName)
                       .FirstOrDefault();

                var proModelCh2 = new BobOverviewSubModel(
                    ChannelEnum.Channel3,
                    groupList,
                    "SharedDictionaries_Widgets",
                    "lblChannel3",
                    measureName
                    );
                subList.Add(proModelCh2);
            }

            // if there is any of group summary with channel 4 then we have channel four as well
            if (groupList.Any(x => x.GroupSummary.Channel == ChannelEnum.Channel4))
            {
                // find the measure name
                string measureName = groupList.Where(item => item.GroupSummary != null && item.GroupSummary is WendyGroupSummary)
                       .Select(item => (WendyGroupSummary)item.GroupSummary)
                       .Where(grp => grp.Type == GroupType.Measuring && !string.IsNullOrEmpty(grp.MeasureName))
                       .Where(grp => grp.Channel == ChannelEnum.Channel4)
                       .Select(grp => grp.MeasureName)
                       .FirstOrDefault();

                var proModelCh2 = new BobOverviewSubModel(
                    ChannelEnum.Channel4,
                    groupList,
                    "SharedDictionaries_Widgets",
                    "lblChannel4",
                    measureName
                    );
                subList.Add(proModelCh2);
            }

            // An empty list comes back when no group has a non-overview Wendy summary on one of
            // the six handled channels.
            return subList;
        }
            #endregion
        #endregion

        #region properties

        public DelegateCommand<ProfileConfigGroup> GotoGroupCmd
        {
            get { return _gotoGroupCmd; }
            // Assigned only in the constructor, so the change notification fires once, before any
            // binding exists.
            private set
            {
                _gotoGroupCmd = value;
                RaisePropertyChanged("GotoGroupCmd");
            }
        }

        private DelegateCommand<ProfileConfigGroup> _gotoGroupCmd;




        #endregion
    }

    /// <summary>
    /// this is a simple sub model for the blob overview views it is filtered on a specific channel
    /// </summary>
    [I18N("WendyProfileModule")]
    public class BobOverviewSubModel : BindableBase
    {

        #region private fields

        private Ii18nManager _i18nManager;

        private string _measureName;

        #endregion



        #region constructor
        /// <summary>
        /// creates a sub model with the named parameters
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="configGroups"></param>
        /// <param name="moduleKey"></param>
        /// <param name="displayNameId"></param>
        public BobOverviewSubModel(ChannelEnum ch, IEnumerable<ProfileConfigGroup> configGroups, string moduleKey, string displayNameId, string measureName = "")
        {
            // These are deferred Where queries, not copies. Groups with Column None are shown in
            // the processing column, and groups with any other column value appear in none of the
            // three lists. GroupSummary is dereferenced without a null check, which relies on
            // CreateChannelList passing only groups that have a summary.
            _inputConfigGroups = configGroups.Where(grp => grp.GroupSummary.Channel == ch).Where(grp => grp.GroupSummary.Column == OverviewColumn.Input);
            _processConfigGroups = configGroups.Where(grp => grp.GroupSummary.Channel == ch).Where(grp => grp.GroupSummary.Column == OverviewColumn.Processing || grp.GroupSummary.Column == OverviewColumn.None);
            _outputConfigGroups = configGroups.Where(grp => grp.GroupSummary.Channel == ch).Where(grp => grp.GroupSummary.Column == OverviewColumn.Output);

            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _measureName = measureName;
            // DisplayName is registered under the given module key and label id; the getter below
            // combines whatever text is stored with the measure name.
            _i18nManager.RegisterPropertyUpdate(this, moduleKey, displayNameId, x => DisplayName);
        }

        #endregion

        #region properties

        /// <summary>
        /// the display name of the channel
        /// </summary>
        public string DisplayName
        {
            get
            {
                // With a stored name "A" and measure name "B", the getter returns "A: B". A null
                // or empty measure name returns the stored name unchanged.
                if(_measureName != null && _measureName.Length > 0)
                {
                    return _displayName + ": " + _measureName;
                }
                return _displayName;
            }
            set
            {
                _displayName = value;
                // The notification makes bindings re-read the getter, so they receive the combined
                // text rather than the raw value.
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// input groups
        /// </summary>
        public IEnumerable<ProfileConfigGroup> InputConfigGroups
        {
            get { return _inputConfigGroups; }
        }

        /// <summary>
        /// process groups
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ProcessConfigGroups
        {
            get { return _processConfigGroups; }
        }

        /// <summary>
        /// output groups
        /// </summary>
        public IEnumerable<ProfileConfigGroup> OutputConfigGroups
        {
            get { return _outputConfigGroups; }
        }

        #endregion

        #region private members
        private string _displayName;

        private IEnumerable<ProfileConfigGroup> _inputConfigGroups;

        private IEnumerable<ProfileConfigGroup> _processConfigGroups;

        private IEnumerable<ProfileConfigGroup> _outputConfigGroups;

        private ChannelEnum _channel;

        /// <summary>
        /// he channel of this sub model
        /// </summary>
        public ChannelEnum Channel
        {
            // The constructor's ch argument is used only for filtering, so this reads the default
            // ChannelEnum value until a caller assigns it.
            get { return _channel; }
            set { _channel = value; }
        }

        #endregion
    }
}
