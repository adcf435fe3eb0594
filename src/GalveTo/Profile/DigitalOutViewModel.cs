/*
 * Models a feeder's digital outputs as sixteen objects by default: six board outputs numbered 1 to
 * 6 and ten Modbus outputs numbered 7 to 16. It listens to their property changes and to the
 * feeder measurements, and uses them to keep the change flag, the C-OK flag, the validation
 * messages and the config group check level up to date. WriteToContainer stores each output's
 * settings in an AtgContainer, builds chained OR logic blocks for each input channel 1 to 4, and
 * sets or clears that channel's display LEDs. ReadFromContainer loads the settings back and checks
 * that the stored logic blocks match the same layout. GetReportItems turns the current settings
 * into report rows.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    /// <summary>
    /// The I18N attribute and the "GalveTo" resource dictionary used below share the same key.
    /// </summary>
    [I18N("GalveTo")]
    public class DigitalOutViewModel : BindableBase
    {
        /// <summary>
        /// These are the feeder's measurement channels. Every output is built from an array taken
        /// from them, and InitOutputs subscribes to each item so that a change revalidates the
        /// outputs.
        /// </summary>
        protected IEnumerable<IScalarMeasurement> _feederMeasurements;
        /// <summary>
        /// This address is created once in InitBlockAddresses. Every LED output cleared by
        /// DeleteLedSettings gets this same instance as its data source.
        /// </summary>
        private BlockAddress _ba_NoDataSource;
        /// <summary>
        /// The manager is resolved through the service locator when the field is initialized,
        /// before the constructor body runs. Name and GetReportItems read their labels through it.
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        /// <summary>
        /// Starts as true, but the constructor overwrites it straight away through
        /// FeederDI_OnExternalBlockingChanged.
        /// </summary>
        private bool _bypassAffectsChannelOkAvailable = true;

        /// <summary>
        /// Kontruktor mit allen erforderlichen Parametern
        /// </summary>
        /// <param name="_feederMeasurements">Messkanäle auf dem Feeder</param>
        /// <param name="_feederDI">DigitalIn des Feeders</param>
        /// <param name="cjcViewModel">CJC-Einstellungen des Feeders</param>
        public DigitalOutViewModel(IEnumerable<IScalarMeasurement> _feederMeasurements, TempProcDigitalInViewModel _feederDI, TempProcCJCViewModel cjcViewModel)
        {
            // The CJC view model must be set before InitOutputs, because
            // GetDigitalOutputDataObjects passes it to each board output.
            feederCjcViewModel = cjcViewModel;
            feederDI = _feederDI;
            // The handler is subscribed first and then called once by hand, so the property
            // matches the DigitalIn card's current state right away and not only after the next
            // event.
            feederDI.OnExternalBlockingChanged += FeederDI_OnExternalBlockingChanged;
            FeederDI_OnExternalBlockingChanged();
            // This must come before InitOutputs, because both factory methods enumerate
            // _feederMeasurements.
            this._feederMeasurements = _feederMeasurements;
            //Block Addresses werden hier nur einmalig für alle DigitalOutDataObjects erzeugt
            InitBlockAddresses();
            // Builds _outputs and registers Item_PropertyChanged on every measurement and output.
            InitOutputs();
            // Set on the field directly, so no change notification is raised during construction.
            _cOKSelected = false;
            // Runs last, so the detector's original value for LimitSuppressionEnabled is the value
            // after construction.
            InitChangeDetector();
        }

        /// <summary>
        /// Both parameters are optional so the constructor can call this method without arguments,
        /// while it still fits the event signature. The result of IsExternalBlockingSelected(-1) is
        /// taken unchanged.
        /// </summary>
        private void FeederDI_OnExternalBlockingChanged(object sender = null, EventArgs e = null)
        {
            BypassAffectsChannelOkAvailable = feederDI.IsExternalBlockingSelected(-1);
        }

        /// <summary>
        /// Tells the view whether the bypass option that affects C-OK can be offered. The setter
        /// raises PropertyChanged on every assignment, even when the value stays the same.
        /// </summary>
        public bool BypassAffectsChannelOkAvailable
        {
            get { return _bypassAffectsChannelOkAvailable; }
            set
            {
                // No equality check is made, so bindings are notified on every call from
                // FeederDI_OnExternalBlockingChanged.
                _bypassAffectsChannelOkAvailable = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Block Addresses helper
        /// </summary>
        private void InitBlockAddresses()
        {
            // Built once here and then shared by every DeleteLedSettings call, rather than created
            // again for each LED output.
            _ba_NoDataSource = new BlockAddress(0, 0, 0);
        }

        /// <summary>
        /// Erzeugt die 6 DigitalOutDataObjects der Leiterkarte und die 10 Modbus-DigitalOutDataObjects und weist sie _outputs zu.
        /// Setzt den EventHandler für die Messkanäle und alle DigitalOutDataObjects.
        /// </summary>
        private void InitOutputs()
        {
            // Board outputs come first and Modbus outputs second. This order decides the order of
            // logic block inputs, validation messages and report rows.
            List<DigitalOutDataObject> feederDataObjects = GetDigitalOutputDataObjects();
            List<DigitalOutDataObject> modbusDataObjects = GetDigitalOutputModbusDataObjects();
            // Concat over two lists that are kept and never changed yields the same object
            // instances on each enumeration, so subscriptions and later lookups refer to the same
            // outputs.
            _outputs = feederDataObjects.Concat(modbusDataObjects);
            // Für alle verfügbaren Messkanäle eigenen PropertyChangedEventHandler anmelden 

            //Item_PropertyChanged ist der EventHandler für die eigenen DigitalOutMessObjects
            //INotifyPropertyChanged wird genutzt, um die Veränderungen der Selektoren zu komunizieren.
            //Dadurch können alle DigitalOutDataObjects ihre Selektion-Optionen immer aktualisieren.
            foreach (IScalarMeasurement item in this._feederMeasurements) PropertyChangedEventManager.AddHandler(item, Item_PropertyChanged, "");
            // With an empty property name, PropertyChangedEventManager delivers every property
            // change of the source. The weak event pattern means these subscriptions do not keep
            // the outputs or measurements alive.
            foreach (DigitalOutDataObject item in this._outputs) PropertyChangedEventManager.AddHandler(item, Item_PropertyChanged, "");
        }

        /// <summary>
        /// Each board output gets its own array of all feeder measurements, including
        /// ChannelOKScalarMeasurement entries, plus the CJC settings. The method is virtual, so
        /// derived view models can supply a different set of outputs.
        /// </summary>
        protected virtual List<DigitalOutDataObject> GetDigitalOutputDataObjects()
        {
            return new List<DigitalOutDataObject>
            {
                new DigitalOutDataObject(1, _feederMeasurements.ToArray(), feederCjcViewModel),//Ausgang 1 der Leiterkarte
                new DigitalOutDataObject(2, _feederMeasurements.ToArray(), feederCjcViewModel),//Ausgang 2 der Leiterkarte
                new DigitalOutDataObject(3, _feederMeasurements.ToArray(), feederCjcViewModel),//Ausgang 3 der Leiterkarte
                new DigitalOutDataObject(4, _feederMeasurements.ToArray(), feederCjcViewModel),//Ausgang 4 der Leiterkarte
                new DigitalOutDataObject(5, _feederMeasurements.ToArray(), feederCjcViewModel),//Ausgang 5 der Leiterkarte
                new DigitalOutDataObject(6, _feederMeasurements.ToArray(), feederCjcViewModel), //Ausgang 6 der Leiterkarte
            };
        }

        /// <summary>
        /// The Modbus outputs are numbered 7 to 16. Their source lists leave out every
        /// ChannelOKScalarMeasurement and they get no CJC view model (null). The list is typed as
        /// DigitalOutDataObject, so callers treat both kinds of output alike.
        /// </summary>
        protected virtual List<DigitalOutDataObject> GetDigitalOutputModbusDataObjects()
        {
            return new List<DigitalOutDataObject>
            {
                   new DigitalOutModbusDataObject(7, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(8, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(9, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(10, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(11, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(12, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(13, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(14, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(15, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
                   new DigitalOutModbusDataObject(16, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray(), null),
            };
        }

        /// <summary>
        /// Event Handler für PropertyChanges des Feeders und aller DigitalOut_x
        /// </summary>
        /// <param name="sender">Absender</param>
        /// <param name="e">argument des PropertyChange Event</param>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender can be a measurement or an output. Only the property name decides which
            // branch runs.
            if (e.PropertyName.Equals("COK_OutSelected"))
            {
                // The flag is worked out again from all outputs rather than toggled. For example,
                // if two outputs select C-OK and one clears it, the flag stays true.
                COKSelected = _outputs.Any(o => o.COK_OutSelected);
            }
            else if (e.PropertyName.Equals("HasChanges"))
            {
                // Keeps the outputs' part of HasChanges in a cache. The getter combines it with
                // the view model's own flag, and the notification is raised even if the combined
                // value did not change.
                _hasChangesOutputs = _outputs.Any(x => x.HasChanges);
                RaisePropertyChanged("HasChanges");
            }
            else if (e.PropertyName.Equals("SelectedFunction"))
            {
                // A new function can change the counts that ConfFct and ConfCOK show, so both are
                // refreshed before the outputs are validated again.
                RaisePropertyChanged("ConfFct");
                RaisePropertyChanged("ConfCOK");
                Validate();
            }
            //bei CheckResult wird der Fehler beim Profilspeichern sowieso abgefangen
            else if (e.PropertyName != "CheckResultAvailable")
            {
                Validate();
            }
            // Runs after every branch. It only updates config groups that already exist, so it
            // does nothing until ConfigGroups has been read once.
            SetCheckFailed();
        }

        private void InitChangeDetector()
        {
            // Only LimitSuppressionEnabled is tracked. When the detector reports a difference, the
            // protected HasChanges setter is called.
            _changeDetector = new ChangeDetector<DigitalOutViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            // Takes the current value as the baseline. ReadFromContainer takes a new baseline
            // after loading.
            _changeDetector.SetOriginals();
        }

        private ChangeDetector<DigitalOutViewModel> _changeDetector;

        /// <summary>
        /// True if either the view model's own tracked value or any output has changes. For
        /// example, if the own flag is false and one output is changed, this returns true.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges || _hasChangesOutputs; }
            // The setter only changes the own flag and raises a notification only when that flag
            // actually changes. The outputs' part is handled in Item_PropertyChanged.
            protected set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged("HasChanges");
                }
            }
        }

        #region Daten

        /// <summary>
        /// Schlüssel der Grenzwertunterdrückung in der BasisInfo
        /// </summary>
        private const String LIMIT_SUPPRESSION_ENABLED = "LimitSuppressionEnabled";

        /// <summary>
        /// View Model DigitalIn des Typs Feeder 
        /// </summary>
        private TempProcDigitalInViewModel feederDI;


        /// <summary>
        /// Shared by all six board outputs through GetDigitalOutputDataObjects.
        /// </summary>
        protected TempProcCJCViewModel feederCjcViewModel;
        /// <summary>
        /// Caches whether any output reports changes. Item_PropertyChanged updates it.
        /// </summary>
        private bool _hasChangesOutputs;
        private bool _hasChanges;

        /// <summary>
        /// C-OK Bypass Wert der DigitalIn Karte
        /// </summary>
        private bool _cOKSelected;
        #endregion

        #region Ports
        /// <summary>
        /// Config Group des Feeders
        /// </summary>
        protected ProfileConfigGroup cfgGroup;
        #endregion

        #region Properties

        /// <summary>
        /// Lister der DigitalOutputs des Feeders
        /// </summary>
        private IEnumerable<DigitalOutDataObject> _outputs;
        #endregion

        #region Write

        /// <summary>
        /// Schreibt alle Einstellungen der DigitalOutput-Objekte in den Konfigurations-Container.
        /// </summary>
        /// <param name="configContainer">Konfiguration, in die geschrieben wird</param>
        /// <param name="allAvailableFunctions">Liste der virtuellen Kanalfuntionen. Wird dazu genutzt, um die Checkroutinen pro Channel zu erweitern</param>
        public void WriteToContainer(AtgContainer configContainer, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            // The flag is written to the first metadata BasisInfo block under the same key that
            // ReadFromContainer looks for. Each output then receives the same flag when it writes
            // its own settings.
            configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).SetValue(LIMIT_SUPPRESSION_ENABLED, LimitSuppressionEnabled);

            foreach (DigitalOutDataObject digitalOut in this.Outputs)
            {
                digitalOut.WriteToContainer(configContainer, LimitSuppressionEnabled, allAvailableFunctions);
            }
            // These are the input channels that still have no OR logic. A channel is removed once
            // its logic and LEDs are written, and any channel left at the end has its LEDs
            // cleared.
            List<byte> channelNos = new List<byte>() { 1, 2, 3, 4 };
            // Only outputs with an active function and a source that is either an input subchannel
            // or a composite value are kept. They are grouped by the subchannel's ChannelNo, and
            // composite sources are grouped under key 99, so they never match channels 1 to 4.
            IEnumerable<DigitalOutDataObject> groupedOutput = Outputs.Where(o => (o.SelectedDataSource.Item1 is TempProcInputSubCh || o.SelectedDataSource.Item1 is TempProcCompositeValueViewModel) && o.SelectedFunction.Function_Not_Off);
            //jeder Einzelkanal erhält eine eigene OR-Kombination
            foreach (var group in groupedOutput.GroupBy(t => t.SelectedDataSource.Item1 is TempProcInputSubCh ? ((TempProcInputSubCh)t.SelectedDataSource.Item1).ChannelNo : t.SelectedDataSource.Item1 is TempProcCompositeValueViewModel ? (byte)99 : (byte)0))
            {
                // This is the input channel number for a subchannel group, or 99 for composite
                // sources.
                byte channelNo = group.Key;
                // Groups with key 99 skip the logic and LED work here. Composite sources get their
                // status metadata in the loop further below.
                if (channelNos.Contains(channelNo))
                {
                    // Stays empty for a group of more than 21 outputs, because no branch below
                    // allocates blocks for that size.
                    var blocks = new LogicBlock[0];
                    // One OR block holds up to 7 outputs. In longer chains, input 7 of each block
                    // links to the next block's value, so each block carries 7 outputs. For
                    // example, 10 outputs give block 0 with 8 used inputs (7 outputs plus the
                    // link) and block 1 with 3.
                    if (group.Count() <= 7)
                    {
                        // The tag is GetResourceTag(channelNo + 2). For example, channel 1 gives
                        // 3, which gives tag 67. ReadFromContainer later finds these blocks again
                        // by the same tag.
                        blocks = configContainer.AllocBlocks<LogicBlock>(BlockAddress.COMPONENT_LOGIC, 1, x => x.Tag = GetResourceTag((byte)(channelNo + 2)));
                        //paar Informationen für die Prüfsumme
                        blocks[0].Type = 1;
                        // With at most 7 outputs, the input count equals the number of outputs in
                        // the group.
                        blocks[0].Nofusedinputs = (ushort)(group.Count());
                        blocks[0].Inversionmask = 0;
                    }
                    else if (group.Count() <= 14)
                    {
                        blocks = configContainer.AllocBlocks<LogicBlock>(BlockAddress.COMPONENT_LOGIC, 2, x => x.Tag = GetResourceTag((byte)(channelNo + 2)));

                        blocks[0].Type = 1;
                        blocks[0].Nofusedinputs = 8;
                        blocks[0].Inversionmask = 0;
                        // Links the second block's value into the head block, so blocks[0]
                        // combines the whole chain.
                        blocks[0].Input[7] = blocks[1].Address.GetValueAddr(1);

                        blocks[1].Type = 1;
                        // The second block holds what remains after the first 7 outputs. For
                        // example, 12 outputs leave 5 here.
                        blocks[1].Nofusedinputs = (ushort)(group.Count() - 7);
                        blocks[1].Inversionmask = 0;
                    }
                    else if (group.Count() <= 21)
                    {
                        // Three chained blocks hold up to 21 outputs. For example, 17 outputs give
                        // 8, 8 and 3 used inputs.
                        blocks = configContainer.AllocBlocks<LogicBlock>(BlockAddress.COMPONENT_LOGIC, 3, x => x.Tag = GetResourceTag((byte)(channelNo + 2)));

                        blocks[0].Type = 1;
                        blocks[0].Nofusedinputs = 8;
                        blocks[0].Inversionmask = 0;
                        // Same link pattern as above: input 7 of each block points to the next
                        // block's value.
                        blocks[0].Input[7] = blocks[1].Address.GetValueAddr(1);

                        blocks[1].Type = 1;
                        blocks[1].Nofusedinputs = 8;
                        blocks[1].Inversionmask = 0;
                        blocks[1].Input[7] = blocks[2].Address.GetValueAddr(1);

                        blocks[2].Type = 1;
                        // Holds the remainder after 14 outputs.
                        blocks[2].Nofusedinputs = (ushort)(group.Count() - 14);
                        blocks[2].Inversionmask = 0;
                    }
                    //Alle DigitalOutDataObjects werden als Inputs auf die erzeugten logischen Blöcke geprägt.
                    int i = 0;
                    // The outputs are assigned in group order. Positions 0 to 6 go to block 0,
                    // positions 7 to 13 go to block 1 at index minus 7, and positions 14 to 20 go
                    // to block 2 at index minus 14. ReadFromContainer checks the same slots.
                    foreach (DigitalOutDataObject output in group)
                    {
                        if (i < 7)
                        {
                            blocks[0].Input[i] = output.ResultBlock;
                        }
                        else if (i < 14)
                        {
                            blocks[1].Input[i - 7] = output.ResultBlock;
                        }
                        else if (i < 21)
                        {
                            blocks[2].Input[i - 14] = output.ResultBlock;
                        }
                        i++;
                    }

                    // Supplies the pattern constants used for this channel's display.
                    var ledPattern = new LEDStateConst();

                    //Display LED auslesen, handhaben und zurückschreiben
                    Display channelDisplay = configContainer.GetBlock<Display>(BlockAddress.COMPONENT_DISPLAY, (byte)(channelNo + 2));

                    // All three LED outputs are cleared first, so nothing left over from an
                    // earlier configuration stays, and only LED output 2 is then set.
                    DeleteLedSettings(channelDisplay);

                    // Display block channelNo + 2 shows the channel as off by default and uses the
                    // on pattern whenever the OR result is true.
                    channelDisplay.Defaultledpattern = ledPattern._LED_CHAN_OFF;
                    channelDisplay.Ledout[2].Ledpattern = ledPattern._LED_CHAN_ON;
                    // Points to the head block's value, which through the chain covers every
                    // output in the group.
                    channelDisplay.Ledout[2].Datasource = blocks[0].Address.GetValueAddr(1);
                    // Removing the channel keeps the final loop from clearing the LEDs that were
                    // just set.
                    channelNos.Remove(channelNo);
                }
            }
            // Composite sources are handled one output at a time, not grouped. Each output's
            // selected function writes status metadata for it.
            var modbusChannelConfigsGrouped = this.Outputs.Where(o => o.SelectedDataSource.Item1 is TempProcCompositeValueViewModel).ToList();
            foreach (DigitalOutDataObject digitalOut in modbusChannelConfigsGrouped)
            {
                // The cast needs the composite source to implement IMeasurement, or an
                // InvalidCastException is thrown. MeasureChannel is cut down to a byte.
                byte logicalChannelNo = (byte)((IMeasurement)(digitalOut.SelectedDataSource.Item1)).MeasureChannel;
                digitalOut.SelectedFunction.WriteStatusMetaData(configContainer, digitalOut.SelectedDataSource.Item1, digitalOut.SelectedDataSource.Item2, logicalChannelNo, digitalOut.ChannelNo, digitalOut.ResultBlock);
            }
            //DigitalOuts, die nicht genutzt werden, dürfen keine Logik erhalten!
            foreach (byte channel in channelNos)
            {
                //kein DigitalIn --> LED-Control wird deaktiviert
                Display channelDisplay = configContainer.GetBlock<Display>(BlockAddress.COMPONENT_DISPLAY, (byte)(channel + 2));
                // Clears the display for every channel from 1 to 4 that got no OR logic in this
                // write.
                DeleteLedSettings(channelDisplay);
            }
        }

        /// <summary>
        /// löscht alle LED-Einstellungen eines Blocks.
        /// </summary>
        /// <param name="led">Display-Block, der gecleart werden soll</param>
        protected void DeleteLedSettings(Display led)
        {
            // Sets the default pattern to off and sets pattern 0 on LED outputs 0 to 2, with the
            // shared no-source address as their data source. The Display must have at least three
            // Ledout entries.
            var ledPattern = new LEDStateConst();

            led.Defaultledpattern = ledPattern._LED_CHAN_OFF;
            led.Ledout[0].Ledpattern = (ushort)0;
            led.Ledout[0].Datasource = _ba_NoDataSource;
            led.Ledout[1].Ledpattern = (ushort)0;
            led.Ledout[1].Datasource = _ba_NoDataSource;
            led.Ledout[2].Ledpattern = (ushort)0;
            led.Ledout[2].Datasource = _ba_NoDataSource; ;
        }

        /// <summary>
        /// Ermittelt den Tag des DigitalOut-LogicBlocks. Tag = 65 bedeutet DigitalOut - 1 (DIN x) 
        /// Momentan genutzt für die Berechnung der Prüfsumme auf der Monitor-Karte
        /// </summary>
        /// <param name="channelNo">Channelnummer in der Config - 2; der physikalischen Nummer innerhalb einer Leiterkarte.</param>
        /// <returns>Der für die DigitalOut-LogicBlocks zu vergebende Tag</returns>
        public static ushort GetResourceTag(byte channelNo)
        {
            // Maps 1 to 6 onto 65 to 70, and any other value to 0. Callers pass the input channel
            // plus 2, so channels 1 to 4 get tags 67 to 70.
            switch (channelNo)
            {
                case 1: return 65;
                case 2: return 66;
                case 3: return 67;
                case 4: return 68;
                case 5: return 69;
                case 6: return 70;
                default: return 0;
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Liest alle Configurationswerte der DigitalOut-Objekte aus
        /// </summary>
        /// <param name="configContainer">Configurations-Container die Einstellungen</param>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // The flag must be read before the outputs, because each output is loaded with it. If
            // the key is missing, the current value stays (true by default) and a warning is
            // logged.
            var basisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            if (basisInfo.PathExist(LIMIT_SUPPRESSION_ENABLED))
            {
                LimitSuppressionEnabled = basisInfo.GetValue<bool>(LIMIT_SUPPRESSION_ENABLED);
            }
            else
            {
                Log.Warn("No entry found in BasisInfo for LimitSuppressionEnabled");
            }



            // Each output loads its own settings. SelectedDataSource and SelectedFunction, which
            // the checks below use, are filled in by this call.
            foreach (DigitalOutDataObject digitalOut in this.Outputs)
            {
                digitalOut.ReadFromContainer(configContainer, LimitSuppressionEnabled);
            }

            // The logic block checks run only when ProfileHelper.checkInactive() returns false.
            // The settings above are loaded either way.
            if (ProfileHelper.checkInactive() == false)
            {
                List<byte> channelNos = new List<byte>() { 1, 2, 3, 4 };
                //jeder Einzelkanal besitzt eine OR_Kombination
                foreach (var group in this.Outputs.Where(o => o.SelectedDataSource != null && o.SelectedDataSource.Item1 is TempProcInputSubCh && o.SelectedFunction.Function_Not_Off).
                    GroupBy(t => ((TempProcInputSubCh)t.SelectedDataSource.Item1).ChannelNo))
                {
                    // Unlike WriteToContainer, only input subchannel sources are grouped here, and
                    // outputs with a null SelectedDataSource are skipped.
                    var channelNo = group.Key;
                    if (channelNos.Contains(channelNo))
                    {
                        // The checks treat blocks[0] as the head of the chain and the following
                        // entries as the chained blocks, in the order WriteToContainer allocated
                        // them.
                        var blocks = configContainer.GetAllocBlocks<LogicBlock>(BlockAddress.COMPONENT_LOGIC, x => x.Tag == GetResourceTag((byte)(channelNo + 2)));
                        //Alle logischen Blöcke werden abgefragt, über \Tag (65-68) die zu überprüfenden Blöcke eingegrenzt und geprüt
                        if (blocks.Length == 0)
                        {
                            // No block carries the tag: there is nothing to check.
                        }
                        else if (group.Count() <= 7)
                        {
                            // Each check repeats the layout that WriteToContainer wrote. The first
                            // mismatch throws a ProfileConstandException that names the field that
                            // did not match.
                            if (blocks[0].Type != 1) throw new ProfileConstandException("logicBlock_Or.Type");
                            if (blocks[0].Nofusedinputs != group.Count()) throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            if (blocks[0].Inversionmask != 0) throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                        }
                        else if (group.Count() <= 14)
                        {
                            if (blocks[0].Type != 1) throw new ProfileConstandException("logicBlock_Or.Type");
                            if (blocks[0].Nofusedinputs != 8) throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            if (blocks[0].Inversionmask != 0) throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            // The head block's last input must point to the second block's value,
                            // which is the chain link set during write.
                            if (blocks[0].Input[7] != blocks[1].Address.GetValueAddr(1)) throw new ProfileConstandException("logicBlock_Or.Input[7]");
                            //Bei mehr als 7 Signalen wird diese auf einen zweiten Block gelegt
                            if (blocks[1].Type != 1) throw new ProfileConstandException("logicBlock_Or.Type");
                            // For example, 12 outputs in a group need 5 used inputs in the second
                            // block.
                            if (blocks[1].Nofusedinputs != (ushort)(group.Count() - 7)) throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            if (blocks[1].Inversionmask != 0) throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                        }
                        else if (group.Count() <= 21)
                        {
                            if (blocks[0].Type != 1) throw new ProfileConstandException("logicBlock_Or.Type");
                            if (blocks[0].Nofusedinputs != 8) throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            if (blocks[0].Inversionmask != 0) throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            // The same link rule holds between every pair of neighbouring blocks
                            // in a chain of three.
                            if (blocks[0].Input[7] != blocks[1].Address.GetValueAddr(1)) throw new ProfileConstandException("logicBlock_Or.Input[7]");

                            if (blocks[1].Type != 1) throw new ProfileConstandException("logicBlock_Or.Type");
                            if (blocks[1].Nofusedinputs != 8) throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            if (blocks[1].Inversionmask != 0) throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            if (blocks[1].Input[7] != blocks[2].Address.GetValueAddr(1)) throw new ProfileConstandException("logicBlock_Or.Input[7]");

                            if (blocks[2].Type != 1) throw new ProfileConstandException("logicBlock_Or.Type");
                            if (blocks[2].Nofusedinputs != (ushort)(group.Count() - 14)) throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            if (blocks[2].Inversionmask != 0) throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                        }
                        // When no tagged block exists, the input checks are skipped and the
                        // channel stays in channelNos.
                        if (blocks.Length > 0)
                        {
                            //Inputs für alle im ersten, evtl. zweiten und dritten Block prüfen
                            int i = 0;
                            // The same position rule as in WriteToContainer is used: each output's
                            // ResultBlock must sit at its slot, and any difference throws.
                            foreach (DigitalOutDataObject output in group)
                            {
                                if (i < 7)
                                {
                                    if (blocks[0].Input[i] != output.ResultBlock) throw new ProfileConstandException("logicBlock_Or.Input" + (i - 1));
                                }
                                else if (i < 14)
                                {
                                    if (blocks[1].Input[i - 7] != output.ResultBlock) throw new ProfileConstandException("logicBlock_Or.Input" + (i - 1));
                                }
                                else if (i < 21)
                                {
                                    if (blocks[2].Input[i - 14] != output.ResultBlock) throw new ProfileConstandException("logicBlock_Or.Input" + (i - 1));
                                }
                                i++;
                            }
                            channelNos.Remove(channelNo);
                        }
                    }
                }
            }
            // The loaded values become the new baseline, so a freshly read profile does not count
            // as changed.
            _changeDetector.SetOriginals();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Liest den Feeder-Namen
        /// </summary>
        public string Name => i18nManager.GetResourceDictionary("GalveTo")["lblDigitalOutputs"] as string;

        /// <summary>
        /// Liest alle DigitOutObjects
        /// </summary>
        public IEnumerable<DigitalOutDataObject> Outputs { get { return _outputs; } }

        /// <summary>
        /// Liest C-OK Bypass Wert der DigitalIn Karte
        /// </summary>
        public bool COKSelected
        {
            // Item_PropertyChanged sets this from the outputs. The setter raises a notification on
            // every assignment.
            get { return _cOKSelected; }
            set
            {
                _cOKSelected = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The constant's text matches this property's name, so the notification refers to this
        /// property.
        /// </summary>
        [Group("DigitalOut")]
        public bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(LIMIT_SUPPRESSION_ENABLED);
            }
        }

        public string Group { get { return "^DigitalOut$"; } }

        /// <summary>
        /// Counts outputs that have a function whose FuncId is neither 0 nor 9. For example,
        /// FuncIds 0, 3, 9 and 9 give "1". It is refreshed when any output's SelectedFunction
        /// changes.
        /// </summary>
        [Important(true)]
        [System.ComponentModel.DisplayName("lblUsed")]
        [Group("DigitalOut")]
        [Order(10)]
        public string ConfFct => Outputs.Count(d => d.SelectedFunction != null && d.SelectedFunction.FuncId != 0 && d.SelectedFunction.FuncId != 9).ToString();

        /// <summary>
        /// Counts outputs whose FuncId is 9. For the same example, FuncIds 0, 3, 9 and 9 give "2".
        /// </summary>
        [Important(true)]
        [System.ComponentModel.DisplayName("lblConfCOK")]
        [Group("DigitalOut")]
        [Order(20)]
        public string ConfCOK => Outputs.Count(d => d.SelectedFunction != null && d.SelectedFunction.FuncId == 9).ToString();
        #endregion

        #region Configuration

        /// <summary>
        /// Starts as an empty list and is filled on the first read of ConfigGroups. Until then,
        /// SetCheckFailed has nothing to update.
        /// </summary>
        private List<ProfileConfigGroup> _configGroups = new List<ProfileConfigGroup>();
        /// <summary>
        /// True is the default, and it is kept when the container has no entry for the flag.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        private ObservableCollection<string> _checkresults = new ObservableCollection<string>();

        /// <summary>
        /// Builds the single config group. It includes a localized title, a view factory, a summary
        /// shown in the output column, and GetReportItems as its report callback. It also sets
        /// cfgGroup, which GetReportItems reads.
        /// </summary>
        protected void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();
            cfgGroup = new I18nProfileConfigGroup(
                "GalveTo",
                "lblDigitalOutputs",
                (object x) => GetTempProcDigitalOutConfigView(x), this, new DavGroupSummary(this, ".*") { Column = OverviewColumn.Output, Type = GroupType.DigitalOutput },
                GetReportItems);
            _configGroups.Add(cfgGroup);
        }

        /// <summary>
        /// Virtual, so derived view models can supply a different view. The passed object becomes
        /// the view's DataContext.
        /// </summary>
        protected virtual FrameworkElement GetTempProcDigitalOutConfigView(object objectThis)
        {
            return new TempProcDigitalOutConfigView() { DataContext = objectThis };
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Builds the groups lazily. Once filled, every later read returns the same list.
                if (_configGroups == null || _configGroups.Count() == 0)
                {
                    InitConfigGroups();
                }

                return _configGroups;
            }
        }

        public ObservableCollection<string> CheckResults
        {
            get { return _checkresults; }
            // Replacing the collection raises a notification so bindings switch to the new
            // instance.
            set { _checkresults = value; RaisePropertyChanged("CheckResults"); }
        }

        /// <summary>
        /// Rebuilds the messages from scratch on each call. Each line is the output's header
        /// followed by the message with CRLF pairs removed.
        /// </summary>
        private void Validate()
        {
            CheckResults.Clear();
            foreach (var o in _outputs)
            {
                foreach (var result in o.Validate())
                {
                    CheckResults.Add($"{o.Header}: {result.Message.Replace("\r\n", "")}");
                }
            }
            // The same collection instance is kept, so the property change is raised by hand for
            // observers of the property itself.
            RaisePropertyChanged("CheckResults");
        }

        public bool CheckResultsAvailable
        {
            // Derived from CheckResults. The setter ignores any value it is given.
            get { return CheckResults.Count() > 0; }
            set { }
        }

        /// <summary>
        /// If any message exists, every config group is set to Error. Otherwise they are all set to
        /// Ok.
        /// </summary>
        private void SetCheckFailed()
        {
            foreach (var cfg in _configGroups)
            {
                if (CheckResultsAvailable)
                {
                    cfg.CheckLevel = CheckLevel.Error;
                }
                else
                {
                    cfg.CheckLevel = CheckLevel.Ok;
                }
            }
        }

        /// <summary>
        /// Returns one limit suppression row, then for each output a header row, a source row,
        /// function and active limit and hysteresis rows for numeric sources, and a circuit mode
        /// row unless the source is off. cfgGroup must already exist, which holds whenever this
        /// runs as that group's callback.
        /// </summary>
        protected virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> items = new List<ReportItem>();

            var lblSSource = i18nManager.GetResourceDictionary("GalveTo")["lblSelectedSource"] as string;
            var lblSFunction = i18nManager.GetResourceDictionary("GalveTo")["lblSelectedFunction"] as string;
            var lblSLimitA = i18nManager.GetResourceDictionary("GalveTo")["lblLimitA"] as string;
            var lblSLimitB = i18nManager.GetResourceDictionary("GalveTo")["lblLimitB"] as string;
            var lblSHyst = i18nManager.GetResourceDictionary("GalveTo")["lblHysteresis"] as string;
            var lblCircuitMode = i18nManager.GetResourceDictionary("GalveTo")["lblCircuitMode"] as string;
            var lblLimitSuppression = i18nManager.GetResourceDictionary("GalveTo")["lblLimitSuppression"] as string;
            // The value label depends on the current flag: "lblEnabled" when true, otherwise
            // "lblNoFunction".
            var lblLimitSuppressionVal = LimitSuppressionEnabled ? i18nManager.GetResourceDictionary("GalveTo")["lblEnabled"] as string : i18nManager.GetResourceDictionary("GalveTo")["lblNoFunction"] as string;

            var gKey = $"lblDigitalOut";

            // This offset is never reset between outputs, so it keeps growing. For example,
            // channel 1 with a function and limit A gets PropsOrder 13 and 14, and then channel
            // 2's function row gets 25.
            int CFGORDERBASE = 3;
            const int PROPSORDERBASE = 10;

            // The global row uses PropsOrder 0 and the plain group key, so it comes before every
            // per-output row.
            items.Add(new ReportItem
            {
                Group = cfgGroup.DisplayName,
                Description = lblLimitSuppression,
                StringValue = lblLimitSuppressionVal,
                GroupKey = gKey,
                GroupOrder = cfgGroup.UiOrder,
                PropsOrder = 0
            });

            foreach (var output in Outputs)
            {
                // Each output gets its own group key and a GroupOrder offset by its channel
                // number. Its header row sits at ChannelNo * 10.
                gKey = $"lblDigitalOut{output.ChannelNo}";

                items.Add(new ReportItem
                {
                    Group = cfgGroup.DisplayName,
                    Description = output.Header,
                    StringValue = "",
                    GroupKey = gKey,
                    GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                    PropsOrder = output.ChannelNo * PROPSORDERBASE
                });

                // The text joins the display names of both parts of the selected source with a
                // hyphen. SelectedDataSource must not be null here.
                items.Add(new ReportItem
                {
                    Group = cfgGroup.DisplayName,
                    Description = lblSSource,
                    StringValue = $"{output.SelectedDataSource.Item1.DisplayName}-{output.SelectedDataSource.Item2.DisplayName}",
                    GroupKey = gKey,
                    GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                    PropsOrder = output.ChannelNo * PROPSORDERBASE + 1
                });

                // The function, limit and hysteresis rows appear only for numeric sources. Their
                // units come from the source's second part.
                if (output.SelectedDataSource.Item2 is NumericScalarSource)
                {
                    items.Add(new ReportItem
                    {
                        Group = cfgGroup.DisplayName,
                        Description = lblSFunction,
                        StringValue = output.SelectedFunction.DisplayName,
                        GroupKey = gKey,
                        GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                        PropsOrder = output.ChannelNo * PROPSORDERBASE + CFGORDERBASE++
                    });

                    if (output.LimitAActive == true)
                    {
                        items.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblSLimitA,
                            StringValue = output.LimitANum.Value,
                            GroupKey = gKey,
                            Unit = output.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                            PropsOrder = output.ChannelNo * PROPSORDERBASE + CFGORDERBASE++
                        });
                    }
                    if (output.LimitBActive == true)
                    {
                        items.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblSLimitB,
                            StringValue = output.LimitBNum.Value,
                            GroupKey = gKey,
                            Unit = output.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                            PropsOrder = output.ChannelNo * PROPSORDERBASE + CFGORDERBASE++
                        });
                    }
                    if (output.HysteresisActive == true)
                    {
                        items.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblSHyst,
                            StringValue = output.HysteresisNum.Value,
                            GroupKey = gKey,
                            Unit = output.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                            PropsOrder = output.ChannelNo * PROPSORDERBASE + CFGORDERBASE++
                        });
                    }
                }

                // The circuit mode row is left out when the source is ScalarMeasurementOff. The
                // group comes from the first config group, which is cfgGroup because
                // InitConfigGroups adds only that one.
                if ((!(output.SelectedDataSource.Item1 is ScalarMeasurementOff)))
                {
                    items.Add(new ReportItem
                    {
                        Group = ConfigGroups.FirstOrDefault().DisplayName,
                        Description = lblCircuitMode,
                        StringValue = output.SelectedCircuitMode.DisplayName,
                        GroupKey = gKey,
                        GroupOrder = cfgGroup.UiOrder + output.ChannelNo,
                        PropsOrder = output.ChannelNo * PROPSORDERBASE + CFGORDERBASE++
                    });
                }
            }


            return items;
        }
        #endregion

        /// <summary>
        /// A logger for this class. ReadFromContainer uses it to warn when the limit suppression
        /// entry is missing.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
