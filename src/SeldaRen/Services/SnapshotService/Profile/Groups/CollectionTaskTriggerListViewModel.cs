/*
 * Backs the trigger list of a collection task: it loads schedule and event trigger settings from
 * the BSON config, lets the user add up to ten triggers and delete them, and writes them back
 * under numbered keys. Each trigger's own config groups are nested under the single lazily built
 * "lblTrigger" group, so loading, adding and deleting must keep that group's child list in step
 * with TriggerList. Change tracking combines a list-level flag with each trigger's HasChanges,
 * which is forwarded through PropertyChanged subscriptions. The first three triggers and a
 * remainder count feed a compact summary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Profile;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.Config;
using WendyProfilModule.Groups;
using SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
	public class CollectionTaskTriggerListViewModel : BindableBase, IProfilePart
	{
		/// <summary>
		/// One logger per declaring type, used only for debug tracing in GetReportItems.
		/// </summary>
		private static readonly ILog Log =
		LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType);

		private readonly CollectionTaskOverviewViewModel _parent;
		private readonly ObservableCollection<AbstractTriggerSettings> _triggerList =
			new ObservableCollection<AbstractTriggerSettings>();
		private DelegateCommand _addScheduleTriggerCmd;
		private DelegateCommand _addEventTriggerCmd;
		private ICommand _gotoTriggerCmd;
		private ICommand _deleteTriggerCmd;
		private IEnumerable<ProfileConfigGroup> _configGroups;
		private AbstractConfigProfile _profile;
		private bool _listHasChanged;


		public CollectionTaskTriggerListViewModel(CollectionTaskOverviewViewModel parent)
		{
			this._parent = parent;
			// Any add, remove or clear refreshes the summary properties, because TriggerListTop3
			// builds a new collection and AndNMore is computed on every read.
			this._triggerList.CollectionChanged += this.TriggerListCollectionChanged;
		}

		private void TriggerListCollectionChanged(object sender,
				System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			this.RaisePropertyChanged(nameof(AndNMore));
			this.RaisePropertyChanged(nameof(TriggerListTop3));
		}

		/// <summary>
		/// Snapshot of the first three triggers; a binding sees later edits only because
		/// TriggerListCollectionChanged re-raises this property.
		/// </summary>
		public Collection<AbstractTriggerSettings> TriggerListTop3 =>
				new Collection<AbstractTriggerSettings>(this.TriggerList.Take(3).ToList());

		public int AndNMore
		{
			// Count beyond the three shown, floored at zero: 5 triggers give 2, and 2 triggers
			// give 0.
			get { return Math.Max(0, this.TriggerList.Count - 3); }
		}

		public void ReadFromConfig(AbstractServiceConfig config, string path)
		{
			// Triggers are child nodes of "<path>.Trigger"; if that node is missing, the list and
			// nested groups end up empty.
			var configTrigger = config.ConfigBson.GetElement(path + ".Trigger") as BsonParser.BsonNode;

			// Clearing both the list and the nested groups first makes a reload replace the
			// content rather than append to it.
			this.TriggerList.Clear();

			this.ConfigGroups.First().ConfigGroups.Clear();
			if (configTrigger != null)
			{
				foreach (var trigger in configTrigger.Elements.OfType<BsonParser.BsonNode>())
				{
					var pathElement = path + ".Trigger." + trigger.ElementName;
					// A missing TriggerType reads as null and, like an unrecognised value, matches
					// no case, so that node is skipped without error.
					var triggerType = config.ConfigBson.GetElementValueOrFallback(pathElement + ".TriggerType", (string)null);

					switch (triggerType)
					{
						case "Schedule":
							{
								// The new trigger gets the current Profile before ReadToConfig
								// loads its values from the node path.
								var scheduleTrigger = new ScheduleTrigger(this._parent) { Profile = this.Profile };
								scheduleTrigger.ReadToConfig(config, pathElement);
								scheduleTrigger.PropertyChanged += this.Trigger_PropertyChanged;
								this.TriggerList.Add(scheduleTrigger);
								foreach (var group in scheduleTrigger.ConfigGroups)
								{
									this.ConfigGroups.First().ConfigGroups.Add(group);
								}
								break;
							}
						case "Event":
							{
								var eventTrigger = new TriggerSettings.EventTrigger(this._parent) { Profile = this.Profile };
								eventTrigger.ReadToConfig(config, pathElement);
								eventTrigger.PropertyChanged += this.Trigger_PropertyChanged;
								this.TriggerList.Add(eventTrigger);
								foreach (var group in eventTrigger.ConfigGroups)
								{
									this.ConfigGroups.First().ConfigGroups.Add(group);
								}
								break;
							}
					}
				}
			}
			// Loaded state becomes the baseline, so the list counts as unchanged until a later add
			// or delete; the setter also raises HasChanges.
			this.ListHasChanged = false;
		}

		private void Trigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a trigger's HasChanges notification is forwarded, so this model's HasChanges is
			// re-read whenever any trigger's changes.
			if (e.PropertyName == nameof(HasChanges))
			{
				this.RaisePropertyChanged(nameof(this.HasChanges));
			}
		}

		public void WriteToConfig(AbstractServiceConfig config, string path)
		{
			// Keys are renumbered from 1 in list order on each write, so three triggers go to
			// .Trigger.1 to .Trigger.3 whatever element names they were read from.
			var i = 0;
			foreach (var t in this.TriggerList)
			{
				i++;
				t.WriteToConfig(config, path + ".Trigger." + i);
			}
		}

		public ObservableCollection<AbstractTriggerSettings> TriggerList
		{
			get { return this._triggerList; }
		}

		#region Schedule Trigger

		public DelegateCommand AddScheduleTriggerCmd
		{
			get
			{
				return this._addScheduleTriggerCmd ??= new DelegateCommand(this.AddScheduleTrigger,
						this.CanAddScheduleTrigger);
			}
		}

		private void AddScheduleTrigger()
		{
			var newSchedTrigger = new ScheduleTrigger(this._parent) { Profile = this.Profile };
			foreach (var group in newSchedTrigger.ConfigGroups)
			{
				this.ConfigGroups.First().ConfigGroups.Add(group);
			}

			this.ListHasChanged = true;
			newSchedTrigger.PropertyChanged += this.Trigger_PropertyChanged;
			this.TriggerList.Add(newSchedTrigger);

			// Both add commands share the same count limit, so both must re-query CanExecute after
			// the count changes.
			this.AddScheduleTriggerCmd.RaiseCanExecuteChanged();
			this.AddEventTriggerCmd.RaiseCanExecuteChanged();

			// Selects the new trigger's first config group so the editor moves straight to it.
			this.GotoTriggerCmd(newSchedTrigger);
		}

		private bool CanAddScheduleTrigger()
		{
			// Adding is allowed while fewer than ten triggers exist, so the tenth add disables
			// both add commands; ReadFromConfig applies no such cap.
			return this.TriggerList.Count < 10;
		}

		#endregion

		#region Event Trigger

		public DelegateCommand AddEventTriggerCmd
		{
			get
			{
				return this._addEventTriggerCmd ??= new DelegateCommand(this.AddEventTrigger, this.CanAddEventTrigger);
			}
		}

		private void AddEventTrigger()
		{
			var deviceContext = this.Profile.EditorDeviceContext;
			var newTrigger = new TriggerSettings.EventTrigger(this._parent) { Profile = this.Profile };
			this.ListHasChanged = true;
			foreach (var group in newTrigger.ConfigGroups)
			{
				this.ConfigGroups.First().ConfigGroups.Add(group);
			}
			newTrigger.PropertyChanged += this.Trigger_PropertyChanged;
			this.TriggerList.Add(newTrigger);

			this.AddEventTriggerCmd.RaiseCanExecuteChanged();
			this.AddScheduleTriggerCmd.RaiseCanExecuteChanged();

			this.GotoTriggerCmd(newTrigger);
		}

		private bool CanAddEventTrigger()
		{
			return this.TriggerList.Count < 10;
		}

		public ICommand GotoEventTriggerCmd
		{
			get
			{
				// The command parameter is the trigger to open; a null parameter does nothing.
				return this._gotoTriggerCmd ??= new DelegateCommand<AbstractTriggerSettings>(this.GotoTriggerCmd);
			}
		}

		private void GotoTriggerCmd(AbstractTriggerSettings tigger)
		{
			if (tigger != null)
			{
				// FirstOrDefault yields null for a trigger with no groups, which sets the
				// selection to null.
				this.Profile.SelectedGroup = tigger.ConfigGroups.FirstOrDefault();
			}
		}

		public ICommand DeleteEventTriggerCmd
		{
			get
			{
				return this._deleteTriggerCmd ??=
				new DelegateCommand<AbstractTriggerSettings>(this.DeleteEventTrigger);
			}
		}

		private void DeleteEventTrigger(AbstractTriggerSettings trigger)
		{
			if (trigger != null)
			{
				this.ListHasChanged = true;
				// Detaching before removal stops a deleted trigger from forwarding HasChanges.
				trigger.PropertyChanged -= this.Trigger_PropertyChanged;
				this.TriggerList.Remove(trigger);
				foreach (var group in trigger.ConfigGroups)
				{
					this.ConfigGroups.First().ConfigGroups.Remove(group);
				}
			}

			// Can-execute is re-queried even when the parameter was null and nothing was removed.
			this.AddEventTriggerCmd.RaiseCanExecuteChanged();
			this.AddScheduleTriggerCmd.RaiseCanExecuteChanged();
		}
		#endregion

		public IEnumerable<ProfileConfigGroup> ConfigGroups
		{
			// Created once and reused; ReadFromConfig and the add and delete methods all work on
			// its first and only group.
			get { return this._configGroups ??= this.CreateConfigGroups(); }
		}

		protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			var ret = new List<ProfileConfigGroup>();

			// GetReportItems is handed to the group as its report callback.
			var group = new I18nProfileConfigGroup("SeldaRen", "lblTrigger",
			x => new CollectionTaskTriggerListView { DataContext = x }, this,
			new WendyGroupSummary(new List<SimpleSummaryProp>()) { Channel = ChannelEnum.NoChannel, Type = GroupType.Undefined, Column = OverviewColumn.Processing }, this.GetReportItems);
			ret.Add(group);

			return ret;
		}

		private List<ReportItem> GetReportItems(int hierarchie)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(hierarchie: {1})", MethodBase.GetCurrentMethod().Name, hierarchie);
			}

			var retList = new List<ReportItem>();

			// Each trigger reports one level deeper than this group; called with 1, it passes 2.
			foreach (var trigger in this.TriggerList)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("add Trigger: {0}, hierarchie: {1}", trigger.Name, hierarchie + 1);
				}
				retList.AddRange(trigger.GetReportItems(hierarchie + 1));
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
			return retList;
		}

		public AbstractConfigProfile Profile
		{
			get { return this._profile; }
			set
			{
				this._profile = value;
				// A new profile is pushed to each existing trigger; triggers created later receive
				// it when they are constructed.
				foreach (var trigger in this._triggerList)
				{
					trigger.Profile = value;
				}
			}
		}

		public bool ListHasChanged
		{
			get
			{
				return _listHasChanged;
			}
			set
			{
				// Also raises HasChanges, since that property combines this flag with the
				// triggers' own flags.
				_listHasChanged = value;
				this.RaisePropertyChanged(nameof(ListHasChanged));
				this.RaisePropertyChanged(nameof(HasChanges));
			}
		}


		public bool HasChanges
		{
			get
			{
				// True if any trigger has unsaved edits or a trigger was added or removed since
				// the last load.
				return this.TriggerList.Any(x => x.HasChanges) || this.ListHasChanged;
			}
		}
	}
}
