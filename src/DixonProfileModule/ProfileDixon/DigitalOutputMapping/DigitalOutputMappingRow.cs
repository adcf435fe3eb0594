/*
 * A view model for one digital output pin. It holds the pin's user label, its circuit mode and a
 * list of data-source objects that may drive the output, and it tracks edits to them.
 * WriteToContainer turns that state into widget metadata in a BsonDocument and into blocks of an
 * AtgContainer. ReadFromContainer restores it from the same places and then resets the change
 * baseline. Construction maps the pin to a logic-block tag, seeds the circuit modes and records
 * the starting values, in that order, so a fresh row starts with HasChanges false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterface.Extensions;
using CommonUIInterfaces.I18n;
using CommonDAVFramework.ViewModel;
using DixonProfileModule.Common;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using ProfileHelper = WendyProfileModule.ProfileHelper;
using CommonServiceLocator;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    [I18N("TorvoZo")]
    public class DigitalOutputMappingRow : BindableBase
    {
        /// <summary>
        /// Static, so every row shares this address; GetDoBlockDataSource reads the SystemStatus
        /// block at it.
        /// </summary>
        protected static BlockAddress baSystemState = new BlockAddress(25, 1, 0);

        protected ChangeDetector<DigitalOutputMappingRow> _changeDetector;
        private readonly Ii18nManager _i18nManager;
        /// <summary>
        /// Becomes the Tag of the LogicBlock that WriteToContainer requests; pins with no case in
        /// the constructor's switch leave it 0.
        /// </summary>
        private readonly ushort tag;
        bool _checkResultsAvailable;
        public IValueListViewModel ValueListViewModel { get; private set; }
        /// <summary>
        /// Raised when PossiblyImpactingDataSourceObjects is replaced and when any item's
        /// ShouldAffectDo changes.
        /// </summary>
        public event Action CrossedChannelsBypassAffCok_Changed;

        public DigitalOutputMappingRow(byte outputPin, string outputUserDefinedWidgetLabel, byte defaultAssociatedChannel, DigitalOutputType type, BlockAddress bypassAddress, bool isEditable = true)
        {
            // Resolved through ServiceLocator.Current, so a locator must be configured before any
            // row is built.
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            OutputPin = outputPin;
            // Only pins 1, 2, 4 and 5 get a tag; pin 3, for example, keeps the default 0.
            switch (OutputPin)
            {
                case 1:
                    tag = 177;
                    break;
                case 2:
                    tag = 178;
                    break;
                case 4:
                    tag = 180;
                    break;
                case 5:
                    tag = 181;
                    break;

            }
            OutputUserDefinedWidgetLabel = outputUserDefinedWidgetLabel;
            DefaultAssociatedChannel = defaultAssociatedChannel;
            IsEditable = isEditable;
            OutputType = type;

            BypassAddress = bypassAddress;

            // The change detector is created last so its snapshot already holds the label and the
            // default OPEN mode.
            InitNameListView();
            SetDefaultValues();
            InitChangeDetector();

        }

        private void InitNameListView()
        {
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "Name";
            // A weak subscription, filtered to the CheckLevel property only.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, CheckLevel_PropertyChanged, "CheckLevel");
        }

        private void CheckLevel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any nonzero CheckLevel, positive or negative, counts as results being available.
            CheckResultsAvailable = ValueListViewModel.CheckLevel != 0;
        }

        public bool CheckResultsAvailable
        {
            get
            {
                return _checkResultsAvailable;
            }
            set
            {
                _checkResultsAvailable = value;
                RaisePropertyChanged(nameof(CheckResultsAvailable));
            }
        }

        void SetDefaultValues()
        {
            AvailableCircuitModes.Add(new CircuitModeI18NWrapper(CircuitMode.OPEN, "TorvoZo"));
            AvailableCircuitModes.Add(new CircuitModeI18NWrapper(CircuitMode.CLOSED, "TorvoZo"));

            // OPEN is added first, so it is the default mode until a read replaces it.
            SelectedCircuitMode = AvailableCircuitModes.FirstOrDefault();
        }






        private ObservableCollection<PossiblyImpactingDataSourceObject> _possiblyImpactingDataSourceObjects = new ObservableCollection<PossiblyImpactingDataSourceObject>();
        private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();
        private CircuitModeI18NWrapper _selectedcircuitMode;

        /// <summary>
        /// For pin 4 this gives "DO 4: ".
        /// </summary>
        public string DoNamePrefix
        {
            get { return $"DO {OutputPin}: "; }
        }

        public BlockAddress BypassAddress { get; }
        public byte OutputPin { get; private set; }

        public DigitalOutputType OutputType { get; private set; }

        public byte DefaultAssociatedChannel { get; }


        public bool IsEditable { get; }

        /// <summary>
        /// The Group name matches the Groupfilter set in InitNameListView, which ties this property
        /// to that value-list view model.
        /// </summary>
        [Cardinality(64, "ascii")]
        [Group("Name")]
        public string OutputUserDefinedWidgetLabel
        {
            get
            {
                return _outputUserDefinedWidgetLabel;
            }
            set
            {
                _outputUserDefinedWidgetLabel = value;
                RaisePropertyChanged(nameof(OutputUserDefinedWidgetLabel));
            }
        }

        public ObservableCollection<PossiblyImpactingDataSourceObject> PossiblyImpactingDataSourceObjects
        {
            get
            {
                return _possiblyImpactingDataSourceObjects;
            }
            // Replacing the collection raises the crossed-channel event and subscribes to every
            // item in the new collection. The empty property name means the handler receives all
            // property changes.
            set
            {
                _possiblyImpactingDataSourceObjects = value;
                RaisePropertyChanged(nameof(PossiblyImpactingDataSourceObjects));

                CrossedChannelsBypassAffCok_Changed?.Invoke();

                foreach (PossiblyImpactingDataSourceObject i in _possiblyImpactingDataSourceObjects)
                {
                    PropertyChangedEventManager.AddHandler(i, PossiblyImpactingDataSourceObject_Changed, "");
                }
            }
        }


        /// <summary>
        /// Binds the choice to AvailableCircuitModes and shows each entry through its DisplayName.
        /// </summary>
        [Selection(nameof(AvailableCircuitModes), nameof(CircuitModeI18NWrapper.DisplayName))]
        public CircuitModeI18NWrapper SelectedCircuitMode
        {
            get
            {
                return _selectedcircuitMode;
            }
            set
            {
                _selectedcircuitMode = value;
                RaisePropertyChanged(nameof(SelectedCircuitMode));
            }
        }

        public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitModes
        {
            get { return _availableCircuitMode; }
            private set
            {
                _availableCircuitMode = value;
                RaisePropertyChanged(nameof(AvailableCircuitModes));
            }
        }



        private string DoWidgetPathPrefix
        {
            // For pin 2 this gives "GUI.Global.DigitalOut2"; every widget and flag key of this row
            // starts with it.
            get { return "GUI.Global.DigitalOut" + OutputPin.ToString(); }
        }



        /// <summary>
        /// Writes the header widget first, then one of three layouts. A COK output gets a single
        /// flag. A normal output with no selected sources gets a "no sources" flag. Otherwise a
        /// logic block combines the selected sources and drives the output.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer container, BsonDocument bson)
        {
            // Only the sources the user ticked; the loop further down still writes every source.
            List<PossiblyImpactingDataSourceObject> pidsos = PossiblyImpactingDataSourceObjects.Where(x => x.ShouldAffectDo).ToList();

            WriteDoWidgetHeader(bson);


            // COK outputs stop here. Only the first selected source becomes flag 1, reading the DO
            // state. No DigitalOut block and no per-source booleans are written.
            if (OutputType == DigitalOutputType.COK)
            {
                PossiblyImpactingDataSourceObject pido = pidsos.FirstOrDefault();
                if (pido != null)
                {
                    WriteAdditionalFlag(bson, 1, GetDoBlockDataSource(), pido.DisplayKey, pido.DisplayParams);
                }

                return;
            }


            // Unticked sources are written too, so ReadFromContainer can restore false as well as
            // true for each one.
            foreach (var item in PossiblyImpactingDataSourceObjects)
            {
                bson.SetElement(GetBsonPath(item), item.ShouldAffectDo);
            }

            DigitalOut dout = container.GetBlock<DigitalOut>(8, OutputPin);
            // SelectedCircuitMode must be non-null here, or this dereference throws.
            dout.Circuitmode = SelectedCircuitMode.EnumEntry;
            dout.Enablebypass = true;
            dout.Bypassfct = BypassAddress;

            



            // With nothing selected, flag 1 shows the DO state under the lblNoSourcesConfigured
            // key.
            if (pidsos.Count() == 0)
            {

                WriteAdditionalFlag(bson, 1, GetDoBlockDataSource(), "lblNoSourcesConfigured");

            }
            else
            {
                // The block is tagged with this row's pin-specific tag.
                LogicBlock lblk = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 1, x => x.Tag = this.tag).First();



                // One counter serves as both the logic input slot and the flag number. With two
                // sources, slots 0 and 1 get flags 0 and 1, and Nofusedinputs ends as 2.
                ushort inputLogicBlkInputIdx = 0;
                foreach (PossiblyImpactingDataSourceObject item in pidsos)
                {
                    // The item's type picks the alarm source that feeds the slot: AlertSource for
                    // Alert, DangerSource for Danger.
                    if (item.DigitalOutputType == DigitalOutputType.Alert)
                    {
                        lblk.Input[inputLogicBlkInputIdx] = item.AlarmSubpart.AlertSource;
                    }
                    else if (item.DigitalOutputType == DigitalOutputType.Danger)
                    {
                        lblk.Input[inputLogicBlkInputIdx] = item.AlarmSubpart.DangerSource;
                    }


                    // The flag reads that logic block input, so the widget shows each source's own
                    // state.
                    BlockDataSource lblkInputNBDS = Common.LogicBlockDataSourceHelper.CreateLogicInputNBDS(lblk.Index, inputLogicBlkInputIdx);

                    WriteAdditionalFlag(bson, inputLogicBlkInputIdx, lblkInputNBDS, item.DisplayKey, item.DisplayParams);
                    inputLogicBlkInputIdx++;
                }

                // After the loop the counter equals the number of selected sources.
                lblk.Nofusedinputs = inputLogicBlkInputIdx;
                lblk.Type = 1;

                // The output now follows value 1 of the logic block rather than any single source.
                dout.Datasource = lblk.Address.GetValueAddr(1);


                // One log event is attached to the output's data source, with BSON entries for
                // this pin's on and off event ids.
                BlockAddress logEvent = Common.LogEvtHelper.AddLogEvt(container, dout.Datasource);
                Common.LogEvtHelper.AddLogEvt(bson, logEvent, 3, LogChannelType.NA, Common.LogEvtHelper.GetEventIdDoOn(OutputPin), 1, 0);
                Common.LogEvtHelper.AddLogEvt(bson, logEvent, 3, LogChannelType.NA, Common.LogEvtHelper.GetEventIdDoOff(OutputPin), 2, 0);

            }


        }


        /// <summary>
        /// Builds the data source for this pin's logic-on state from the shared SystemStatus block.
        /// </summary>
        private BlockDataSource GetDoBlockDataSource()
        {
            DigitalOutStateConst cnst = new DigitalOutStateConst();
            BlockAddress ba = baSystemState;
            // Pins are 1-based and the status array is 0-based, so pin 1 reads element 0. The flag
            // is true while the STATUS_DIG_OUT_LOGIC_ON bit of the status is set.
            return BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba, blk => blk._DigitalOutStatus[OutputPin - 1], sizeof(ushort), cnst.STATUS_DIG_OUT_LOGIC_ON);
        }

        /// <summary>
        /// The head flag is blue when the output is on and gray when it is off. It reads the same
        /// status as GetDoBlockDataSource and stays visible at all times.
        /// </summary>
        public virtual void WriteDoWidgetHeader(BsonDocument bson)
        {
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, DoWidgetPathPrefix, 1, GuiWidgetOrder.DIGITAL_OUTPUT_FLAGS, "lblDO_CustomName", OutputPin.ToString(), OutputUserDefinedWidgetLabel);
            bson.SetElement(DoWidgetPathPrefix + ".HeadFlag.TrueColor.C", "Blue");
            bson.SetElement(DoWidgetPathPrefix + ".HeadFlag.FalseColor.C", "Gray");
            bson.SetElement(DoWidgetPathPrefix + ".HeadFlag.State.DS", GetDoBlockDataSource());
            bson.SetElement(DoWidgetPathPrefix + ".HeadFlag.StateAlwaysVisible.C", true);

        }

        /// <summary>
        /// Writes one flag under the row's widget prefix: its state source, name key, optional name
        /// parameters, colors and an order equal to flagNumber.
        /// </summary>
        void WriteAdditionalFlag(BsonDocument bson, uint flagNumber, BlockDataSource bds, string displayKey, string[] displayNameParams = null)
        {
            string flagNumberStr = flagNumber.ToString();
            bson.SetElement(DoWidgetPathPrefix + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNumberStr) + ".DS", bds);

            bson.SetElement(DoWidgetPathPrefix + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumberStr) + ".TT", displayKey);


            if (displayNameParams != null)
            {
                for (int i = 0; i < displayNameParams.Length; i++)
                {

                    // Null parameters are skipped but keep their index. For ["a", null, "c"] only
                    // TTP0 and TTP2 are written.
                    if (displayNameParams[i] != null)
                    {

                        bson.SetElement(DoWidgetPathPrefix + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNumberStr) + ".TTP" + i.ToString(), displayNameParams[i]);
                    }

                }
            }

            bson.SetElement(DoWidgetPathPrefix + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNumberStr) + ".C", "Blue");
            bson.SetElement(DoWidgetPathPrefix + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNumberStr) + ".C", "Gray");
            bson.SetElement(DoWidgetPathPrefix + UIMetaDataFlagsWidgetPaths.FLAG_ORDER(flagNumberStr) + ".C", flagNumber);
        }

        /// <summary>
        /// Loads the label for every output type. COK outputs skip the block and source handling
        /// but still reset the change baseline.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer container)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);

            // When the metadata has no stored label, the output type's name is used as the label.
            OutputUserDefinedWidgetLabel = statusMetaData.GetElementValueOrFallback<string>(DoWidgetPathPrefix + ".Name.TTP1", OutputType.ToString());

            if (OutputType != DigitalOutputType.COK)
            {

                var blk = container.GetBlock<DigitalOut>(8, OutputPin);
                // Becomes null if no available mode matches the block's value.
                SelectedCircuitMode = AvailableCircuitModes.FirstOrDefault(c => c.EnumEntry == blk.Circuitmode);

                try
                {
                    // Probes the first source's key with the non-fallback getter. If the key is
                    // absent, or the collection is null so First throws, the method returns early
                    // and skips the load, the bypass check and SetOriginals. An empty collection
                    // skips the probe.
                    if (PossiblyImpactingDataSourceObjects == null || PossiblyImpactingDataSourceObjects.Count > 0)
                    {
                        bool exceptDummy = statusMetaData.GetElementValue<bool>(GetBsonPath(PossiblyImpactingDataSourceObjects.First()));
                    }
                }
                catch (Exception)
                {
                    return;
                }

                foreach (var item in PossiblyImpactingDataSourceObjects)
                {
                    // Unsubscribing while loading keeps the read from setting HasChanges or
                    // raising CrossedChannelsBypassAffCok_Changed; the handler is added back right
                    // after.
                    PropertyChangedEventManager.RemoveHandler(item, PossiblyImpactingDataSourceObject_Changed, "");

                    item.ShouldAffectDo = statusMetaData.GetElementValueOrFallback(GetBsonPath(item), false);


                    PropertyChangedEventManager.AddHandler(item, PossiblyImpactingDataSourceObject_Changed, "");

                }


                // The bypass address is checked only when checkInactive returns false. A mismatch
                // with the constructor's BypassAddress throws ProfileConstandException.
                if (!ProfileHelper.checkInactive())
                {
                    if (blk.Bypassfct != BypassAddress)
                        throw new ProfileConstandException("digitalOut.Bypassfct");
                }
            }





            // Makes the loaded values the new baseline, so HasChanges reflects edits made after
            // this read.
            _changeDetector.SetOriginals();
        }

        private string GetBsonPath(PossiblyImpactingDataSourceObject item)
        {
            BlockAddress blockAddress = item.DigitalOutputType == DigitalOutputType.Alert ? item.AlarmSubpart.AlertSource : item.AlarmSubpart.DangerSource;
            return $"DigOutMapping.{item.DigitalOutputType}.{OutputPin}.{blockAddress.Component}.{blockAddress.Index}.{blockAddress.Valueid}";
        }

        private void PossiblyImpactingDataSourceObject_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Only ShouldAffectDo counts; the other item properties change nothing here.
            if (e.PropertyName == nameof(PossiblyImpactingDataSourceObject.ShouldAffectDo))
            {
                CrossedChannelsBypassAffCok_Changed?.Invoke();
                HasChanges = true;
            }
        }

        /// <summary>
        /// Tracks only the label and the circuit mode. ShouldAffectDo changes set HasChanges
        /// directly through PossiblyImpactingDataSourceObject_Changed.
        /// </summary>
        protected void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DigitalOutputMappingRow>(this)
            {
                SetHasChanges = x => HasChanges = x
            };

            _changeDetector.Add(x => x.OutputUserDefinedWidgetLabel);
            _changeDetector.Add(x => x.SelectedCircuitMode);


            _changeDetector.SetOriginals();
        }
        private string _outputUserDefinedWidgetLabel;
        private bool _hasChanges;

        public bool HasChanges
        {
            get { return _hasChanges; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set { _hasChanges = value; RaisePropertyChanged(nameof(HasChanges)); }
        }

    }
}
