/*
 * View model for the replace-component dialog. It takes an ObsoleteComponents record and resolves
 * its obsolete and replacement component IDs through the IDatabase service. Each replacement is
 * paired with its localized name from the "SharedDictionaries_Gobal" resource dictionary. The
 * first replacement is selected, and ReplacementMsg shows the localized message of the current
 * selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using CommonDeviceInterface.ComponentsDatabase.UpdateSet;

using CommonDeviceInterfaces.ComponentsDatabase;

using CommonServiceLocator;

using CommonUIInterfaces.I18n;

using Prism.Mvvm;

namespace ComponentsDatabaseModule.ViewModel
{
    public class ReplaceComponentViewModel : BindableBase
    {
        /// <summary>
        /// Both services are resolved in field initializers, so the ServiceLocator must be
        /// configured before any instance is created.
        /// </summary>
        Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        IDatabase database = ServiceLocator.Current.GetInstance<IDatabase>();

        private ObsoleteComponents _obsoleteComponents;
        private string _obsoleteComponentName;
        private ObservableCollection<Tuple<ReplacementComponent, string>> _replacementComponents;
        private Tuple<ReplacementComponent, string> _selectedReplacement;

        public ReplaceComponentViewModel(ObsoleteComponents obsoleteComponents)
        {
            // Set first so that the replacement list and default selection exist before the name
            // lookup. If no component matches ObsoleteGuid, ObsoleteComponentName stays null.
            this.ObsoleteComponents = obsoleteComponents;
            BaseComponent bc = this.database.GetComponent<BaseComponent>(obsoleteComponents.ObsoleteObject.ObsoleteGuid, "");
            if (bc != null)
            {
                this.ObsoleteComponentName = bc.NameNew;
            }
        }

        public ObsoleteComponents ObsoleteComponents
        {
            get { return this._obsoleteComponents; }
            set
            {
                this._obsoleteComponents = value;
                // For each replacement, finds the database component whose ID equals
                // ReplacementGuid and uses its NameId as the key into the shared dictionary. Each
                // ReplacementGuid must match a component, since the FirstOrDefault result is
                // dereferenced. A non-string resource gives a null name through "as".
                var namedReplacements = this._obsoleteComponents.ReplacementObjects.Select(r => Tuple.Create(r, this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[this.database.GetComponent<BaseComponent>(c => c.ID == r.ReplacementGuid).FirstOrDefault().NameId] as string));
                this._replacementComponents = new ObservableCollection<Tuple<ReplacementComponent, string>>(namedReplacements);

                // Selects the first replacement. With no replacements the selection is null, which
                // makes ReplacementMsg empty and the view's Result null.
                this.SelectedReplacement = this._replacementComponents.FirstOrDefault();
                this.RaisePropertyChanged("ObsoleteComponents");
            }
        }

        public string ObsoleteComponentName
        {
            get { return this._obsoleteComponentName; }
            set
            {
                this._obsoleteComponentName = value;
                this.RaisePropertyChanged("ObsoleteComponentName");
            }
        }

        public ObservableCollection<Tuple<ReplacementComponent, string>> ReplacementComponents
        {
            // Read-only, and rebuilt only by the ObsoleteComponents setter.
            get { return this._replacementComponents; }
        }

        public Tuple<ReplacementComponent, string> SelectedReplacement
        {
            get { return this._selectedReplacement; }
            set
            {
                this._selectedReplacement = value;
                this.RaisePropertyChanged("SelectedReplacement");
                // ReplacementMsg is derived from the selection, so its change is announced along
                // with it.
                this.RaisePropertyChanged("ReplacementMsg");
            }
        }

        public string ReplacementMsg
        {
            get
            {
                if (this.SelectedReplacement != null && this.SelectedReplacement.Item1 != null)
                {
                    return this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[this.SelectedReplacement.Item1.ReplacementMsgKey] as string;
                }
                // Returned when nothing is selected or the selected pair holds no
                // ReplacementComponent.
                return "";
            }
        }
    }

}
