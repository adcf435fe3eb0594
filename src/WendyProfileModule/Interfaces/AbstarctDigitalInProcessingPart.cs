/*
 * Connects a profile's digital-input settings to a configuration container and to the UI. The
 * functions a derived class supplies are watched for changes, which drive HasChanges and refresh
 * Line1 and Line2. A filtered view shows only functions with AddToDigitalIn set. WriteToContainer
 * and ReadFromContainer run fixed sequences of hooks: the input settings first, then each function
 * block, with simulation data handled last on write and before the functions on read.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GenericUIModule;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfilModule.Groups;

namespace WendyProfileModule.Interfaces
{
    public abstract class AbstarctDigitalInProcessingPart<T> : BindableBase, IProfilePart where T : IFunctionProperty
    {
        /// <summary>
        /// Replaced as a whole by UpdateAvailableFunctions, which moves the change handlers from
        /// the old items to the new ones.
        /// </summary>
        private ObservableCollection<T> _allAvailableFunctions;
        /// <summary>
        /// Built on the first read of ConfigGroups and then reused.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private bool _hasChanges;
        private AbstractConfigProfile _profile;

        /// <summary>
        /// Runs from the base constructor, before a derived constructor body, so an override cannot
        /// depend on fields that body assigns.
        /// </summary>
        protected abstract ObservableCollection<T> CreateAllAvailableFunctions();

        protected abstract FrameworkElement CreateView();

        /// <summary>
        /// Supplies the Datasource written for a function that is added to the digital inputs;
        /// SetInputAddrForFct receives that same field back on read.
        /// </summary>
        protected abstract BlockAddress GetInputAddrForFct(T fct);
        protected abstract void SetInputAddrForFct(T fct, BlockAddress addr);
        protected abstract void WriteDigitalInputsToContainer(AtgContainer configContainer);
        protected abstract void ReadDigitalInputsFromContainer(AtgContainer configContainer);

        public abstract bool IsExternalBlockingSelected(int channelNo = -1);

        public AbstarctDigitalInProcessingPart()
        {
            UpdateAvailableFunctions();
        }

        protected void UpdateAvailableFunctions()
        {
            // Null on the first call, which comes from the constructor, so there is nothing to
            // detach yet.
            if (_allAvailableFunctions != null)
            {
                foreach (var fct in _allAvailableFunctions)
                {
                    // Detaching stops replaced items from still updating HasChanges or the line
                    // labels.
                    fct.PropertyChanged -= Fct_PropertyChanged;
                }
            }

            _allAvailableFunctions = CreateAllAvailableFunctions();

            foreach (var fct in _allAvailableFunctions)
            {
                fct.PropertyChanged += Fct_PropertyChanged;
            }
            // Each new collection gets its own default view, so the filter has to be set again
            // after every replacement.
            AllAvailableFunctionsFilter = CollectionViewSource.GetDefaultView(_allAvailableFunctions); ;
            AllAvailableFunctionsFilter.Filter = CustomerFilter;
        }

        private void Fct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IFunctionProperty.HasChanged))
            {
                // Recomputed over every function rather than taken from the sender, so HasChanges
                // stays true while any other function is still changed.
                HasChanges = _allAvailableFunctions.Any((x) => x.HasChanged);
            }

            if (e.PropertyName.StartsWith("UseDin"))
            {
                // Line1 and Line2 return fixed names, so these notifications only make bound
                // displays re-read them.
                RaisePropertyChanged(nameof(Line1));
                RaisePropertyChanged(nameof(Line2));
            }
        }

        /// <summary>
        /// Returns true only if the event's Datasource slot holds an address other than null or (0,
        /// 0, 0), the value WriteFunctionToContainer writes for functions not routed to a digital
        /// input.
        /// </summary>
        protected bool CheckBlockAddress(DataCaptureEvt dataCaptureEvt, uint EventId)
        {
            var blockAddress = dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex(EventId)];
            return !((blockAddress == null) || (blockAddress == new BlockAddress(0, 0, 0)));
        }

        public ObservableCollection<T> AllAvailableFunctions => _allAvailableFunctions;
        public ICollectionView AllAvailableFunctionsFilter { get; private set; }

        bool CustomerFilter(object item)
        {
            // Items are cast to IFunctionProperty, so the view must only contain such items.
            return (item as IFunctionProperty).AddToDigitalIn;
        }

        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // Creates the view once, because ConfigGroups caches the result; report items come
            // from GetReportItems, which returns an empty list by default.
            var group = new I18nProfileConfigGroup(nameof(WendyProfileModule), "lblDigitalInputs", CreateView(), new DavGroupSummary(this, ".*")
            {
                Column = OverviewColumn.Input,
                Type = GroupType.DigitalInput
            }, GetReportItems);
            return new List<ProfileConfigGroup> { group };
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// No-op by default, so derived classes without simulation data write nothing here.
        /// </summary>
        protected virtual void WriteSimulationForDigitalInputsToContainer(AtgContainer configContainer, ObservableCollection<T> allAvailableFunctions)
        {
        }

        protected virtual void ReadSimulationFromContainer(AtgContainer configContainer, ObservableCollection<T> allAvailableFunctions)
        {
        }

        public event EventHandler OnExternalBlockingChanged;

        protected void RaiseOnExternalBlockingChanged()
        {
            // Handlers receive this part as sender and null as event arguments.
            if (OnExternalBlockingChanged != null)
            {
                OnExternalBlockingChanged(this, null);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801")]
        public void WriteToContainer(AtgContainer configContainer)
        {
            //eingänge wegspeichern
            WriteDigitalInputsToContainer(configContainer);
            // Runs after the digital inputs are written, so GetInputAddrForFct can use the
            // addresses that step produced.
            foreach (var fct in AllAvailableFunctions)
            {
                WriteFunctionToContainer(fct, configContainer);
            }

            WriteSimulationForDigitalInputsToContainer(configContainer, AllAvailableFunctions);
        }

        protected virtual void WriteFunctionToContainer(T fct, AtgContainer configContainer)
        {
            var container = configContainer.GetBlock<Function>(fct.BlockAddress);
            container.Funcid = fct.FunctionId;
            // Commandid holds the same value as Funcid, as a ushort; ReadFunctionFromContainer
            // accepts either this value or 0.
            container.Commandid = (ushort)fct.FunctionId;
            // A function not added to the digital inputs gets the zero address, which
            // CheckBlockAddress treats as unassigned.
            container.Datasource = fct.AddToDigitalIn ? GetInputAddrForFct(fct): new BlockAddress(0, 0, 0);
        }

        protected virtual void ReadFunctionFromContainer(T fct, AtgContainer configContainer)
        {
            var container = configContainer.GetBlock<Function>(fct.BlockAddress);
            // When checkInactive returns true, both checks are skipped and any block contents are
            // accepted.
            if (!ProfileHelper.checkInactive())
            {
                // FunctionId.OFF and CommandId 0 are accepted as empty blocks; any other mismatch
                // means the block belongs to a different function and the read is aborted.
                if (container.Funcid != fct.FunctionId && container.Funcid != FunctionId.OFF)
                {
                    throw new ProfileConstandException("Function.Funcid");
                }
                if (container.Commandid != (int)fct.FunctionId && container.Commandid != 0)
                {
                    throw new ProfileConstandException("Function.Commandid");
                }
            }
            // Runs on every read that passes the checks, including a zero address, so the derived
            // class must handle unassigned functions.
            SetInputAddrForFct(fct, container.Datasource);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801")]
        public void ReadFromContainer(AtgContainer configContainer)
        {
            //eingänge mit lesen
            ReadDigitalInputsFromContainer(configContainer);
            // Simulation data is read before the functions, unlike WriteToContainer, which writes
            // it after them.
            ReadSimulationFromContainer(configContainer, AllAvailableFunctions);
            foreach (var fct in AllAvailableFunctions)
            {
                ReadFunctionFromContainer(fct, configContainer);
                // Makes the loaded values the baseline for HasChanged; if a later function throws,
                // the ones already read keep their new baselines and the rest keep their old ones.
                fct.SetOriginals();
            }
        }

        public bool HasChanges
        {
            get => _hasChanges; protected set
            {
                // Raises the notification only when the value really changes, so recomputing it
                // after every function edit does not flood listeners.
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(nameof(HasChanges));
                }
            }
        }

        [Important]
        [DisplayName("!" + nameof(LblLine1))]
        [Group("DigitalIn")]
        [Order(10)]
        public virtual string Line1 => nameof(Line1);

        [Important]
        [DisplayName("!" + nameof(LblLine2))]
        [Group("DigitalIn")]
        [Order(20)]
        [Visible(false)]
        public virtual string Line2 => nameof(Line2);

        /// <summary>
        /// Both labels are empty unless a derived class overrides them.
        /// </summary>
        public virtual string LblLine1 => string.Empty;

        public virtual string LblLine2 => string.Empty;

        /// <summary>
        /// All three column flags default to true; derived classes override them to hide columns.
        /// </summary>
        public virtual bool ShowCol3 => true;

        public virtual bool ShowCol4 => true;

        public virtual bool ShowCol5 => true;

        protected virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            return new List<ReportItem>();
        }

        public virtual void HideLimitLevelMultiplier()
        {
        }

        public AbstractConfigProfile Profile { get => _profile; set => _profile = value; }
    }
}
