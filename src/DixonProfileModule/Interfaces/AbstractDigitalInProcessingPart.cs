/*
 * Base for a profile part that maps a collection of function items onto digital inputs and writes
 * or reads them as Function blocks in an AtgContainer. Subclasses supply the function list and
 * each function's input address. The base subscribes to every item, derives HasChanges from their
 * HasChanged flags and offers a sorted, filtered view for the UI. WriteToContainer writes subclass
 * input data, then each function block, then simulation data; ReadFromContainer reads input and
 * simulation data first, then each function, resetting its originals. Functions using Modbus also
 * get a software input block and an OPC command entry in the status meta data.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon;
using Prism.Mvvm;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;
using CommonAdministrativeInterface.Reporting;

namespace DixonProfileModule.Interfaces
{
    public abstract class AbstractDigitalInProcessingPart<T> : BindableBase, IProfilePart where T : IDixonFunctionProperty
    {
        private ObservableCollection<T> _allAvailableFunctions;

        /// <summary>
        /// Runs the abstract CreateAllAvailableFunctions before the derived constructor body, so
        /// that override must work without fields the derived constructor sets.
        /// </summary>
        protected AbstractDigitalInProcessingPart()
        {
            UpdateAvailableFunctions();
        }

        /// <summary>
        /// Handlers are removed from the old items before the list is replaced, so items no longer
        /// held stop driving HasChanges or the Line notifications of this part.
        /// </summary>
        protected void UpdateAvailableFunctions()
        {
            if (_allAvailableFunctions != null)
            {
                foreach (var item in _allAvailableFunctions)
                {
                    item.PropertyChanged -= Fct_PropertyChanged;
                }
            }

            _allAvailableFunctions = CreateAllAvailableFunctions();
            foreach (var item in _allAvailableFunctions)
            {
                item.PropertyChanged += Fct_PropertyChanged;
            }
            // The view is rebuilt over the new list, sorted by UiOrder and limited by
            // CustomerFilter to items with AddToDigitalIn set.
            AllAvailableFunctionsFilter = CollectionViewSource.GetDefaultView(_allAvailableFunctions);
            AllAvailableFunctionsFilter.SortDescriptions.Add(new SortDescription("UiOrder", ListSortDirection.Ascending));
            AllAvailableFunctionsFilter.Filter = CustomerFilter;
        }

        protected abstract ObservableCollection<T> CreateAllAvailableFunctions();

        protected abstract BlockAddress GetInputAddrForFct(T fct);

        protected abstract void SetInputAddrForFct(T fct, BlockAddress addr);

        protected abstract void WriteDigitalInputsToContainer(AtgContainer configContainer);

        protected abstract void ReadDigitalInputsFromContainer(AtgContainer configContainer);

        protected void Fct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Any item's HasChanged recomputes the aggregate: with three functions of which one
            // has HasChanged true, HasChanges becomes true, and it turns false only when none do.
            if (e.PropertyName == "HasChanged")
            {
                HasChanges = _allAvailableFunctions.Any(x => x.HasChanged);
            }
            else if (e.PropertyName.StartsWith("UseDin"))
            {
                // A change to any property whose name starts with UseDin re-raises Line1 and Line2
                // so bindings to them refresh.
                RaisePropertyChanged("Line1");
                RaisePropertyChanged("Line2");
            }

        }

        /// <summary>
        /// True only when the event's Datasource slot, indexed via EventIdHelper, holds an address
        /// other than (0, 0, 0), which is the value written for functions not added to the digital
        /// inputs.
        /// </summary>
        protected bool CheckBlockAddress(PelraVia.GeneratedCode.DataCaptureEvt dataCaptureEvt, uint eventId)
        {
            var address = dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex(eventId)];
            return address != null && address != new BlockAddress(0, 0, 0);
        }

        public ObservableCollection<T> AllAvailableFunctions
        {
            get
            {
                return _allAvailableFunctions;
            }
        }

        public ICollectionView AllAvailableFunctionsFilter { get; private set; }

        private bool CustomerFilter(object item)
        {
            return (item as IFunctionProperty).AddToDigitalIn;
        }

        protected virtual Func<object, FrameworkElement> CreateView()
        {
            return x => new DixonMonitorDigitalInputView()
            {
                DataContext = this
            };
        }

        /// <summary>
        /// Address of the SoftwareInputActivate block whose _Values entries
        /// GetSoftwareInputActivateBDS points at.
        /// </summary>
        readonly protected BlockAddress ba_SoftwareInputActivate = new BlockAddress(60, 1, 0);


        protected ProfileConfigGroup myConfigGroup;
        protected ProfileConfigGroup MyConfigGroup
        {
            get
            {
                // Created once on first access; CreateView supplies a delegate that builds a new
                // view bound to this part each time it is called.
                if (myConfigGroup == null)
                {
                    myConfigGroup = new I18nProfileConfigGroup("TorvoZo", "lblDigitalInputs", CreateView(), null,
                                                               new DavGroupSummary(this, ".*") { Column = OverviewColumn.Input, Type = GroupType.DigitalInput }, GetReportItems);
                }
                return myConfigGroup;
            }
        }


        private System.Collections.Generic.IEnumerable<ProfileConfigGroup> _configGroups;
        protected virtual System.Collections.Generic.IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new System.Collections.Generic.List<ProfileConfigGroup> { MyConfigGroup };
        }

        public System.Collections.Generic.IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Computed once on first access, so overrides of CreateConfigGroups that add
                // groups run only then.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        bool _hasChanges;

        /// <summary>
        /// Empty hooks; WriteToContainer calls the write hook after all function blocks are
        /// written, while ReadFromContainer calls the read hook before any function block is read.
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
            if (OnExternalBlockingChanged != null)
            {
                // Raised with null event args, so handlers must not read them.
                OnExternalBlockingChanged(this, null);
            }
        }

        public void WriteToContainer(AtgContainer configContainer)
        {
            WriteDigitalInputsToContainer(configContainer);

            foreach (var fct in AllAvailableFunctions)
            {
                this.WriteFunctionToContainer(fct, configContainer);
            }
            WriteSimulationForDigitalInputsToContainer(configContainer, AllAvailableFunctions);
        }

        protected virtual void WriteFunctionToContainer(T fct, AtgContainer configContainer)
        {
            var function =
                configContainer.GetBlock<PelraVia.GeneratedCode.Function>(fct.BlockAddress);
            // Commandid carries the same function id narrowed to ushort, which
            // ReadFunctionFromContainer compares back as int.
            function.Funcid = fct.FunctionId;
            function.Commandid = (ushort)fct.FunctionId;
            // The event trigger (DI_AS_TRIGGER) always keeps its existing Datasource. GetInputAddrForFct is still
            // called for it, since overrides may depend on it being invoked.
            if (fct.FunctionId != PelraVia.GeneratedCode.FunctionId.DI_AS_TRIGGER)
                function.Datasource = fct.AddToDigitalIn ? GetInputAddrForFct(fct) : new BlockAddress(0, 0, 0);
            else
                GetInputAddrForFct(fct);

            // Only DixonMonitorFunctionProperty items with UseModbus set get a software input;
            // other items end after the Function block is written.
            var dmfp = fct as DixonMonitorFunctionProperty;
            if (dmfp != null && dmfp.UseModbus)
            {
                // The simulation channel picks both the software input block index under number 59
                // and the Valueid put into its address, which then becomes the simulation block's
                // Datasource.
                byte index = SimChannelConverter.SimChannelToSoftwareInputIndex(dmfp.SimItem.Channel);
                var softwareInput =
                    configContainer.GetBlock<PelraVia.GeneratedCode.SoftwareInput>((byte)59, index);
                softwareInput.Identifier = index;
                softwareInput.Rangemin = 0;
                softwareInput.Rangemax = 1;
                var softwareInputAddr = softwareInput.Address;
                softwareInputAddr.Valueid = (short)SimChannelConverter.SimChannelToSoftwareInputValueType(dmfp.SimItem.Channel);

                dmfp.SimItem.MySimulatioBlock.Datasource = softwareInputAddr;
                dmfp.SimItem.InputChannelNames = new System.Collections.Generic.List<string>() { "Modbus/OPC UA" };

                var bson = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
                var bds = GetSoftwareInputActivateBDS(softwareInputAddr, index);
                // Valueids other than 1 or 2 give no data source, so the status meta data is left
                // untouched for that function.
                if (bds == null)
                    return;
                SoftwareSwitchManager.WriteSoftwareSwitchOpcCommandToMetaData(dmfp, bson, bds);
                WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, bson);
            }
        }

        protected virtual BsonParser.BlockDataSource GetSoftwareInputActivateBDS(BlockAddress mod, int index)
        {
            // index is 1-based, so software input 3 reads _Values[2]; Valueid 1 adds the extra
            // arguments 4 and 1u, while Valueid 2 passes none.
            if (mod.Valueid == 1)
            {
                return PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SoftwareInputActivate, int>(
                    ba_SoftwareInputActivate, x => x._Values[index - 1], 4, 1u);
            }
            else if (mod.Valueid == 2)
            {
                return PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SoftwareInputActivate, int>(
                    ba_SoftwareInputActivate, x => x._Values[index - 1], null, null);
            }

            return null;
        }

        protected virtual void ReadFunctionFromContainer(T fct, AtgContainer configContainer)
        {
            var function =
            configContainer.GetBlock<PelraVia.GeneratedCode.Function>(fct.BlockAddress);
            // When checkInactive returns true, the id checks are skipped but the input address is
            // still taken over.
            if (!WendyProfileModule.ProfileHelper.checkInactive())
            {
                // A block holding the expected id or OFF is accepted; any other id throws, checked
                // first for Funcid, then for Commandid.
                if (function.Funcid != fct.FunctionId && function.Funcid != PelraVia.GeneratedCode.FunctionId.OFF)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Function.Funcid");
                }

                if (function.Commandid != (int)fct.FunctionId && function.Commandid != (int)PelraVia.GeneratedCode.FunctionId.OFF)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Function.Commandid");
                }
            }

            // Hands the stored Datasource to the subclass, including (0, 0, 0) for an unassigned
            // function.
            SetInputAddrForFct(fct, function.Datasource);
        }

        public void ReadFromContainer(AtgContainer configContainer)
        {
            ReadDigitalInputsFromContainer(configContainer);
            ReadSimulationFromContainer(configContainer, AllAvailableFunctions);


            foreach (var fct in AllAvailableFunctions)
            {
                ReadFunctionFromContainer(fct, configContainer);
                // Calling SetOriginals right after each read makes the loaded values the baseline
                // for HasChanged.
                fct.SetOriginals();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changes.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            protected set
            {
                // Raises a change notification only when the value actually differs.
                if (_hasChanges != value)
                {
                    SetProperty(ref _hasChanges, value);
                }
            }
        }

        /// <summary>
        /// Line1 and Line2 return fixed strings here; Fct_PropertyChanged re-raises them on UseDin
        /// changes so overrides can return computed text, and Line2 is hidden by default.
        /// </summary>
        [Group("DigitalIn")]
        [DisplayName("!LblLine1")]
        [Order(10)]
        [Important(true)]
        public virtual string Line1
        {
            get
            {
                return "Line1";
            }
        }

        [Group("DigitalIn")]
        [DisplayName("!LblLine2")]
        [Order(20)]
        [Important(true)]
        [Visible(false)]
        public virtual string Line2
        {
            get
            {
                return "Line2";
            }
        }

        /// <summary>
        /// Label and column defaults for the view are empty labels with all four columns shown;
        /// subclasses override them to change this.
        /// </summary>
        public virtual string LblLine1
        {
            get
            {
                return "";
            }
        }

        public virtual string LblLine2
        {
            get
            {
                return "";
            }
        }

        public virtual bool ShowCol3
        {
            get
            {
                return true;
            }
        }

        public virtual bool ShowCol4
        {
            get
            {
                return true;
            }
        }

        public virtual bool ShowCol5
        {
            get
            {
                return true;
            }
        }

        public virtual bool ShowCol6
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// The default report has no items; this method is handed to MyConfigGroup as a delegate,
        /// so overrides fill that group's report.
        /// </summary>
        protected virtual System.Collections.Generic.List<ReportItem> GetReportItems(int hierarchie)
        {
            System.Collections.Generic.List<ReportItem> result = new System.Collections.Generic.List<ReportItem>();
            return result;
        }

        public virtual void HideLimitLevelMultiplier()
        {
        }

        AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }

        public abstract bool IsExternalBlockingSelected( int channelNo= -1);
    }
}
