/*
 * Serves as the view model for one collection task group in a snapshot service profile. It owns a
 * basis-settings child and a trigger-list child, and re-raises their change notifications so its
 * own HasChanges stays current. It also renames its config group when the description changes.
 * ReadFromConfig and WriteToConfig pass one id-keyed config path to both children; writing then
 * adds UI metadata to the config BSON, namely a status widget and a trigger command bound to the
 * device block for this id. Profile should be set before the navigation commands run, because they
 * dereference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.Config;
using WendyProfilModule.Groups;
using WendyProfileModule.SwFunctions;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    public class CollectionTaskOverviewViewModel : BindableBase, IProfilePart
    {
        /// <summary>
        /// Drives the config path, the block address (10 + id), the widget and group ordering, and
        /// the fallback display name.
        /// </summary>
        private readonly int _id;

        private readonly CollectionTaskBasisSettingsViewModel _basisSettings;
        private readonly CollectionTaskTriggerListViewModel _triggerSettings;
        protected I18NResourceDictionary i18nString;
        private GlobalResourceDictionary _grd;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private UserNamedProfileConfigGroup _cfgGroup;
        private ICommand _gotoBasicGroupCmd;
        private ICommand _gotoTriggerGroupCmd;
        private AbstractConfigProfile _profile;

        public CollectionTaskOverviewViewModel(int id)
        {
            _id = id;
            // Both children receive this instance as their parent.
            _basisSettings = new CollectionTaskBasisSettingsViewModel(this);
            _triggerSettings = new CollectionTaskTriggerListViewModel(this);
            // A weak subscription, so the handler does not keep this object alive through the
            // children; the empty property name delivers every change.
            PropertyChangedEventManager.AddHandler(BasisSettings, BasisSettings_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(TriggerSettings, TriggerSettings_PropertyChanged, "");
            i18nString = new I18NResourceDictionary()
            {
                ModuleId = "SharedDictionaries_Gobal"
            };
        }

        private void BasisSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reading CfgGroup here creates the config group if it does not exist yet.
            switch (e.PropertyName)
            {
                // Keeps the navigation entry's name in step with the description, since
                // SetDisplayName is otherwise called only when the group is created.
                case nameof(BasisSettings.Description):
                    CfgGroup.SetDisplayName(DisplayName);
                    break;

                // HasChanges is an aggregate of both children, so any child change must be
                // re-announced here.
                case nameof(BasisSettings.HasChanges):
                    RaisePropertyChanged(nameof(HasChanges));
                    break;
            }
        }


        private void TriggerSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasChanges))
                RaisePropertyChanged(nameof(HasChanges));
        }

        public int Id => _id;
        

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        protected GlobalResourceDictionary Grd
        {
            get
            {
                if (_grd == null)
                {
                    _grd = new GlobalResourceDictionary();
                }

                return _grd;
            }
        }

        /// <summary>
        /// Yields null when the resource is missing or is not an ImageSource.
        /// </summary>
        public ImageSource Icon => Grd["ico_CaptureTask"] as ImageSource;
        public string DisplayName
        {
            get
            {
                // An example with an empty or whitespace description and Id 4 formats the
                // "lblGroup" resource with 4. If that resource is not a string, the format string
                // becomes null and string.Format throws.
                if (string.IsNullOrWhiteSpace(BasisSettings.Description))
                {
                    return string.Format(i18nString["lblGroup"] as string, Id);
                }
                else
                {
                    return BasisSettings.Description;
                }
            }
        }

        public CollectionTaskBasisSettingsViewModel BasisSettings => _basisSettings;

        /// <summary>
        /// Refreshes CanExecute on the add-channel command of every collection task in the profile,
        /// this one included. It does nothing when Profile is null or is not a
        /// SnapshotServiceProfile.
        /// </summary>
        public void UpdateEnabledOfAddChannelsButtons()
        {
            var overviewVmSnapshotService = Profile as SnapshotServiceProfile;
            if (overviewVmSnapshotService != null)
            {
                var collectionTasks = overviewVmSnapshotService.CollectionTasks;
                foreach (var ct in collectionTasks)
                {
                    ct.BasisSettings.AddChannelCmd.RaiseCanExecuteChanged();
                }
            }
        }

        public CollectionTaskTriggerListViewModel TriggerSettings => _triggerSettings;

        public void ReadFromConfig(AbstractServiceConfig config)
        {
            // An example with Id 2 gives "Config.Group.2". Both children read beneath this same
            // prefix.
            var configPath = $"Config.Group.{_id}";
            BasisSettings.ReadFromConfig(config, configPath);
            TriggerSettings.ReadFromConfig(config, configPath);
        }

        public void WriteToConfig(AbstractServiceConfig config)
        {
            var configPath = $"Config.Group.{_id}";
            BasisSettings.WriteToConfig(config, configPath);
            TriggerSettings.WriteToConfig(config, configPath);
            // Runs after the children write, because the metadata uses DisplayName and the current
            // FmaxNo and SampleFrequencyNo values.
            WriteUIMetaData_New(config);
            WriteUIMetaDataCommands(config);
        }

        public void WriteUIMetaDataCommands(AbstractServiceConfig config)
        {
            string cmdPath = $"UI.GUI.Global.SnapshotGroup{Id}";
            var target = config.ConfigBson;
            // These keys do not contain the id, so each group writes the same trigger name and
            // icon.
            target.SetElement("UI.GUI.EnhancedCardCommmands.Trigger.Name.TT", "lblTriggerCollectionTask");
            target.SetElement("UI.GUI.EnhancedCardCommmands.Trigger.Icon.C", "ico_triggerTask");
            cmdPath = "UI.GUI.EnhancedCardCommmands.Trigger.SubCmds";
            // The second block index is cast to byte, so the id must stay at or below 245 to avoid
            // wrapping; an example with Id 3 gives block 13.
            var dataSource_Enabled = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, byte>(new BlockAddress(4, (byte)(10 + Id), 0), x => x._Enabled, 1, 1);
            // Registers this group's trigger under the shared sub-command path, using its display
            // name and id.
            SwFunctionsDescriptions.AddTrigger(target, cmdPath, DisplayName, (byte)Id, dataSource_Enabled);
        }

        public void WriteUIMetaData_New(AbstractServiceConfig config)
        {
            // This is the same block address the trigger's enabled data source uses, so the widget
            // and the trigger read one device record.
            var blockAddress = new BlockAddress(4, (byte)(10 + Id), 0);
            string cmdPath = $"UI.GUI.Global.SnapshotGroupNew{Id}";
            var target = config.ConfigBson;
            // The order GuiWidgetOrder.Top + 50 + Id places the widgets of the groups in id order.
            UIMetaDataSnapshotGroupWidgetPaths.SetUiWidget(target, cmdPath, 1, GuiWidgetOrder.Top + 50 + Id, DisplayName);
            target.SetElement(cmdPath + ".Name.C", DisplayName);
            // Each data source selects one field of SnapshotInfo from that block.
            var dataSource_NumberChannels = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, ushort>(blockAddress, x => x._NumberChannels);
            var dataSource_State = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, byte>(blockAddress, x => (byte)x._State);
            var dataSource_CapturingProgress = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, byte>(blockAddress, x => x._CaptureDone);
            var dataSource_TransferProgress = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, byte>(blockAddress, x => x._TransferDone);
            var dataSource_LastRuntime = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, Time>(blockAddress, x => x._LastRun, 12);
            var dataSource_Enabled = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, byte>(blockAddress, x => x._Enabled, 1, 1);
            var dataSource_LastRunResult = BlockDataSourceHelper.CreateBlockDataSource<SnapshotInfo, SnapshotResult>(blockAddress, x => x._LastRunResult);
            // Entries ending in ".DS" receive live data sources. The ".C" entries get
            // BasisSettings values as they stand at write time.
            target.SetElement(cmdPath + ".Active.DS", dataSource_Enabled);
            target.SetElement(cmdPath + ".FMax.C", BasisSettings.FmaxNo);
            target.SetElement(cmdPath + ".SampleFreq.C", BasisSettings.SampleFrequencyNo);
            target.SetElement(cmdPath + ".ChannelCnt.DS", dataSource_NumberChannels);
            target.SetElement(cmdPath + ".State.DS", dataSource_State);
            target.SetElement(cmdPath + ".CaptureProgress.DS", dataSource_CapturingProgress);
            target.SetElement(cmdPath + ".CollectionProgress.DS", dataSource_TransferProgress);
            target.SetElement(cmdPath + ".LastRuntime.DS", dataSource_LastRuntime);
            target.SetElement(cmdPath + ".LastRunResult.DS", dataSource_LastRunResult);
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built once; the list holds only CfgGroup.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }

                return _configGroups;
            }
        }

        protected UserNamedProfileConfigGroup CfgGroup
        {
            get
            {
                if (_cfgGroup == null)
                {
                    // The view factory sets the DataContext to the object it is given.
                    _cfgGroup = new UserNamedProfileConfigGroup(x => new CollectionTaskOverviewView()
                    {
                        // Das ist so nicht schön. Besser wäre es den BasisSettingsViewModel als Object für das
                        // Overview durchzureichen jedoch bekommt der Viewbuilder nur einen Typen mit und wenn
                        // hier die Type verwendet wird schlägt die Konstruktion mit dem DataContext fehl. Eine
                        // dritte Alternative wäre hier nochmal einen extra Typen, welcher lediglich diesen Wrappen
                        // anzulegen welcher keinen Sinn hat da das Overview auch nur ein DC hält und der Typ der
                        // übergeben wird trotzdem decoded werden muss.
                        DataContext = x
                    }, this, new WendyGroupSummary(new List<SimpleSummaryProp>()
                    {

                    })
                    {
                        // The summary has an empty property list.
                        Channel = ChannelEnum.NoChannel,
                        Type = GroupType.Basic,
                        Column = OverviewColumn.Output
                    }, null,
                        () => _basisSettings.ConfigGroups.Concat(TriggerSettings.ConfigGroups));
                    _cfgGroup.SetDisplayName(DisplayName);
                    // An example with Id 3 gives 1003, which orders the groups by id after the
                    // lower orders.
                    _cfgGroup.UiOrder = 1000 + Id;
                    
                }

                return _cfgGroup;
            }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>()
            {
                CfgGroup
            };
        }

        public ICommand GotoBasicGroupCmd
        {
            get
            {
                if (_gotoBasicGroupCmd == null)
                {
                    _gotoBasicGroupCmd = new DelegateCommand(GotoBasicGroup);
                }

                return _gotoBasicGroupCmd;
            }
        }

        private void GotoBasicGroup()
        {
            // If the basis settings expose no group, FirstOrDefault selects null. A null Profile
            // throws here.
            Profile.SelectedGroup = _basisSettings.ConfigGroups.FirstOrDefault();
        }

        public ICommand GotoTriggerGroupCmd
        {
            get
            {
                if (_gotoTriggerGroupCmd == null)
                {
                    _gotoTriggerGroupCmd = new DelegateCommand(GotoTriggerGroup);
                }

                return _gotoTriggerGroupCmd;
            }
        }

        private void GotoTriggerGroup()
        {
            // Works like GotoBasicGroup but uses the trigger list's first group.
            Profile.SelectedGroup = _triggerSettings.ConfigGroups.FirstOrDefault();
        }

        public AbstractConfigProfile Profile
        {
            get => _profile;
            // Pushes the profile to both children so their own profile-based logic works. No
            // change notification is raised.
            set
            {
                _profile = value;
                _basisSettings.Profile = value;
                _triggerSettings.Profile = value;
            }
        }

        /// <summary>
        /// True when either child has unsaved changes. Listeners are notified through the two child
        /// handlers above.
        /// </summary>
        public bool HasChanges => BasisSettings.HasChanges || TriggerSettings.HasChanges;
    }
}
