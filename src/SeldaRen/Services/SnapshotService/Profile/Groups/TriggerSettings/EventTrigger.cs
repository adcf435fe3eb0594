using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile; // ProfileConfigGroup, UserNamedProfileConfigGroup, GroupSummary
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DevExpress.Mvvm;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using WendyBaseInterface.Config;
using WendyProfilModule.Groups;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    public class EventTrigger : AbstractTriggerSettings
    {
        /// <summary>
        /// for translation
        /// </summary>
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };

        private CollectionTaskOverviewViewModel _parent;

        private IValueListViewModel _valueListViewModel;
        private UserNamedProfileConfigGroup _cfgGroup;
        private DelegateCommand addEventItemsCmd;
        private DelegateCommand deleteEventItemsCmd;
        private double _preTime = 2;
        private double _postTime = 1;
        private ObservableCollection<EventItem> _eventList = new ObservableCollection<EventItem>();
        private string _eventListHash;
        private ChangeDetector<EventTrigger> _changeDetector;

        public ObservableCollection<EventItem> SelectedEvents { get; set; } = new ObservableCollection<EventItem>();

        private static int _nextId
        {
            get;
            set;
        }

        public EventTrigger(CollectionTaskOverviewViewModel parent)
        {
            _parent = parent;
            _id = ++_nextId;
            Name = "New Event " + _id;

            I18nManager.RegisterPropertyUpdate(this, "SeldaRen", "lblEvent", x => x.TriggerType);

            InitChangeDetector();

            PropertyChangedEventManager.AddHandler(parent.BasisSettings, BasisSettings_PropertyChanged, "SampleFrequency");

            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            PropertyChangedEventManager.AddHandler(ValueListViewModel, EventViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
            PropertyChangedEventManager.AddHandler(this, EventViewModel_PropertyChanged, nameof(this.ConditionViewModelIsCheckFailed));

            ValueListViewModel.Groupfilter = "^TriggerSettings";
            ValueListViewModel.Model = this;
        }

        public IValueListViewModel ValueListViewModel
        {
            get { return _valueListViewModel; }
            protected set { _valueListViewModel = value; }
        }

        private void EventViewModel_PropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            this.CfgGroup.CheckLevel = CheckResult.GetWorst(new CheckLevel[] { ValueListViewModel.CheckLevel,
                       this.ConditionViewModelIsCheckFailed ? CheckLevel.Error : CheckLevel.Ok ,
                       CheckResult.GetWorst(_eventList.Select(x => x.CheckLevel))
            });
        }

        private void BasisSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(MaxCaptureDuration));
        }

        public override void ReadToConfig(AbstractServiceConfig config, string path)
        {
            Name = config.ConfigBson.GetElementValueOrFallback<string>(path + ".Name", "");
            Enabled = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".Enabled", true);

            PreTime = (double)config.ConfigBson.GetElementValueOrFallback<UInt32>(path + ".PreTime", 2000) / 1000.0;
            PostTime = (double)config.ConfigBson.GetElementValueOrFallback<UInt32>(path + ".PostTime", 1000) / 1000.0;

            condition = TriggerCondition.ReadFromBson(config.ConfigBson, path);

            var eventTriggers = config.ConfigBson.GetElement(path + ".Events") as BsonNode;
            if (eventTriggers != null)
            {
                foreach (BsonNode ev in eventTriggers.Elements.OfType<BsonNode>())
                {
                    string evPath = path + ".Events." + ev.ElementName;
                    if (config.ConfigBson.PathExist(evPath + ".Rack") && config.ConfigBson.PathExist(evPath + ".Slot") && config.ConfigBson.PathExist(evPath + ".EvtId"))
                    {
                        byte rack = config.ConfigBson.GetElementValue<byte>(evPath + ".Rack");
                        byte slot = config.ConfigBson.GetElementValue<byte>(evPath + ".Slot");
                        byte eventId = config.ConfigBson.GetElementValue<byte>(evPath + ".EvtId");

                        if (!EventList.Any(x => x.Rack == rack && x.Slot == slot && x.EventId == eventId))
                        {
                            EventItem item = new EventItem()
                            {
                                Rack = rack,
                                Slot = slot,
                                EventId = eventId,
                                Name = "",
                                CheckLevel = CheckLevel.Warn,
                            };

                            PropertyChangedEventManager.AddHandler(item, EventViewModel_PropertyChanged, nameof(EventItem.CheckLevel));

                            EventList.Add(item);
                        }
                    }
                }
            }
            UpdateEventListHash();

            _changeDetector.SetOriginals();
        }

        private void MyUpdateEventList(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventManager.RemoveHandler(this.Profile, MyUpdateEventList, nameof(this.Profile.EditorDeviceContext));
            PropertyChangedEventManager.RemoveHandler(this.Profile, MyUpdateEventList, nameof(this.Profile.SelectedGroup));
            UpdateEventList();
        }

        private void UpdateEventList()
        {
            if (this.Profile != null && this.Profile.EditorDeviceContext == null)
            {
                PropertyChangedEventManager.RemoveHandler(this.Profile, MyUpdateEventList, nameof(this.Profile.EditorDeviceContext));
                PropertyChangedEventManager.RemoveHandler(this.Profile, MyUpdateEventList, nameof(this.Profile.SelectedGroup));
                PropertyChangedEventManager.AddHandler(this.Profile, MyUpdateEventList, nameof(this.Profile.EditorDeviceContext));
                PropertyChangedEventManager.AddHandler(this.Profile, MyUpdateEventList, nameof(this.Profile.SelectedGroup));
                return;
            }
            
            if (this.Profile?.EditorDeviceContext is SnapshotServiceImpl svc)
            {
                IEnumerable<EventItem> available = svc.GetAvailableEvents();
                foreach (EventItem item in _eventList)
                {
                    EventItem actual = available.FirstOrDefault(x => item.RackSlotEventEqual(x));
                    if (actual != null)
                    {
                        item.Name = actual.Name;
                        item.CheckLevel = actual.CheckLevel;
                    }
                    else
                    {
                        item.CheckLevel = CheckLevel.Warn;
                    }
                }
            }
            EventViewModel_PropertyChanged();
        }

        public override void WriteToConfig(AbstractServiceConfig config, string path)
        {
            config.ConfigBson.SetElement(path + ".TriggerType", "Event");
            config.ConfigBson.SetElement(path + ".Name", Name);
            config.ConfigBson.SetElement(path + ".Enabled", Enabled);
            config.ConfigBson.SetElement(path + ".PreTime", (UInt32)(PreTime * 1000));
            config.ConfigBson.SetElement(path + ".PostTime", (UInt32)(PostTime * 1000));

            condition = ConditionViewModel.GetCondition();
            condition?.WriteToBson(config.ConfigBson, path);

            int ix = 0;
            foreach (EventItem e in EventList)
            {
                ix++;
                config.ConfigBson.SetElement(string.Format("{0}.Events.{1}.Rack", path, ix), e.Rack);
                config.ConfigBson.SetElement(string.Format("{0}.Events.{1}.Slot", path, ix), e.Slot);
                config.ConfigBson.SetElement(string.Format("{0}.Events.{1}.EvtId", path, ix), e.EventId);
            }
        }

        protected UserNamedProfileConfigGroup CfgGroup
        {
            get
            {
                if (_cfgGroup == null)
                {
                    _cfgGroup = new UserNamedProfileConfigGroup(
                        x => new EventTriggerSettingsView() { DataContext = x },
                        this, new WendyGroupSummary(null), null, null);
                    _cfgGroup.UiNeedsHorizontalScrollbar = false;
                    _cfgGroup.UiNeedsVerticalScrollbar = true;

                    _cfgGroup.SetDisplayName(this.Name);
                }
                return _cfgGroup;
            }
        }

        protected override void OnNameChanged()
        {
            base.OnNameChanged();
            CfgGroup.SetDisplayName(this.Name);
        }
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup> { CfgGroup };
        }

        public override ImageSource Icon
        {
            get
            {
                return Grd["ico_alert"] as ImageSource;
            }
        }

        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(hierarchie: {1})", MethodBase.GetCurrentMethod().Name, hierarchie);
            }

            var items = new List<ReportItem>();

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("Groupname/GroupKey: {0}", Name);
            }

            items.Add(new ReportItem
            {
                Group = Name,
                GroupKey = Name,
                GroupHierarchie = hierarchie,
                Description = Strings["lblPostTime"] as string,
                NumericValue = PostTime,
                GroupOrder = 10,
                PropsOrder = 40,
                Unit = I18nManager.GetUnitName("unit_second")
            });

            items.Add(new ReportItem
            {
                Group = Name,
                GroupKey = Name,
                GroupHierarchie = hierarchie,
                Description = Strings["lblEnabled"] as string,
                StringValue = (Enabled ? i18nString["lblYes"] : i18nString["lblNo"]) as string,
                GroupOrder = 10,
                PropsOrder = 10
            });

            items.Add(new ReportItem
            {
                Group = Name,
                GroupKey = Name,
                GroupHierarchie = hierarchie,
                Description = Strings["lblName"] as string,
                StringValue = Name,
                GroupOrder = 10,
                PropsOrder = 20
            });

            items.Add(new ReportItem
            {
                Group = Name,
                GroupKey = Name,
                GroupHierarchie = hierarchie,
                Description = Strings["lblPreTime"] as string,
                NumericValue = PreTime,
                GroupOrder = 10,
                PropsOrder = 30,
                Unit = I18nManager.GetUnitName("unit_second")
            });

            items.AddRange(ConditionViewModel.GetReportItems(Name, hierarchie));

            int grpOrder = 1;
            foreach (var e in EventList)
            {
                grpOrder++;

                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("evt: Groupname/GroupKey: {0}, hierarchie: {1}", Name + "." + e.Name, (hierarchie + 1));
                }

                items.Add(new ReportItem
                {
                    Group = Name + "." + e.Name,
                    GroupKey = Name + "." + e.Name,
                    GroupHierarchie = hierarchie + 1,
                    Description = Strings["lblRack"] as string,
                    NumericValue = e.Rack,
                    GroupOrder = 10,
                    PropsOrder = grpOrder * 10 + (grpOrder + 1)
                });
                items.Add(new ReportItem
                {
                    Group = Name + "." + e.Name,
                    GroupKey = Name + "." + e.Name,
                    GroupHierarchie = hierarchie + 1,
                    Description = Strings["lblSlot"] as string,
                    NumericValue = e.Slot,
                    GroupOrder = 10,
                    PropsOrder = grpOrder * 10 + (grpOrder + 2)
                });
                items.Add(new ReportItem
                {
                    Group = Name + "." + e.Name,
                    GroupKey = Name + "." + e.Name,
                    GroupHierarchie = hierarchie + 1,
                    Description = Strings["lblEvtId"] as string,
                    NumericValue = e.EventId,
                    GroupOrder = 10,
                    PropsOrder = grpOrder * 10 + (grpOrder + 3)
                });
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            return items;
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int MaxCaptureDuration
        {
            get
            {
                SnapshotFrequencies freq = _parent.BasisSettings.SampleFrequency;
                switch (freq)
                {
                    case SnapshotFrequencies.F12k:
                        return (80);
                    case SnapshotFrequencies.F24k:
                        return (40);
                    case SnapshotFrequencies.F48k:
                        return (20);
                    case SnapshotFrequencies.F6k:
                        return (160);
                    case SnapshotFrequencies.F3k:
                        return (320);
                }
                return 10;
            }
        }

        [DisplayName("lblPreTime"), Description("lblPreTime"), Group("TriggerSettings"), Unit("unit_second", "false"), DecimalPlaces("3"), RangeValidator(Min = "1", Max = "!" + nameof(MaxCaptureDuration)), Order(30)]
        public double PreTime
        {
            get { return _preTime; }
            set
            {
                _preTime = value;
                RaisePropertyChanged(nameof(PreTime));
            }
        }

        [DisplayName("lblPostTime"), Description("lblPostTime"), Group("TriggerSettings"), Unit("unit_second", "false"), DecimalPlaces("3"), RangeValidator(Min = "0", Max = "!" + nameof(MaxCaptureDuration)), Order(40)]
        public double PostTime
        {
            get { return _postTime; }
            set
            {
                _postTime = value;
                RaisePropertyChanged(nameof(PostTime));
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;
            if (PostTime + PreTime > MaxCaptureDuration)
            {
                string pretimeStr = PropertyHelper.GetDisplayName(() => PreTime, "SeldaRen");
                string postimeStr = PropertyHelper.GetDisplayName(() => PostTime, "SeldaRen");
                result = new CheckResult();
                result.Message = string.Format("Sum of {0} and {1} must be less than {2}", pretimeStr, postimeStr, MaxCaptureDuration);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => PreTime));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => PostTime));
            }
            return result;
        }

        public ObservableCollection<EventItem> EventList
        {
            get
            {
                UpdateEventList();
                return _eventList;
            }
        }

        public DelegateCommand AddEventItemsCmd
        {
            get
            {
                if (addEventItemsCmd == null)
                {
                    addEventItemsCmd = new DelegateCommand(AddEventItems, CanAddEventItems);
                }
                return addEventItemsCmd;
            }
        }

        private void AddEventItems()
        {
            string title = Strings["lblSelectEvents"] as string ?? "Select Events";

            SnapshotServiceImpl svc = this.Profile.EditorDeviceContext as SnapshotServiceImpl;
            if (svc != null)
            {
                IEnumerable<EventItem> availableEvents = svc.GetAvailableEvents();

                SelectEventsDialog dlg = new SelectEventsDialog(availableEvents.Where
                    (x => x.CheckLevel == CheckLevel.Ok && EventList.Any(y => x.RackSlotEventEqual(y)) == false && x.EventInvisible == false));

                var res = MsgProvider.ShowModalMsg<IEnumerable<EventItem>>(title, dlg, ButtonSetEnum.OkCancel, ErrorLevelEnum.Question, null);
                if (res.Item1 == ResultEnum.OK)
                {
                    SelectedEvents.Clear();
                    foreach (EventItem item in res.Item2)
                    {
                        if (EventList.Any(x => x.RackSlotEventEqual(item)) == false)
                        {
                            PropertyChangedEventManager.AddHandler(item, EventViewModel_PropertyChanged, nameof(EventItem.CheckLevel));
                            EventList.Add(item);
                            SelectedEvents.Add(item);
                        }
                    }
                }
                UpdateEventListHash();
            }
            EventViewModel_PropertyChanged();
        }

        public bool CanAddEventItems()
        {
            return (this.Profile.EditorDeviceContext is SnapshotServiceImpl svc)
                && svc.GetAvailableEvents().
                Where(x => x.CheckLevel == CheckLevel.Ok
                && EventList.Any(y => x.RackSlotEventEqual(y)) == false
                && x.EventInvisible == false).
                Count() > 0;
        }

        public DelegateCommand DeleteEventItemsCmd
        {
            get
            {
                if (deleteEventItemsCmd == null)
                {
                    deleteEventItemsCmd = new DelegateCommand(DeleteEventItems, () => (SelectedEvents.Count() > 0));
                }
                return deleteEventItemsCmd;
            }
        }

        private void DeleteEventItems()
        {
            foreach (EventItem item in SelectedEvents.ToList())
            {
                PropertyChangedEventManager.RemoveHandler(item, EventViewModel_PropertyChanged, nameof(EventItem.CheckLevel));
                EventList.Remove(item);
            }
            SelectedEvents.Clear();
            EventViewModel_PropertyChanged();
            UpdateEventListHash();
        }

        private void UpdateEventListHash()
        {
            StringBuilder sb = new StringBuilder();
            foreach (EventItem evt in EventList)
            {
                sb.AppendFormat("(R{0}-S{1}-E{2})", evt.Rack, evt.Slot, evt.EventId);
            }
            EventListHash = sb.ToString();
        }

        public string EventListHash
        {
            get
            {
                return _eventListHash;
            }

            set
            {
                _eventListHash = value;
                RaisePropertyChanged(nameof(EventListHash));
            }
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<EventTrigger>(this);
            _changeDetector.SetHasChanges = (x) => HasChanges = (x);

            _changeDetector.Add(x => x.Name);
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.PreTime);
            _changeDetector.Add(x => x.PostTime);
            _changeDetector.Add(x => x.EventListHash);

            _changeDetector.SetOriginals();
        }
    }
}
