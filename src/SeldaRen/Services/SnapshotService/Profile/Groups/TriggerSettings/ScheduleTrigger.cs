/*
 * Edits, saves and reports one time-based capture trigger: a daily, weekly or monthly schedule
 * with a clock time, a capture length and, for daily runs only, a repeat step. Two
 * IValueListViewModel instances take this object as their Model, each filtered to one attribute
 * group, and the other bindable properties serve the ScheduleSettingsView that the config group
 * creates. The clock time is held in Time but copied into hour and minute, and WriteToConfig,
 * GetReportItems and the next-run preview read those fields. The constructor runs InitOrdinals,
 * InitChangeDetector and InitDavViewModel in that order, and ReadToConfig ends by resetting the
 * change baseline. The three type flags decide which block of keys is written, read back and
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonUIInterfaces.I18n;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Prism.Events;
using WendyBaseInterface.Config;
using System.Linq.Expressions;
using System.Reflection;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Service;
using CommonUIInterface.I18n;
using WendyProfilModule.Groups;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    /// <summary>
    /// Schedule kind of AbstractTriggerSettings. IsDaily, IsWeekly and IsMonthly are independent
    /// bools: their setters never clear one another, and only ReadToConfig assigns all three at
    /// once. WriteToConfig, ReadToConfig and GetReportItems each test the flags in daily, weekly,
    /// monthly order.
    /// </summary>
    public class ScheduleTrigger : AbstractTriggerSettings
    {
        /// <summary>
        /// Logger named after the declaring type through reflection. It is used only for the debug
        /// entry and exit traces in GetReportItems, and each trace is guarded by IsDebugEnabled, so
        /// the method name is looked up only when debug logging is on.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resource dictionary for the module id SharedDictionaries_Gobal. GetReportItems takes
        /// only the lblYes and lblNo texts from it. Every other report label comes from Strings.
        /// </summary>
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary
        {
            ModuleId = "SharedDictionaries_Gobal",
        };

        /// <summary>
        /// Owner passed to the constructor. Its BasisSettings supplies the sample frequency behind
        /// MaxCaptureDuration and is subscribed to in InitDavViewModel. Its DisplayName stands in
        /// for an empty Name in reports, so it must not be null.
        /// </summary>
        private CollectionTaskOverviewViewModel _parent;
        /// <summary>
        /// Property list for members in the TriggerSettings group. It is assigned once in
        /// InitDavViewModel and watched for CheckLevel changes.
        /// </summary>
        private IValueListViewModel _valueListViewModel;
        /// <summary>
        /// Saved minute of the schedule, 0 to 59, copied from Time by its setter. It starts at 0 to
        /// agree with the default Time of 12:00.
        /// </summary>
        private byte minute = 0;
        /// <summary>
        /// Second property list, holding only RepeatInterval. It is created next to the first one
        /// in InitDavViewModel.
        /// </summary>
        private IValueListViewModel _repeatViewModel;
        /// <summary>
        /// Step between daily runs. It holds the enum's default value until it is assigned or read
        /// from config.
        /// </summary>
        private TimeIntervalValues _repeatInterval;
        /// <summary>
        /// Last text built by NextSchedules. Only that getter writes it, and nothing reads it back.
        /// </summary>
        private string _nextSchedules;
        /// <summary>
        /// Process-wide counter for default names. Because it is pre-incremented, the first trigger
        /// gets id 1 and the name "New Schedule 1".
        /// </summary>
        private static int _nextId { get; set; }

        /// <summary>
        /// Capture length in seconds. The default of 2 equals the 2000 ms fallback that
        /// ReadToConfig uses when no duration is stored.
        /// </summary>
        private double _captureDuration = 2;
        /// <summary>
        /// Only the hour and minute of this value matter, because the date is fixed at 1 January of
        /// year 1. The default of 12:00 agrees with the hour and minute fields.
        /// </summary>
        private DateTime _time = new DateTime(1, 1, 1, 12, 0, 0);
        /// <summary>
        /// Saved hour of the schedule, 0 to 23, copied from Time by its setter.
        /// </summary>
        private byte hour = 12;

        /// <summary>
        /// Choices offered by the repeat editor. ReadToConfig matches stored numbers only against
        /// this list, with DAILY as the first entry.
        /// </summary>
        private readonly ObservableCollection<TimeIntervalValues> _availableRepeatIntervals = new ObservableCollection<TimeIntervalValues>
        {
            TimeIntervalValues.DAILY,
            TimeIntervalValues.ONE_HOUR,
            TimeIntervalValues.TWO_HOURS,
            TimeIntervalValues.THREE_HOURS,
            TimeIntervalValues.FOUR_HOURS,
            TimeIntervalValues.SIX_HOURS,
            TimeIntervalValues.EIGHT_HOURS,
            TimeIntervalValues.TWELVE_HOURS
        };
        /// <summary>
        /// New triggers start as daily schedules, and IsWeekly and IsMonthly start false.
        /// </summary>
        private bool _isDaily = true;
        /// <summary>
        /// Monthly mode starts as day of week, which matches the DayOfWeek fallback that
        /// ReadToConfig uses when MonthlyType is missing.
        /// </summary>
        private bool _isWeekly, _isMonthly, _isMonthly_dom = false, _isMonthly_dow = true;
        /// <summary>
        /// Created on first access through CfgGroup and null until then, so code should go through
        /// the property rather than this field.
        /// </summary>
        private UserNamedProfileConfigGroup _cfgGroup;
        /// <summary>
        /// Fixed list of five ordinals, built once by InitOrdinals in the constructor.
        /// </summary>
        private IEnumerable<OrdinalItem> _availableOrdinals;
        /// <summary>
        /// Ordinal for monthly day-of-week schedules. It is set to the first entry at construction
        /// and replaced by ReadToConfig.
        /// </summary>
        private OrdinalItem _selectedOrdinal;

        /// <summary>
        /// Weekday flags shared by the weekly schedule and the monthly day-of-week schedule. Both
        /// write and read them under the same DayOfWeek keys, so switching between these two modes
        /// keeps the ticks.
        /// </summary>
        private bool _monday, _tuesday, _wednesday, _thursday, _friday, _saturday, _sunday;
        /// <summary>
        /// Flags for days 1 to 31 plus the last day. They are written and read only in monthly
        /// day-of-month mode and otherwise keep whatever value they had.
        /// </summary>
        private bool _day1, _day2, _day3, _day4, _day5, _day6, _day7, _day8, _day9, _day10, _day11, _day12, _day13, _day14, _day15, _day16, _day17, _day18, _day19, _day20, _day21, _day22, _day23, _day24, _day25, _day26, _day27, _day28, _day29, _day30, _day31, _dayLast;

        /// <summary>
        /// Compares the registered properties with their recorded originals and reports the result
        /// through HasChanges.
        /// </summary>
        private ChangeDetector<ScheduleTrigger> _changeDetector;

        /// <summary>
        /// Needs a non-null parent with non-null BasisSettings and a configured ServiceLocator,
        /// because it resolves two IValueListViewModel instances and the IEventAggregator.
        /// </summary>
        public ScheduleTrigger(CollectionTaskOverviewViewModel parent)
        {
            _parent = parent;
            // Ids come from a static counter shared by every instance and are never reset, so
            // default names keep counting up for the life of the process.
            _id = ++_nextId;
            // Set before the change detector exists, so the generated name is part of the
            // unchanged baseline. For example, the third trigger built in a process is named "New
            // Schedule 3".
            Name = "New Schedule " + _id;

            // Ties the TriggerType property to the lblSchedule resource of the SeldaRen module
            // through I18nManager.
            I18nManager.RegisterPropertyUpdate<ScheduleTrigger>(this, "SeldaRen", "lblSchedule", x => x.TriggerType);
            // Ordinals must exist before the change detector records originals, so that
            // SelectedOrdinal is captured as the first entry.
            InitOrdinals();
            // The detector records the starting values when it is set up. Anything assigned after
            // this point counts as a change until SetOriginals is called again.
            InitChangeDetector();
            // This needs _parent.BasisSettings to be non-null, because a handler is attached to it
            // for SampleFrequency.
            InitDavViewModel();

            // When the culture changes, the preview has to be read again so its dates come out in
            // the new format. The argument is ignored.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<CurrentCultureChangedEvent>().Subscribe(UpdateNextSchedules);
        }

        /// <summary>
        /// Handler for CurrentCultureChangedEvent. It only raises the notification, and the text
        /// itself is built when NextSchedules is read again.
        /// </summary>
        private void UpdateNextSchedules(string obj)
        {
            RaisePropertyChanged(nameof(NextSchedules));
        }

        /// <summary>
        /// Reached only for SampleFrequency changes, because the handler is registered with that
        /// property name in InitDavViewModel. Neither sender nor e is inspected.
        /// </summary>
        private void BasisSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The upper limit of CaptureDuration depends on the sample frequency. Re-raising
            // MaxCaptureDuration lets the "!MaxCaptureDuration" range validator check again.
            RaisePropertyChanged(nameof(MaxCaptureDuration));
        }

        /// <summary>
        /// Set only from InitDavViewModel. The protected setter raises no change notification, so a
        /// later replacement would not reach bound views.
        /// </summary>
        public IValueListViewModel ValueListViewModel
        {
            get => _valueListViewModel;
            protected set => _valueListViewModel = value;
        }

        /// <summary>
        /// Shared by two subscriptions, one for CheckLevel changes on the list and one for
        /// ConditionViewModelIsCheckFailed changes on this object. For example, Ok from the list
        /// with a passing condition stays Ok. Reading CfgGroup here creates the group if it does
        /// not exist yet.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The group check level is the worse of the property list's validation and the
            // condition check. A failed condition always forces Error.
            CfgGroup.CheckLevel = CheckResult.GetWorst(ValueListViewModel.CheckLevel, ConditionViewModelIsCheckFailed ? CheckLevel.Error : CheckLevel.Ok);
        }

        /// <summary>
        /// Computed on every read from the parent's current frequency, with no backing field, so
        /// bound validators see a new limit only after BasisSettings_PropertyChanged raises the
        /// notification. For example, F12k gives 80 seconds.
        /// </summary>
        public int MaxCaptureDuration
        {
            get
            {
                // The maximum capture length in seconds halves each time the frequency doubles,
                // for example 320 s at F3k down to 20 s at F48k. Any other frequency falls back to
                // 10 s.
                switch (_parent.BasisSettings.SampleFrequency)
                {
                    case SnapshotFrequencies.F3k:
                        return 320;
                    case SnapshotFrequencies.F6k:
                        return 160;
                    case SnapshotFrequencies.F12k:
                        return 80;
                    case SnapshotFrequencies.F24k:
                        return 40;
                    case SnapshotFrequencies.F48k:
                        return 20;
                    default:
                        return 10;
                }
            }
        }

        /// <summary>
        /// The range maximum is taken by name from the MaxCaptureDuration property. Renaming either
        /// property breaks the validator.
        /// </summary>
        [DisplayName("lblCaptureDuration"), Description("lblCaptureDuration"), Group("TriggerSettings"), Unit("unit_second", "false"), DecimalPlaces("3"), RangeValidator(Min = "0", Max = "!MaxCaptureDuration"), Order(30)]
        public double CaptureDuration
        {
            get => _captureDuration;
            set
            {
                // Stored without a range check. The limit from 0 to MaxCaptureDuration is applied
                // only by the validator attribute, so values set from code or read from config are
                // kept as given.
                _captureDuration = value;
                RaisePropertyChanged(nameof(CaptureDuration));
            }
        }

        /// <summary>
        /// Clock time of the schedule as edited in the view. Each assignment raises Time and
        /// NextSchedules even when the value does not change.
        /// </summary>
        public DateTime Time
        {
            get => _time;
            set
            {
                _time = value;
                RaisePropertyChanged(nameof(Time));
                // hour and minute are the values that are saved, reported and used for the
                // preview. They are only kept in step with Time through this setter.
                hour = (byte) _time.Hour;
                // Seconds and the date part of Time are not kept. For example, 14:05:59 gives hour
                // 14 and minute 5.
                minute = (byte) _time.Minute;
                // The preview reads hour and minute, so it is raised only after both fields hold
                // the new values.
                RaisePropertyChanged(nameof(NextSchedules));
            }
        }

        /// <summary>
        /// Second property list, exposed for binding. Unlike ValueListViewModel, its setter raises
        /// PropertyChanged.
        /// </summary>
        public IValueListViewModel RepeatViewModel
        {
            get => _repeatViewModel;
            set
            {
                _repeatViewModel = value;
                RaisePropertyChanged(nameof(RepeatViewModel));
            }
        }

        /// <summary>
        /// Builds both property lists, wires the validation and frequency handlers, and gives each
        /// list its filter and model. It is called once, from the constructor.
        /// </summary>
        private void InitDavViewModel()
        {
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // PropertyChangedEventManager is the WPF weak event manager, so these subscriptions do
            // not keep this trigger alive through the source. The last argument limits delivery to
            // the named property.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
            // Listens to this object's own notifications, so that a change in the condition result
            // recomputes the group check level through the same handler.
            PropertyChangedEventManager.AddHandler(this, ValueListViewModel_PropertyChanged, nameof(ConditionViewModelIsCheckFailed));
            // The property is named by a string literal, so renaming SampleFrequency on
            // BasisSettings would stop MaxCaptureDuration from being raised again, with no compile
            // error.
            PropertyChangedEventManager.AddHandler(_parent.BasisSettings, BasisSettings_PropertyChanged, "SampleFrequency");
            // Each property list shows only members whose Group attribute matches its regex
            // filter. CaptureDuration falls under "^TriggerSettings", and RepeatInterval is the
            // only one matching "^RepeatInterval$".
            ValueListViewModel.Groupfilter = "^TriggerSettings";
            ValueListViewModel.Model = this;
            // The backing field is set directly, so no change notification is raised while the
            // object is still being built.
            _repeatViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            _repeatViewModel.Groupfilter = "^RepeatInterval$";
            _repeatViewModel.Model = this;
        }

        /// <summary>
        /// Active("!Enabled") ties whether this editor is active to the Enabled flag.
        /// </summary>
        [DisplayName("lblRepeat"), Description("lblRepeat"), Group("RepeatInterval"), Order(50), Active("!Enabled")]
        public TimeIntervalValues RepeatInterval
        {
            get => _repeatInterval;
            set
            {
                _repeatInterval = value;
                RaisePropertyChanged(nameof(RepeatInterval));
                // The preview depends on the step, so it is raised together with the interval.
                RaisePropertyChanged(nameof(NextSchedules));
            }
        }

        /// <summary>
        /// Builds three lines of upcoming runs plus a line with an ellipsis, joined with CRLF. For
        /// example, at 14:30 with a 12:00 start and DAILY, it lists 12:00 on each of the next three
        /// days, each in the full DateTime text of the current culture.
        /// </summary>
        public string NextSchedules
        {
            get
            {
                // The preview is built from today's date plus the stored hour and minute. The date
                // part of Time (year 1) is never used here.
                var n = DateTime.Now;
                // The candidate is today at the stored hour and minute, with Local kind. Before
                // noon a 12:00 schedule therefore starts today, and after noon the loop in
                // GetNextDateTimes moves it forward.
                var d = GetNextDateTimes(RepeatInterval, new DateTime(n.Year, n.Month, n.Day, hour, minute, 0, DateTimeKind.Local));
                // The text is rebuilt on every read so that it follows the clock and the current
                // culture's date format. The field only holds the last result.
                _nextSchedules = $"- {d.Item1}\r\n- {d.Item2}\r\n- {d.Item3}\r\n- ...";
                return _nextSchedules;
            }
        }

        /// <summary>
        /// Returns the first run time that is not earlier than now, followed by the next two runs
        /// at the same step. The caller passes only today's date as the first candidate.
        /// </summary>
        private Tuple<DateTime, DateTime, DateTime> GetNextDateTimes(TimeIntervalValues interval, DateTime nextDateTime)
        {
            var now = DateTime.Now;

            // Hours between previewed runs: NoRepeat counts as 86400 seconds, so one day, and
            // other intervals are divided by 3600 in integer math. For example, Hour6 as 21600
            // gives 6 and Hour12 as 43200 gives 12. This assumes the enum values are seconds.
            var hrs = (uint)(interval == TimeIntervalValues.DAILY ? 86400 : (int)interval) / 3600u;
            // Rolls today's run time forward in whole steps until it is no longer in the past. At
            // 12:00 with a 6 hour step and a current time of 14:30, this gives 18:00, then 00:00
            // and 06:00 of the next day.
            while (nextDateTime < now)
            {
                // The comparison is strict, so a candidate equal to now is kept as the first run.
                // AddHours receives the uint step as a double.
                nextDateTime = nextDateTime.AddHours(hrs);
            }

            // Both later runs step from the rolled value, not from the original start. With DAILY
            // at 14:30 and a 12:00 start, this gives 12:00 on the next three days.
            return new Tuple<DateTime, DateTime, DateTime>(nextDateTime, nextDateTime.AddHours(hrs), nextDateTime.AddHours(hrs * 2));
        }

        /// <summary>
        /// Item source for the repeat choices. The same collection instance is returned on every
        /// read.
        /// </summary>
        public ObservableCollection<TimeIntervalValues> AvailableRepeatIntervals
        {
            get { return _availableRepeatIntervals; }
        }

        /// <summary>
        /// Single config group for this trigger, built from a ScheduleSettingsView factory, this
        /// trigger and a new WendyGroupSummary.
        /// </summary>
        protected UserNamedProfileConfigGroup CfgGroup
        {
            get
            {
                // Created lazily on first use and then reused, so the display name and the check
                // level always land on the same group.
                if (_cfgGroup == null)
                {
                    _cfgGroup = new UserNamedProfileConfigGroup(x =>
                    {
                        // Each config group builds its own settings view, with the trigger passed
                        // in as its DataContext.
                        return new ScheduleSettingsView() { DataContext = x };
                    }, this, new WendyProfilModule.Groups.WendyGroupSummary());
                    // Takes the Name current at the moment of first access.
                    _cfgGroup.SetDisplayName(Name);
                }
                return _cfgGroup;
            }
        }

        /// <summary>
        /// The base handling runs first, then the group title is updated. Reading CfgGroup here can
        /// create the group.
        /// </summary>
        protected override void OnNameChanged()
        {
            base.OnNameChanged();
            // The group's title is kept in step with the trigger name.
            CfgGroup.SetDisplayName(Name);
        }

        /// <summary>
        /// Always a one-element list holding the same lazily created group, so repeated calls hand
        /// out the same group instance.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup> { CfgGroup };
        }

        /// <summary>
        /// Builds report rows in this order: the Enabled row, the condition's rows, then the rows
        /// of each schedule type whose flag is set. Every row carries the same Group, GroupKey,
        /// hierarchy level and GroupOrder 10, and PropsOrder ranks rows inside the group. The flags
        /// are tested one by one, so if several are true, rows are added for each of them.
        /// </summary>
        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(hierarchie: {1})", MethodBase.GetCurrentMethod().Name, hierarchie);

            List<ReportItem> result = new List<ReportItem>();
            // If the trigger has no name, the parent's display name is used as both the group and
            // the key.
            string group = !string.IsNullOrEmpty(this.Name) ? this.Name : _parent.DisplayName;

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Groupname/GroupKey: {0}", group);

            // The label comes from Strings and the Yes or No text from i18nString.
            result.Add(new ReportItem()
            {
                Group = group,
                GroupKey = group,
                GroupHierarchie = hierarchie,
                Description = Strings["lblEnabled"] as string,
                StringValue = this.Enabled ? i18nString["lblYes"] as string : i18nString["lblNo"] as string,
                GroupOrder = 10,
                PropsOrder = 10,

            });

            // The condition adds its own rows, using the group name and level passed in here.
            result.AddRange(this.ConditionViewModel.GetReportItems(group, hierarchie));

            // The time is printed as two-digit hour and minute from the stored fields. For
            // example, 7 and 5 become "07:05".
            if (IsDaily)
            {
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblDaily"] as string,
                    StringValue = string.Format("{0:D2}:{1:D2}", hour, minute),
                    GroupOrder = 10,
                    PropsOrder = 30
                });
                // The duration is a numeric value in seconds, with the unit name looked up from
                // unit_second. In the daily block it shares PropsOrder 30 with the time row.
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblDuration"] as string,
                    NumericValue = this.CaptureDuration,
                    GroupOrder = 10,
                    PropsOrder = 30,
                    Unit = I18nManager.GetUnitName("unit_second")
                });
            }
            // Weekly rows are the time, the duration and the list of selected weekdays.
            if (IsWeekly)
            {
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblWeekly"] as string,
                    StringValue = string.Format("{0:D2}:{1:D2}", hour, minute),
                    GroupOrder = 10,
                    PropsOrder = 30
                });
                // The weekly duration uses PropsOrder 40, after the time row at 30.
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblDuration"] as string,
                    NumericValue = this.CaptureDuration,
                    GroupOrder = 10,
                    PropsOrder = 40,
                    Unit = I18nManager.GetUnitName("unit_second")
                });
                // ConcatDays with "day" gathers the true weekday flags. For example, Monday and
                // Friday give the texts for lblMon and lblFri, joined by ", ".
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblSelectedDays"] as string,
                    StringValue = this.ConcatDays("day"),
                    GroupOrder = 10,
                    PropsOrder = 50,
                });
            }
            // Monthly rows report the time and the duration, then the rows of one monthly mode.
            if (IsMonthly)
            {
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblMonthly"] as string,
                    StringValue = string.Format("{0:D2}:{1:D2}", hour, minute),
                    GroupOrder = 10,
                    PropsOrder = 30
                });
                result.Add(new ReportItem()
                {
                    Group = group,
                    GroupKey = group,
                    GroupHierarchie = hierarchie,
                    Description = Strings["lblDuration"] as string,
                    NumericValue = this.CaptureDuration,
                    GroupOrder = 10,
                    PropsOrder = 40,
                    Unit = I18nManager.GetUnitName("unit_second")
                });
                // Which monthly mode is reported depends on the fields. Day-of-month takes
                // precedence when both flags are set.
                if (_isMonthly_dom)
                {
                    // Day1 is shown as bool text, "True" or "False".
                    result.Add(new ReportItem()
                    {
                        Group = group,
                        GroupKey = group,
                        GroupHierarchie = hierarchie,
                        Description = Strings["lblDayOfMonth"] as string,
                        StringValue = Day1.ToString(),
                        GroupOrder = 10,
                        PropsOrder = 49,
                    });
                    // Gathers the true day-of-month flags. With Day1, Day15 and DayLast set, the
                    // keys are "1", "15" and "Last", and each is replaced by its Strings text
                    // where one exists.
                    result.Add(new ReportItem()
                    {
                        Group = group,
                        GroupKey = group,
                        GroupHierarchie = hierarchie,
                        Description = Strings["lblSelectedDays"] as string,
                        StringValue = this.ConcatDays("Day", true),
                        GroupOrder = 10,
                        PropsOrder = 50,
                    });
                }
                else if (IsMonthlyDow)
                {
                    // Day-of-week mode also shows Day1 as bool text, here under lblDayOfWeek.
                    result.Add(new ReportItem()
                    {
                        Group = group,
                        GroupKey = group,
                        GroupHierarchie = hierarchie,
                        Description = Strings["lblDayOfWeek"] as string,
                        StringValue = Day1.ToString(),
                        GroupOrder = 10,
                        PropsOrder = 49,
                    });
                    result.Add(new ReportItem()
                    {
                        Group = group,
                        GroupKey = group,
                        GroupHierarchie = hierarchie,
                        Description = Strings["lblSelectedDays"] as string,
                        StringValue = this.ConcatDays("day"),
                        GroupOrder = 10,
                        PropsOrder = 50,
                    });
                    // Needs SelectedOrdinal to be non-null. PropsOrder 120 places the ordinal
                    // after the day list.
                    result.Add(new ReportItem()
                    {
                        Group = group,
                        GroupKey = group,
                        GroupHierarchie = hierarchie,
                        Description = Strings["lblOrdinal"] as string,
                        StringValue = SelectedOrdinal.DisplayName,
                        GroupOrder = 10,
                        PropsOrder = 120,
                    });
                }
            }

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);

            return result;
        }

        /// <summary>
        /// Collects the labels of selected days by reflection over the public properties of the
        /// runtime type, reading each bool through GetValue. fromStart chooses prefix matching with
        /// numeric keys, and otherwise suffix matching with lbl keys is used. Reflection does not
        /// promise to return properties in declaration order, so the label order follows
        /// GetProperties.
        /// </summary>
        private string ConcatDays(string filterByName, bool fromStart = false)
        {
            // Both branches assign days. In the join below, labels "A" and "B" build "A, B, ",
            // then TrimEnd(' ') leaves "A, B," and TrimEnd(',') leaves "A, B".
            IEnumerable<string> days = null;
            if (fromStart)
            {
                // Day-of-month mode selects true bool properties whose names start with the
                // filter. The first three characters are then removed, so "Day12" becomes "12" and
                // "DayLast" becomes "Last".
                days = GetType().GetProperties().Where(p => p.PropertyType == typeof(bool) && (bool)p.GetValue(this) && p.Name.StartsWith(filterByName)).Select(x => x.Name.Remove(0, 3));
            }
            else
            {
                // Weekday mode selects true bool properties whose names end with the filter and
                // keeps the first three letters as the label key. "Monday" becomes "lblMon". Any
                // other public bool property ending in "day" would also be picked up.
                days = GetType().GetProperties().Where(p => p.PropertyType == typeof(bool) && (bool)p.GetValue(this) && p.Name.EndsWith(filterByName)).Select(x => "lbl" + x.Name.Remove(3));
            }
            // Labels missing from Strings fall back to the raw key. Removing the trailing ", "
            // gives an empty string when nothing is selected.
            return days != null
                    ? days.Aggregate("", (s, p) => s + (Strings[p] as string ?? p) + ", ").TrimEnd(' ').TrimEnd(',')
                    : "";
        }

        /// <summary>
        /// Writes the trigger under path with dotted keys: the common keys first, then one block
        /// for each type flag that is set. Hour and minute are written as bytes from the fields
        /// kept in step with Time, not from Time itself.
        /// </summary>
        public override void WriteToConfig(AbstractServiceConfig config, string path)
        {
            // Only the settings of the active schedule type are written. Settings for other types
            // stay in memory but are not saved.
            config.ConfigBson.SetElement(path + ".TriggerType", "Schedule");

            // An empty Name is written as it is.
            config.ConfigBson.SetElement(path + ".Name", Name);
            config.ConfigBson.SetElement(path + ".Enabled", Enabled);

            // The condition field is refreshed from the editor before it is written, so the saved
            // condition is what the editor holds at this moment.
            condition = ConditionViewModel.GetCondition();
            condition.WriteToBson(config.ConfigBson, path);

            // The daily block writes the time, the duration and the repeat step.
            if (IsDaily)
            {
                config.ConfigBson.SetElement(path + ".ScheduleType", "Daily");
                config.ConfigBson.SetElement(path + ".Time.H", hour);
                config.ConfigBson.SetElement(path + ".Time.m", minute);
                // The duration is saved as whole milliseconds, truncated toward zero. For example,
                // 2.5 s is stored as 2500 and 0.0019 s as 1.
                config.ConfigBson.SetElement(path + ".CaptureDuration", (uint)(CaptureDuration * 1000));
                // RepeatInterval is saved only for daily schedules. Weekly and monthly reads never
                // restore it.
                config.ConfigBson.SetElement(path + ".RepeatInterval", (uint)RepeatInterval);
            }
            // The weekly block writes the time, the duration and all seven weekday flags. False
            // flags are written too, so a reader finds every key.
            if (IsWeekly)
            {
                config.ConfigBson.SetElement(path + ".ScheduleType", "Weekly");
                config.ConfigBson.SetElement(path + ".Time.H", hour);
                config.ConfigBson.SetElement(path + ".Time.m", minute);
                config.ConfigBson.SetElement(path + ".CaptureDuration", (uint)(CaptureDuration * 1000));
                config.ConfigBson.SetElement(path + ".DayOfWeek.Mon", Monday);
                config.ConfigBson.SetElement(path + ".DayOfWeek.Tue", Tuesday);
                config.ConfigBson.SetElement(path + ".DayOfWeek.Wed", Wednesday);
                config.ConfigBson.SetElement(path + ".DayOfWeek.Thu", Thursday);
                config.ConfigBson.SetElement(path + ".DayOfWeek.Fri", Friday);
                config.ConfigBson.SetElement(path + ".DayOfWeek.Sat", Saturday);
                config.ConfigBson.SetElement(path + ".DayOfWeek.Sun", Sunday);
            }
            // The monthly block writes the time and the duration, then the keys of one monthly
            // mode.
            if (IsMonthly)
            {
                config.ConfigBson.SetElement(path + ".ScheduleType", "Monthly");
                config.ConfigBson.SetElement(path + ".Time.H", hour);
                config.ConfigBson.SetElement(path + ".Time.m", minute);
                config.ConfigBson.SetElement(path + ".CaptureDuration", (uint)(CaptureDuration * 1000));
                // Only one monthly variant is saved, with day-of-month taking precedence.
                if (_isMonthly_dom)
                {
                    config.ConfigBson.SetElement(path + ".MonthlyType", "DayOfMonth");
                    // All 31 numbered days and "last" are written, false ones included.
                    config.ConfigBson.SetElement(path + ".DayOfMonth.1", Day1);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.2", Day2);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.3", Day3);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.4", Day4);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.5", Day5);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.6", Day6);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.7", Day7);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.8", Day8);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.9", Day9);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.10", Day10);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.11", Day11);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.12", Day12);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.13", Day13);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.14", Day14);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.15", Day15);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.16", Day16);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.17", Day17);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.18", Day18);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.19", Day19);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.20", Day20);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.21", Day21);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.22", Day22);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.23", Day23);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.24", Day24);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.25", Day25);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.26", Day26);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.27", Day27);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.28", Day28);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.29", Day29);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.30", Day30);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.31", Day31);
                    config.ConfigBson.SetElement(path + ".DayOfMonth.last", DayLast);
                }
                else if (_isMonthly_dow)
                {
                    // Uses the same DayOfWeek keys as the weekly block.
                    config.ConfigBson.SetElement(path + ".MonthlyType", "DayOfWeek");
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Mon", Monday);
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Tue", Tuesday);
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Wed", Wednesday);
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Thu", Thursday);
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Fri", Friday);
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Sat", Saturday);
                    config.ConfigBson.SetElement(path + ".DayOfWeek.Sun", Sunday);
                    // This requires SelectedOrdinal to be non-null.
                    config.ConfigBson.SetElement(path + ".ordinal", SelectedOrdinal.Value);
                }
            }
        }

        /// <summary>
        /// Reverses WriteToConfig, with a fallback for each missing key. Every value goes through
        /// the public setters, so notifications fire and HasChanges can change during the read
        /// until SetOriginals runs at the end. Settings of modes that are not read keep their
        /// earlier values.
        /// </summary>
        public override void ReadToConfig(AbstractServiceConfig config, string path)
        {
            // A missing name becomes empty and replaces the generated default. Reports then fall
            // back to the parent's display name.
            Name = config.ConfigBson.GetElementValueOrFallback<string>(path + ".Name", "");
            // A missing Enabled key reads as true.
            Enabled = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".Enabled", true);

            // Replaces the condition field with the condition read from the same path.
            condition = TriggerCondition.ReadFromBson(config.ConfigBson, path);

            // A missing type defaults to Daily. An unknown string leaves the current flags as they
            // are.
            switch (config.ConfigBson.GetElementValueOrFallback<string>(path + ".ScheduleType", "Daily"))
            {
                case "Daily":
                    IsDaily = true; IsWeekly = false; IsMonthly = false;
                    break;
                case "Weekly":
                    IsDaily = false; IsWeekly = true; IsMonthly = false;
                    break;
                case "Monthly":
                    IsDaily = false; IsWeekly = false; IsMonthly = true;
                    break;
            }
            // Uses the flags just set, or the flags already held when ScheduleType was not
            // recognised.
            if (IsDaily)
            {
                // Hour and minute are read as bytes. The DateTime constructor throws
                // ArgumentOutOfRangeException for an hour above 23 or a minute above 59.
                var h = config.ConfigBson.GetElementValueOrFallback<byte>(path + ".Time.H", 12);
                var m = config.ConfigBson.GetElementValueOrFallback<byte>(path + ".Time.m", 0);
                // Assigning Time also updates hour and minute and refreshes the preview.
                Time = new DateTime(1, 1, 1, h, m, 0);
                // The value is stored in milliseconds and read back as seconds. The default of
                // 2000 ms gives 2 s.
                CaptureDuration = config.ConfigBson.GetElementValueOrFallback<uint>(path + ".CaptureDuration", 2000) / 1000.0;
                // A stored value with no matching entry falls back to the enum's default value.
                RepeatInterval = AvailableRepeatIntervals.FirstOrDefault(i => (uint)i == config.ConfigBson.GetElementValueOrFallback<uint>(path + ".RepeatInterval", 0));
            }
            // The weekly branch reads no RepeatInterval, so the current step stays as it was.
            if (IsWeekly)
            {
                var h = config.ConfigBson.GetElementValueOrFallback<byte>(path + ".Time.H", 12);
                var m = config.ConfigBson.GetElementValueOrFallback<byte>(path + ".Time.m", 0);
                Time = new DateTime(1, 1, 1, h, m, 0);
                CaptureDuration = config.ConfigBson.GetElementValueOrFallback<uint>(path + ".CaptureDuration", 2000) / 1000.0;
                Monday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Mon", false);
                Tuesday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Tue", false);
                Wednesday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Wed", false);
                Thursday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Thu", false);
                Friday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Fri", false);
                Saturday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Sat", false);
                Sunday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Sun", false);
            }
            // The monthly branch reads the time, the duration and the mode, then only the flags of
            // that mode.
            if (IsMonthly)
            {
                var h = config.ConfigBson.GetElementValueOrFallback<byte>(path + ".Time.H", 12);
                // A monthly schedule with no stored minute defaults to 12, while the other types
                // default to 0.
                var m = config.ConfigBson.GetElementValueOrFallback<byte>(path + ".Time.m", 12);
                Time = new DateTime(1, 1, 1, h, m, 0);
                CaptureDuration = config.ConfigBson.GetElementValueOrFallback<uint>(path + ".CaptureDuration", 2000) / 1000.0;
                // A missing MonthlyType defaults to DayOfWeek. An unknown string leaves both flags
                // as they were.
                switch (config.ConfigBson.GetElementValueOrFallback<string>(path + ".MonthlyType", "DayOfWeek"))
                {
                    case "DayOfWeek":
                        IsMonthlyDom = false; IsMonthlyDow = true;
                        break;
                    case "DayOfMonth":
                        IsMonthlyDom = true; IsMonthlyDow = false;
                        break;
                }
                if (IsMonthlyDom)
                {
                    // Each day missing from the config reads as false.
                    Day1 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.1", false);
                    Day2 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.2", false);
                    Day3 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.3", false);
                    Day4 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.4", false);
                    Day5 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.5", false);
                    Day6 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.6", false);
                    Day7 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.7", false);
                    Day8 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.8", false);
                    Day9 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.9", false);
                    Day10 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.10", false);
                    Day11 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.11", false);
                    Day12 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.12", false);
                    Day13 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.13", false);
                    Day14 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.14", false);
                    Day15 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.15", false);
                    Day16 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.16", false);
                    Day17 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.17", false);
                    Day18 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.18", false);
                    Day19 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.19", false);
                    Day20 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.20", false);
                    Day21 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.21", false);
                    Day22 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.22", false);
                    Day23 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.23", false);
                    Day24 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.24", false);
                    Day25 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.25", false);
                    Day26 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.26", false);
                    Day27 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.27", false);
                    Day28 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.28", false);
                    Day29 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.29", false);
                    Day30 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.30", false);
                    Day31 = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.31", false);
                    DayLast = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfMonth.last", false);
                }
                else if (IsMonthlyDow)
                {
                    // These are the same weekday fields that weekly mode uses.
                    Monday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Mon", false);
                    Tuesday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Tue", false);
                    Wednesday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Wed", false);
                    Thursday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Thu", false);
                    Friday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Fri", false);
                    Saturday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Sat", false);
                    Sunday = config.ConfigBson.GetElementValueOrFallback<bool>(path + ".DayOfWeek.Sun", false);
                    // First throws when the stored ordinal is not between 1 and 5. A missing key
                    // reads as 1.
                    SelectedOrdinal = AvailableOrdinals.First(x => x.Value == config.ConfigBson.GetElementValueOrFallback<byte>(path + ".ordinal", 1));
                }
            }
            // The loaded state becomes the new baseline, so loading by itself never marks the
            // trigger as changed.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The icon is looked up by key in Grd. The as cast gives null when the entry is not an
        /// ImageSource.
        /// </summary>
        public override ImageSource Icon => Grd["ico_alarm"] as ImageSource;

        /// <summary>
        /// The setter notifies on every assignment and leaves IsWeekly and IsMonthly alone. Keeping
        /// exactly one type flag true is left to the caller or to ReadToConfig.
        /// </summary>
        public bool IsDaily
        {
            get => _isDaily;
            set
            {
                _isDaily = value;
                RaisePropertyChanged(nameof(IsDaily));
            }
        }

        public bool IsWeekly
        {
            get => _isWeekly;
            set
            {
                _isWeekly = value;
                RaisePropertyChanged(nameof(IsWeekly));
            }
        }

        public bool IsMonthly
        {
            get => _isMonthly;
            set
            {
                _isMonthly = value;
                RaisePropertyChanged(nameof(IsMonthly));
            }
        }

        /// <summary>
        /// Selects day-of-month inside monthly mode. Like IsMonthlyDow, its setter does not clear
        /// its partner flag.
        /// </summary>
        public bool IsMonthlyDom
        {
            get => _isMonthly_dom;
            set
            {
                _isMonthly_dom = value;
                RaisePropertyChanged(nameof(IsMonthlyDom));
            }
        }

        public bool IsMonthlyDow
        {
            get => _isMonthly_dow;
            set
            {
                _isMonthly_dow = value;
                RaisePropertyChanged(nameof(IsMonthlyDow));
            }
        }

        /// <summary>
        /// Builds the five ordinals with values 1 to 5, which are the numbers written under
        /// ".ordinal" and matched when reading. Each item receives I18nManager and a label key.
        /// </summary>
        private void InitOrdinals()
        {
            _availableOrdinals = new List<OrdinalItem>
            {
                new OrdinalItem(I18nManager, "lblFirst", 1),
                new OrdinalItem(I18nManager, "lblSecond", 2),
                new OrdinalItem(I18nManager, "lblThird", 3),
                new OrdinalItem(I18nManager,"lblFourth", 4),
                new OrdinalItem(I18nManager, "lblFifth", 5)
            };
            // Starts at the first ordinal so that saving a day-of-week schedule never meets a null
            // selection.
            SelectedOrdinal = AvailableOrdinals.First();
        }

        /// <summary>
        /// Returns the same list for the lifetime of the object.
        /// </summary>
        public IEnumerable<OrdinalItem> AvailableOrdinals => _availableOrdinals;

        /// <summary>
        /// Notifies on every assignment, and the change detector tracks it.
        /// </summary>
        public OrdinalItem SelectedOrdinal
        {
            get => _selectedOrdinal;
            set
            {
                _selectedOrdinal = value;
                RaisePropertyChanged(nameof(SelectedOrdinal));
            }
        }

        /// <summary>
        /// Weekday flag. Like the other day setters, it raises PropertyChanged on every assignment
        /// and is tracked by the change detector.
        /// </summary>
        public bool Monday
        {
            get => _monday;
            set
            {
                _monday = value;
                RaisePropertyChanged(nameof(Monday));
            }
        }

        public bool Tuesday
        {
            get => _tuesday;
            set
            {
                _tuesday = value;
                RaisePropertyChanged(nameof(Tuesday));
            }
        }

        public bool Wednesday
        {
            get => _wednesday;
            set
            {
                _wednesday = value;
                RaisePropertyChanged(nameof(Wednesday));
            }
        }

        public bool Thursday
        {
            get => _thursday;
            set
            {
                _thursday = value;
                RaisePropertyChanged(nameof(Thursday));
            }
        }

        public bool Friday
        {
            get => _friday;
            set
            {
                _friday = value;
                RaisePropertyChanged(nameof(Friday));
            }
        }

        public bool Saturday
        {
            get => _saturday;
            set
            {
                _saturday = value;
                RaisePropertyChanged(nameof(Saturday));
            }
        }

        public bool Sunday
        {
            get => _sunday;
            set
            {
                _sunday = value;
                RaisePropertyChanged(nameof(Sunday));
            }
        }

        /// <summary>
        /// Besides its day-of-month role, Day1 is printed as bool text in both monthly report
        /// modes.
        /// </summary>
        public bool Day1
        {
            get => _day1;
            set
            {
                _day1 = value;
                RaisePropertyChanged(nameof(Day1));
            }
        }

        public bool Day2
        {
            get => _day2;
            set
            {
                _day2 = value;
                RaisePropertyChanged(nameof(Day2));
            }
        }

        public bool Day3
        {
            get => _day3;
            set
            {
                _day3 = value;
                RaisePropertyChanged(nameof(Day3));
            }
        }

        public bool Day4
        {
            get => _day4;
            set
            {
                _day4 = value;
                RaisePropertyChanged(nameof(Day4));
            }
        }

        public bool Day5
        {
            get => _day5;
            set
            {
                _day5 = value;
                RaisePropertyChanged(nameof(Day5));
            }
        }

        public bool Day6
        {
            get => _day6;
            set
            {
                _day6 = value;
                RaisePropertyChanged(nameof(Day6));
            }
        }

        public bool Day7
        {
            get => _day7;
            set
            {
                _day7 = value;
                RaisePropertyChanged(nameof(Day7));
            }
        }

        public bool Day8
        {
            get => _day8;
            set
            {
                _day8 = value;
                RaisePropertyChanged(nameof(Day8));
            }
        }

        public bool Day9
        {
            get => _day9;
            set
            {
                _day9 = value;
                RaisePropertyChanged(nameof(Day9));
            }
        }

        public bool Day10
        {
            get => _day10;
            set
            {
                _day10 = value;
                RaisePropertyChanged(nameof(Day10));
            }
        }

        public bool Day11
        {
            get => _day11;
            set
            {
                _day11 = value;
                RaisePropertyChanged(nameof(Day11));
            }
        }

        public bool Day12
        {
            get => _day12;
            set
            {
                _day12 = value;
                RaisePropertyChanged(nameof(Day12));
            }
        }

        public bool Day13
        {
            get => _day13;
            set
            {
                _day13 = value;
                RaisePropertyChanged(nameof(Day13));
            }
        }

        public bool Day14
        {
            get => _day14;
            set
            {
                _day14 = value;
                RaisePropertyChanged(nameof(Day14));
            }
        }

        public bool Day15
        {
            get => _day15;
            set
            {
                _day15 = value;
                RaisePropertyChanged(nameof(Day15));
            }
        }

        public bool Day16
        {
            get => _day16;
            set
            {
                _day16 = value;
                RaisePropertyChanged(nameof(Day16));
            }
        }

        public bool Day17
        {
            get => _day17;
            set
            {
                _day17 = value;
                RaisePropertyChanged(nameof(Day17));
            }
        }

        public bool Day18
        {
            get => _day18;
            set
            {
                _day18 = value;
                RaisePropertyChanged(nameof(Day18));
            }
        }

        public bool Day19
        {
            get => _day19;
            set
            {
                _day19 = value;
                RaisePropertyChanged(nameof(Day19));
            }
        }

        public bool Day20
        {
            get => _day20;
            set
            {
                _day20 = value;
                RaisePropertyChanged(nameof(Day20));
            }
        }

        public bool Day21
        {
            get => _day21;
            set
            {
                _day21 = value;
                RaisePropertyChanged(nameof(Day21));
            }
        }

        public bool Day22
        {
            get => _day22;
            set
            {
                _day22 = value;
                RaisePropertyChanged(nameof(Day22));
            }
        }

        public bool Day23
        {
            get => _day23;
            set
            {
                _day23 = value;
                RaisePropertyChanged(nameof(Day23));
            }
        }

        public bool Day24
        {
            get => _day24;
            set
            {
                _day24 = value;
                RaisePropertyChanged(nameof(Day24));
            }
        }

        public bool Day25
        {
            get => _day25;
            set
            {
                _day25 = value;
                RaisePropertyChanged(nameof(Day25));
            }
        }

        public bool Day26
        {
            get => _day26;
            set
            {
                _day26 = value;
                RaisePropertyChanged(nameof(Day26));
            }
        }

        public bool Day27
        {
            get => _day27;
            set
            {
                _day27 = value;
                RaisePropertyChanged(nameof(Day27));
            }
        }

        public bool Day28
        {
            get => _day28;
            set
            {
                _day28 = value;
                RaisePropertyChanged(nameof(Day28));
            }
        }

        public bool Day29
        {
            get => _day29;
            set
            {
                _day29 = value;
                RaisePropertyChanged(nameof(Day29));
            }
        }

        public bool Day30
        {
            get => _day30;
            set
            {
                _day30 = value;
                RaisePropertyChanged(nameof(Day30));
            }
        }

        public bool Day31
        {
            get => _day31;
            set
            {
                _day31 = value;
                RaisePropertyChanged(nameof(Day31));
            }
        }

        /// <summary>
        /// Written and read under the key "DayOfMonth.last", and reported as "Last" by ConcatDays.
        /// </summary>
        public bool DayLast
        {
            get => _dayLast;
            set
            {
                _dayLast = value;
                RaisePropertyChanged(nameof(DayLast));
            }
        }

        /// <summary>
        /// Registers settings with the detector by expression. A saved setting that is not added
        /// here would not set HasChanges when edited.
        /// </summary>
        private void InitChangeDetector()
        {
            // The detector observes this trigger.
            _changeDetector = new ChangeDetector<ScheduleTrigger>(this);
            // The detector reports changes through HasChanges on the base class.
            _changeDetector.SetHasChanges = x =>
            {
                HasChanges = x;
            };
            // Name and Enabled are not declared in this class, but are tracked like the local
            // properties.
            _changeDetector.Add(x => x.Name);
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.Day1);
            _changeDetector.Add(x => x.Day2);
            _changeDetector.Add(x => x.Day3);
            _changeDetector.Add(x => x.Day4);
            _changeDetector.Add(x => x.Day5);
            _changeDetector.Add(x => x.Day6);
            _changeDetector.Add(x => x.Day7);
            _changeDetector.Add(x => x.Day8);
            _changeDetector.Add(x => x.Day9);
            _changeDetector.Add(x => x.Day10);
            _changeDetector.Add(x => x.Day11);
            _changeDetector.Add(x => x.Day12);
            _changeDetector.Add(x => x.Day13);
            _changeDetector.Add(x => x.Day14);
            _changeDetector.Add(x => x.Day15);
            _changeDetector.Add(x => x.Day16);
            _changeDetector.Add(x => x.Day17);
            _changeDetector.Add(x => x.Day18);
            _changeDetector.Add(x => x.Day19);
            _changeDetector.Add(x => x.Day20);
            _changeDetector.Add(x => x.Day21);
            _changeDetector.Add(x => x.Day22);
            _changeDetector.Add(x => x.Day23);
            _changeDetector.Add(x => x.Day24);
            _changeDetector.Add(x => x.Day25);
            _changeDetector.Add(x => x.Day26);
            _changeDetector.Add(x => x.Day27);
            _changeDetector.Add(x => x.Day28);
            _changeDetector.Add(x => x.Day29);
            _changeDetector.Add(x => x.Day30);
            _changeDetector.Add(x => x.Day31);
            _changeDetector.Add(x => x.DayLast);
            _changeDetector.Add(x => x.Monday);
            _changeDetector.Add(x => x.Tuesday);
            _changeDetector.Add(x => x.Wednesday);
            _changeDetector.Add(x => x.Thursday);
            _changeDetector.Add(x => x.Friday);
            _changeDetector.Add(x => x.Saturday);
            _changeDetector.Add(x => x.Sunday);
            _changeDetector.Add(x => x.CaptureDuration);
            _changeDetector.Add(x => x.IsDaily);
            _changeDetector.Add(x => x.IsMonthly);
            _changeDetector.Add(x => x.IsMonthlyDom);
            _changeDetector.Add(x => x.IsMonthlyDow);
            _changeDetector.Add(x => x.IsWeekly);
            // Time is tracked instead of the hour and minute fields, which change only through its
            // setter.
            _changeDetector.Add(x => x.Time);
            _changeDetector.Add(x => x.SelectedOrdinal);
            _changeDetector.Add(x => x.RepeatInterval);
            // Recording originals here makes the starting defaults the unchanged state.
            // RepeatInterval is tracked, so editing it alone sets HasChanges.
            _changeDetector.SetOriginals();
        }
    }
}
