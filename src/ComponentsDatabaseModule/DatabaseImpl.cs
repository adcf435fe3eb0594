/*
 * Keeps the application's catalogue of components by merging the components from exported
 * component sets with components held in a global settings entry. Over that merged view it serves
 * lookups, obsolescence checks and BSON reading and writing. The constructor builds the built-in
 * list without obsolete GUIDs and loads the stored list. After the post-module-init event, stored
 * entries not marked as custom are purged and the merged list is built. Update adds or replaces
 * stored entries, gives entries with an empty ID a GUID and calls Commit, which saves, reloads,
 * rebuilds the merged list and raises OnDatabaseChanged. CheckComponent and
 * GetReplacementComponent use modal dialogs to ask the user how to handle obsolete or unknown
 * components.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using CommonAdministrativeInterface.Settings;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.AppHandling;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using ComponentsDatabaseModule.Database;
using ComponentsDatabaseModule.View;
using ComponentsDatabaseModule.ViewModel;
using log4net;
using Prism.Events;
using BsonParser;


namespace ComponentsDatabaseModule
{
    /// <summary>
    /// Exported through MEF as the IDatabase implementation, with its dependencies supplied through
    /// the importing constructor.
    /// </summary>
    [Export(typeof(IDatabase))]
    public class DatabaseImpl : IDatabase
    {
        private readonly ISettingsManager _settingsManager;
        private readonly Ii18nManager _i18nManager;
        /// <summary>
        /// Lazy, so the message provider is resolved only when a dialog is first shown.
        /// </summary>
        private readonly Lazy<IMsgProvider> _msgProvider;
        private readonly IEventAggregator _ea;

        /// <summary>
        /// Candidate BSON readers and writers; the first one whose CanRead or CanWrite accepts the
        /// input is used, so their order decides which one wins.
        /// </summary>
        private IEnumerable<IComponentReaderWritter> _componentReaderWritterList;

        /// <summary>
        /// The default-component set with the highest Version among the exports, exposed through
        /// DefaultComponent.
        /// </summary>
        private IDefaultComponents latestDefaultComponent;

        private static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        
        private I18NResourceDictionary strings = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

        /// <summary>
        /// Stored list loaded from global settings under the key GetType().Name; it stays null if
        /// no settings manager was supplied. Custom entries carry VersionNo int.MaxValue.
        /// </summary>
        private XMLDatabase XMLBaseComponents;
        /// <summary>
        /// Components from all exported sets, minus every component whose ID matches an obsolete
        /// GUID.
        /// </summary>
        private List<BaseComponent> baseList;

        private IEnumerable<IComponentSet> _allComponents;
        /// <summary>
        /// Deferred LINQ query, so it is re-evaluated on each use rather than held as a list.
        /// </summary>
        private IEnumerable<ObsoleteComponents> _allObsoletes;
        /// <summary>
        /// Name dialog from the most recent AddToCustomComponents call; NameNew_PropertyChanged
        /// updates its ResultReady.
        /// </summary>
        private CustomComponentName changeNameDialog;
        /// <summary>
        /// Built-in components first, then stored ones, so lookups that take the first match prefer
        /// a built-in entry when both match.
        /// </summary>
        private List<BaseComponent> mergedComponents;

        [ImportingConstructor]
        public DatabaseImpl(ISettingsManager settingsManager,
            Ii18nManager i18nManager, 
            Lazy<IMsgProvider> msgProvider, 
            IEventAggregator ea,
            [Import] IEnumerable<IComponentReaderWritter> componentReaderWritterList,
            [Import] IEnumerable<IComponentSet> allComponents,
            [Import] IEnumerable<IDefaultComponents> allDefaultComponents)
        {
            _settingsManager = settingsManager;
            _i18nManager = i18nManager;
            _msgProvider = msgProvider;
            _ea = ea;
            _componentReaderWritterList = componentReaderWritterList;
            _allComponents = allComponents;

            // At least one IDefaultComponents export is required, because the next line
            // dereferences the FirstOrDefault result.
            latestDefaultComponent = allDefaultComponents
                                     .OrderByDescending(c => c.Version)
                                     .FirstOrDefault();
            latestDefaultComponent.ComponentDatabase = this;
            // The base list and stored list are built here, but the merged list waits for
            // OnPostModuleInit so that non-custom stored entries can be purged first.
            InitBaseList(_allComponents);
            Refresh();
            _ea.GetEvent<PostModuleInitEvent>().Subscribe(OnPostModuleInit);
        }

        private void OnPostModuleInit(object obj)
        {
            // A stored entry below int.MaxValue is not a custom component; such entries are
            // removed and the removal is persisted.
            if (XMLBaseComponents.ComponentsList.Any(x => x.VersionNo < int.MaxValue))
            {
                CleanXMLBaseComponents();
            }
            
            InitMergedComponents();
        }

        private void InitBaseList(IEnumerable<IComponentSet> allComponents)
        {
            IEnumerable<BaseComponent> tempBaseList = allComponents.SelectMany(cs => cs.Components);
            _allObsoletes = allComponents.SelectMany(cs => cs.Obsolete);

            // Example: if one set lists components A and B and any set marks B's GUID obsolete,
            // only A enters the base list.
            IEnumerable<BaseComponent> nonObsolete = tempBaseList.Where(bc => !_allObsoletes.Any(o => o.ObsoleteObject.ObsoleteGuid == bc.ID));
            baseList = nonObsolete.ToList();
        }

        private void CleanXMLBaseComponents()
        {

            // ToList takes a snapshot of the matches, so Delete can remove them without changing
            // the sequence being enumerated.
            List<BaseComponent> compToDelete = XMLBaseComponents.ComponentsList.Where(c => c.VersionNo < int.MaxValue).ToList();

            // Delete only edits the list in memory; the Commit below persists the removal.
            Delete(compToDelete);

            Commit();
        }

        private void InitMergedComponents()
        {
            mergedComponents = new List<BaseComponent>();
            mergedComponents.AddRange(baseList);
            mergedComponents.AddRange(XMLBaseComponents.ComponentsList);
        }

        public event EventHandler<EventArgs> OnDatabaseChanged;

        private void OnDatabaseChange()
        {
            OnDatabaseChanged?.Invoke(this, null);
        }

        public T GetComponent<T>(Guid guid, string name) where T : BaseComponent
        {
            // An ID match wins. The name is only a fallback, compared ordinally against both
            // NameNew and Name.
            var comp = GetComponent<T>(x => x.ID == guid).FirstOrDefault();
            if (null == comp)
            {
                comp = GetComponent<T>(x => string.Equals(x.NameNew,name) || string.Equals(x.Name,name)).FirstOrDefault();
            }
            return comp;
        }

        public IEnumerable<T> GetComponent<T>(Func<T, bool> filter = null)
            where T : BaseComponent
        {
            // A null filter returns every component of type T.
            if (filter == null)
                filter = i => true;
            if (mergedComponents == null)
                InitMergedComponents();
            // Deferred query over the list instance current at this call; items that are not a T
            // are skipped before the filter sees them.
            return mergedComponents.Where(i => i is T).Where(i => filter((T)i)).Select(i => (T)i);
        }

        public void Update(List<BaseComponent> newComponents, bool forceUpdate = false)
        {
            // Each new component replaces the stored entry it Equals. An unmatched one is appended
            // only if its ID is not empty, and then everything is committed once.
            if (forceUpdate)
            {
                foreach (BaseComponent newComponent in newComponents)
                {
                    int index = XMLBaseComponents.ComponentsList.FindIndex(x => x.Equals(newComponent));
                    if (index < 0)
                    {
                        if (newComponent.ID != Guid.Empty)
                            XMLBaseComponents.ComponentsList.Add(newComponent);
                        continue;
                    }
                    XMLBaseComponents.ComponentsList[index] = newComponent;
                }
                Commit();
            }
            else
            {
                // The non-forced path goes through CheckNewer, which may call back into this
                // method with forceUpdate true.
                CheckNewer(newComponents);
            }

            // Runs after either path. CheckGuids may recurse into a forced Update, which ends once
            // a pass finds no empty IDs.
            CheckGuids();

        }

        private void CheckNewer(List<BaseComponent> newComponents)
        {
            List<BaseComponent> needToUpdate = new List<BaseComponent>();
            // Stored entries below int.MaxValue, i.e. not custom; Contains below relies on
            // BaseComponent.Equals.
            List<BaseComponent> localCustomComponents = XMLBaseComponents.ComponentsList.Where(x => x.VersionNo < int.MaxValue).ToList();

            foreach (BaseComponent newComponent in newComponents)
            {
                // A component not among those entries is appended directly and queued. The forced
                // Update then finds it at its new index, replaces it with itself and commits.
                if (!localCustomComponents.Contains(newComponent))
                {
                    // Neue Komponente die nicht in der lokalen Datenbank vorhanden ist übernehmen.
                    XMLBaseComponents.ComponentsList.Add(newComponent);
                    needToUpdate.Add(newComponent);
                    continue;
                }

                BaseComponent customComponent = null;
                try
                {
                    // An already stored component is queued only when the stored match has a lower
                    // VersionNo, e.g. stored 3 and incoming 5; equal or higher stored versions are
                    // ignored.
                    if (XMLBaseComponents.ComponentsList.Exists(x => x.Equals(newComponent) && x.VersionNo < newComponent.VersionNo))
                    {
                        customComponent =
                             XMLBaseComponents.ComponentsList.First(x => x.Equals(newComponent) && x.VersionNo < newComponent.VersionNo);
                    }
                }
                catch (InvalidOperationException iop)
                {
                    // A failed lookup is logged, and the component is treated as needing no
                    // update.
                    Log.Error(iop, iop);
                }

                if (null != customComponent)
                {
                    needToUpdate.Add(newComponent);
                }
            }

            // One forced Update commits all additions and version bumps together; nothing is saved
            // when no component was queued.
            if (needToUpdate.Count > 0)
            {
               Update(needToUpdate,true);
            }
        }

        private void CheckGuids()
        {
            List<BaseComponent> needToUpdate = new List<BaseComponent>();

            // Each entry with an empty ID gets a fresh GUID in place and is then saved again
            // through a forced Update.
            foreach (BaseComponent customComponent in XMLBaseComponents.ComponentsList.Where(c => c.ID == Guid.Empty))
            {
                customComponent.ID = Guid.NewGuid();
                needToUpdate.Add(customComponent);
            }

            if (needToUpdate.Count > 0)
            {
                Update(needToUpdate, true);
            }
        }

        public void Delete(List<BaseComponent> componentsToDelete)
        {
            foreach (BaseComponent component in componentsToDelete)
            {
                // List.Remove matches by Equals and drops only the first equal entry; nothing is
                // persisted until Commit.
                XMLBaseComponents.ComponentsList.Remove(component);
            }
        }

        public void saveUserSettings()
        {
            // Without a settings manager nothing is saved.
            if (null != _settingsManager)
                _settingsManager.SaveGlobalSettings(GetType().Name, XMLBaseComponents);
        }

        /// <summary>
        /// Order matters: saving first lets Refresh reload the saved data, and the merged list is
        /// rebuilt from the reloaded entries before listeners hear of the change.
        /// </summary>
        public void Commit()
        {
            saveUserSettings();
            Refresh();
            InitMergedComponents();
            // Listeners receive null as the EventArgs.
            OnDatabaseChange();
        }

        /// <summary>
        /// Reloads the stored list, discarding changes made in memory, then writes the reloaded
        /// data back; the merged list is not rebuilt and no change event is raised.
        /// </summary>
        public void Rollback()
        {
            if (null != _settingsManager)
                XMLBaseComponents = _settingsManager.GetGlobalSettings<XMLDatabase>(GetType().Name);
            saveUserSettings();
        }

        public void Refresh()
        {
            if (null != _settingsManager)
                XMLBaseComponents = _settingsManager.GetGlobalSettings<XMLDatabase>(GetType().Name);
        }

        public void WriteToBson(BsonDocument bson, string path, BaseComponent component)
        {
            IComponentReaderWritter writer =
            _componentReaderWritterList.FirstOrDefault(x => x.CanWrite(component));
            // Nothing is written when no writer accepts the component.
            if (null != writer)
            {
                writer.Write(bson, path, component);
            }
        }

        public T ReadFromBson<T>(BsonDocument bson, string path) where T : BaseComponent
        {
            IComponentReaderWritter reader =
            _componentReaderWritterList.FirstOrDefault(x => x.CanRead(bson, path));
            if (null != reader)
            {
                // Yields null when the object read is not a T, just as when no reader matches.
                return reader.Read(bson, path) as T;
            }
            return null;
        }

        public IDefaultComponents DefaultComponent => latestDefaultComponent;

        public bool IsObsolete(Guid guid)
        {
            // _allObsoletes is null only before InitBaseList has run in the constructor.
            if (null == _allObsoletes)
            {
                return false;
            }

            return _allObsoletes.Any(o => o.ObsoleteObject.ObsoleteGuid == guid);
        }

        public bool IsUnknown( BaseComponent component)
        {
            // Before the merged list exists, every component counts as known.
            if (null == component || null == mergedComponents)
            {
                return false;
            }

            return !mergedComponents.Contains(component);
        }

        public bool IsCustomComponent(BaseComponent component)
        {
            // VersionNo int.MaxValue is the custom marker set by AddToCustomComponents.
            return component.VersionNo == Int32.MaxValue;
        }

        public bool IsCustomComponent(Guid guid)
        {
            // Matches any stored entry by ID, whatever its VersionNo.
            return XMLBaseComponents.ComponentsList.Exists(c => c.ID == guid);
        }

        public BaseComponent GetReplacementComponent(BaseComponent obsoleteComponent)
        {
            // obs is null when the GUID is not obsolete, and it is handed to the view model as it
            // is.
            ObsoleteComponents obs =
                _allObsoletes.FirstOrDefault(o => o.ObsoleteObject.ObsoleteGuid == obsoleteComponent.ID);

            ReplaceComponentView viewReplaceComponent = new ReplaceComponentView()
                 { DataContext = new ReplaceComponentViewModel(obs) };

            var erg = _msgProvider.Value.ShowModalMsg<ReplacementComponent>(
                                          _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["titleSelectReplacementComponent"] as string,
                                          viewReplaceComponent, ButtonSetEnum.OkCancel, ErrorLevelEnum.Warning);
            // OK yields the merged component with the chosen replacement GUID, or null if none has
            // it; any other result yields null.
            if (erg.Item1 == ResultEnum.OK)
            {
                return this.GetComponent<BaseComponent>(c => c.ID == erg.Item2.ReplacementGuid).FirstOrDefault();
            }
            return null;
        }

        public ObsoleteComponents GetObsoleteComponent(Guid guid)
        {
            return _allObsoletes.FirstOrDefault(o => o.ObsoleteObject.ObsoleteGuid == guid);
        }

        /// <summary>
        /// True means the caller may keep the component unchanged (or it was null). False means the
        /// caller should use comp instead, which is null when the user cancelled.
        /// </summary>
        public bool CheckComponent(BaseComponent component, out BaseComponent comp)
        {
            comp = null;
            if (null == component)
            {
                return true;
            }
            bool isUnknown = IsUnknown(component);
            // Obsolete and unknown: Yes adopts the component as custom and No opens the
            // replacement dialog. Every outcome here returns false, so a cancel leaves comp null.
            if (IsObsolete(component.ID))
            {
                if (isUnknown)
                {
                    var buttonStrings = new ButtonStrings
                    ("lblAddToCustomComponents", "lblReplaceComponentBtn", "", "lblCancel", _i18nManager, null);
                    var erg = _msgProvider.Value.ShowModalMsg(
                                                  _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblHandleObsoleteComponent"] as string,
                                                  _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblBodyAddAndSelectCustom"] as string, ButtonSetEnum.YesNoCancel, ErrorLevelEnum.Info,
                                                  buttonStrings);

                    // Yes leads to adding the component and No to choosing a replacement,
                    // matching the first and second button labels.
                    if (erg == ResultEnum.Yes)
                    {
                        comp = AddToCustomComponents(component);
                        return false;
                    }
                    if (erg == ResultEnum.No)
                    {
                        var viewReplaceComponent = new ReplaceComponentView();
                        viewReplaceComponent.DataContext = new ReplaceComponentViewModel(GetObsoleteComponent(component.ID));
                        var selRep = _msgProvider.Value.ShowModalMsg<ReplacementComponent>(
                                                                     _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["titleSelectReplacementComponent"] as string,
                                                                     viewReplaceComponent, ButtonSetEnum.OkCancel,
                                                                     ErrorLevelEnum.Warning);
                        if (selRep.Item1 == ResultEnum.OK)
                        {
                            comp = mergedComponents.Find(c => c.ID == selRep.Item2.ReplacementGuid);
                            return false;
                        }
                    }

                    return false;
                }
                else
                {
                    // Obsolete, known and not custom: Yes looks the component up again by ID with
                    // an empty name as fallback, and No offers a replacement. Cancelling either
                    // dialog falls through to return true, which keeps the original.
                    if (!IsCustomComponent(component))
                    {
                        var buttonStrings = new ButtonStrings
                        ("lblSelectCustomComponent", "lblReplaceComponentBtn", "", "lblCancel", _i18nManager, null);
                        var erg = _msgProvider.Value.ShowModalMsg(
                                                      _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblHandleObsoleteComponent"] as string,
                                                      _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblBodySelectCustom"] as string, ButtonSetEnum.YesNoCancel, ErrorLevelEnum.Info,
                                                      buttonStrings);

                        if (erg == ResultEnum.Yes)
                        {
                            comp = this.GetComponent<BaseComponent>(component.ID, "");
                            return false;
                        }
                        if (erg == ResultEnum.No)
                        {
                            var viewReplaceComponent = new ReplaceComponentView();
                            viewReplaceComponent.DataContext = new ReplaceComponentViewModel(
                                      
                                  GetObsoleteComponent(component.ID));
                            var selRep = _msgProvider.Value.ShowModalMsg<ReplacementComponent>(
                                                                         _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["titleSelectReplacementComponent"] as string,
                                                                         viewReplaceComponent, ButtonSetEnum.OkCancel,
                                                                         ErrorLevelEnum.Warning);
                            if (selRep.Item1 == ResultEnum.OK)
                            {
                                comp = mergedComponents.Find(c => c.ID == selRep.Item2.ReplacementGuid);
                                return false;
                            }
                        }
                    }
                }

                // Obsolete custom components are accepted unchanged.
                return true;
            }
            // Not obsolete but unknown: Yes adopts the component and No keeps it as it is without
            // storing it. Cancel returns false with comp null.
            if (isUnknown)
            {
                var buttonStrings = new ButtonStrings
                ("lblAddToCustomComponents", "lblDontAddBtn", "", "lblCancel", _i18nManager, null);
                ResultEnum result = _msgProvider.Value.ShowModalMsg(
                      _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblUnkownComponent"] as string,
                      _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgUnkownComponentIsUsed"] as string, ButtonSetEnum.YesNoCancel, ErrorLevelEnum.Info,
                      buttonStrings);

                if (result == ResultEnum.Yes)
                {
                    comp = AddToCustomComponents(component);
                    return false;
                }
                if (result == ResultEnum.No)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        private BaseComponent AddToCustomComponents(BaseComponent component)
        {
            // The int.MaxValue marker makes IsCustomComponent(component) true and keeps the entry
            // from being purged by CleanXMLBaseComponents.
            component.VersionNo = Int32.MaxValue;
            component.IsReadOnly = false;
            this.changeNameDialog = new CustomComponentName() { DataContext = component };
            string tempName = component.NameNew;
            // The handler is attached before the prefixed name is assigned, so ResultReady already
            // reflects the proposed name when the dialog opens. Example: prefix P and name Valve
            // give P_Valve.
            PropertyChangedEventManager.AddHandler(component, NameNew_PropertyChanged, "NameNew");
            component.NameNew =
                $"{_i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblCustomComponentPrefix"] as string}_{component.NameNew}";
            var res = _msgProvider.Value.ShowModalMsg(
                                           _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSetComponentName"] as string,
                                           this.changeNameDialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info);

            // Any result other than OK restores the earlier name and returns null, which
            // CheckComponent passes back as comp.
            if (res != ResultEnum.OK)
            {
                component.NameNew = tempName;
                return null;
            }


            // Non-forced Update, so the component goes through CheckNewer, which appends and
            // commits it if it is not among the non-custom stored entries.
            Update(new List<BaseComponent>(){component});

            return component;
        }

        private void NameNew_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var bc = this.changeNameDialog.DataContext as BaseComponent;
            if (bc != null)
            {
                // The dialog's OK becomes available only while the name check reports
                // CheckLevel.Ok.
                this.changeNameDialog.ResultReady = bc.ComponentNameViewModel.CheckLevel == CheckLevel.Ok;
            }
        }
    }
}
