/*
 * Presents the digital outputs of a temperature-processing card profile to the UI, and moves their
 * settings to and from an AtgContainer configuration. The constructor builds six physical outputs
 * (1–6) and ten virtual outputs (7–16) from the feeder measurements, and subscribes to property
 * changes on both the outputs and the measurements. Those changes drive validation, the
 * CheckResults list, the COK selection flag, the combined HasChanges state and the CheckLevel of
 * the lazily built config group. WriteToContainer stores the limit-suppression flag and each
 * output's settings, then chains logic blocks for each of input channels 1–4 and points that
 * channel's LED display at the first block. ReadFromContainer reads the same data back, checks the
 * logic-block layout against the outputs and throws ProfileConstandException on any mismatch.
 * GetReportItems turns the outputs into ordered report rows.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using GalveTo.Profile;

namespace LanviVia.Profile
{
    /// <summary>
    /// The I18N attribute names the same "LanviVia" resource dictionary that Name and
    /// GetReportItems read their labels from.
    /// </summary>
    [I18N("LanviVia")]
    public class DigitalOutViewModel : BindableBase
    {
        /// <summary>
        /// Log utility.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Measurements handed in by the constructor. Every output is built from them, and their
        /// property changes feed item_PropertyChanged just like the outputs' own changes.
        /// </summary>
        private IEnumerable<IScalarMeasurement> _feederMeasurements;

        /// <summary>
        /// Block address (0,0,0), created by InitBlockAddresses. DeleteLedSettings writes it into
        /// all three LED output slots to detach them from any data source.
        /// </summary>
        private BlockAddress _ba_NoDataSource;

        /// <summary>
        /// Tracks LimitSuppressionEnabled against its saved original. It is created last in the
        /// constructor so the baseline holds the initial value, and ReadFromContainer rebases it
        /// after loading.
        /// </summary>
        private ChangeDetector<DigitalOutViewModel> _changeDetector;

        /// <summary>
        /// Used both as the BasisInfo key in the container and as the property-changed name. It
        /// equals the property name, so bindings to LimitSuppressionEnabled are notified.
        /// </summary>
        private const string LIMIT_SUPPRESSION_ENABLED = "LimitSuppressionEnabled";

        //  Eingabe-Variable
        private TempProcDigitalInViewModel feederDI;

        /// <summary>
        /// haben int ausgänge Änderunge
        /// </summary>
        private bool _hasChangesOutputs;
        /// <summary>
        /// Gibt es ungespeicherte Daten
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// The single config group built by InitConfigGroups. GetReportItems reads its DisplayName
        /// and UiOrder, so reporting relies on ConfigGroups having been read first.
        /// </summary>
        private ProfileConfigGroup cfgGroup;

        /// <summary>
        /// Resolved through the service locator when the object is constructed, so a registered
        /// Ii18nManager must exist before this view model is created.
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// COK outputs ausgewählt
        /// </summary>
        private bool _cOKSelected;

        /// <summary>
        /// virtual COK outputs
        /// </summary>
        private IEnumerable<DigitalOutDataObject> _virtualOutputs;

        /// <summary>
        /// digital outpts
        /// </summary>
        private IEnumerable<DigitalOutDataObject> _outputs;

        /// <summary>
        /// Starts true and is overwritten in the constructor by the first call to
        /// FeederDI_OnExternalBlockingChanged.
        /// </summary>
        private bool _bypassAffectsChannelOkAvailable = true;

        #region ConfigGroups

        /// <summary>
        /// Starts as an empty list, so SetCheckFailed does nothing until the ConfigGroups getter
        /// has filled it.
        /// </summary>
        private List<ProfileConfigGroup> _configGroups = new List<ProfileConfigGroup>();

        #endregion ConfigGroups

        #region CTOR

        /// <summary>
        /// The parameter names shadow the fields, which is why the measurements are assigned
        /// through this. Order matters: outputs must exist before InitChangeDetector captures the
        /// originals and before the change handlers can fire.
        /// </summary>
        public DigitalOutViewModel(IEnumerable<IScalarMeasurement> _feederMeasurements, TempProcDigitalInViewModel _feederDI)
        {
            
            feederDI = _feederDI;

            // Keeps BypassAffectsChannelOkAvailable in step with the feeder's external-blocking
            // selection, and the direct call right after sets its starting value without waiting
            // for an event.
            feederDI.OnExternalBlockingChanged += FeederDI_OnExternalBlockingChanged; 
            FeederDI_OnExternalBlockingChanged();

            //  Eingabe Daten
            this._feederMeasurements = _feederMeasurements;

            // Must run before any WriteToContainer call, because DeleteLedSettings uses
            // _ba_NoDataSource.
            InitBlockAddresses();

            //  Ausgabe Daten
            InitOutputs();

            //default werte
            
            _cOKSelected = false;



            // Runs after _cOKSelected and the outputs are set up, so the original snapshot holds
            // the starting value of LimitSuppressionEnabled.
            InitChangeDetector();
        }
        /// <summary>
        /// Default arguments let the constructor call this handler with no sender. The -1 is passed
        /// as is to IsExternalBlockingSelected.
        /// </summary>
        private void FeederDI_OnExternalBlockingChanged(object sender = null, EventArgs e = null)
        {
            BypassAffectsChannelOkAvailable = feederDI.IsExternalBlockingSelected(-1);
        }
        /// <summary>
        /// The setter raises a change notification even when the value is unchanged, so every
        /// blocking event refreshes bindings.
        /// </summary>
        public bool BypassAffectsChannelOkAvailable
        {
            get { return _bypassAffectsChannelOkAvailable; }
            set { _bypassAffectsChannelOkAvailable = value;
                RaisePropertyChanged(nameof(BypassAffectsChannelOkAvailable));
            }
        }
        /// <summary>
        /// Only the unused address is created here. Logic-block and LED addresses come from the
        /// container at write time.
        /// </summary>
        private void InitBlockAddresses()
        {
            _ba_NoDataSource = new BlockAddress(0, 0, 0);
        }

        /// <summary>
        /// Builds outputs 1–6 as DigitalOutDataObject with every measurement, then virtual outputs
        /// 7–16 as DigitalOutModbusDataObject. Each virtual output gets its own array of the
        /// measurements, with ChannelOKScalarMeasurement instances filtered out.
        /// </summary>
        private void InitOutputs()
        {
            //COK optionen
            // Alle COK options (mit option assertation) sind virtuelle Ausgänge.
            // COK habe viele Optionen, daher für jeden Ausgang eine. 
            _virtualOutputs = new List<DigitalOutDataObject>() {
                    new DigitalOutModbusDataObject(7, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(8, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(9, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(10, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(11, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(12, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(13, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(14, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(15, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray()),
                    new DigitalOutModbusDataObject(16, _feederMeasurements.Where(x=> !(x is ChannelOKScalarMeasurement)).ToArray())
                };


            // Numbers 1–6 come first, and the virtual outputs are appended after them. Outputs
            // therefore always holds 16 entries in channel order 1..16.
            List<DigitalOutDataObject> outputs = new List<DigitalOutDataObject>
            {
                // TempProc sieht nur 6 DigOuts vor
                new DigitalOutDataObject(1, _feederMeasurements.ToArray()),
                new DigitalOutDataObject(2, _feederMeasurements.ToArray()),
                new DigitalOutDataObject(3, _feederMeasurements.ToArray()),
                new DigitalOutDataObject(4, _feederMeasurements.ToArray()),
                new DigitalOutDataObject(5, _feederMeasurements.ToArray()),
                new DigitalOutDataObject(6, _feederMeasurements.ToArray())
            };

            //virtuelle ausgänge 
            outputs.AddRange(_virtualOutputs);

            // Outputs exposes this list directly. The loops below subscribe to every element of
            // it.
            _outputs = outputs;
           
            // An empty property name tells the WPF PropertyChangedEventManager to deliver changes
            // of every property through a weak subscription, so measurements and outputs do not
            // keep this view model alive.
            foreach (var item in _feederMeasurements)
            {
                PropertyChangedEventManager.AddHandler(item, item_PropertyChanged, "");
            }
            // The same handler serves the outputs. item_PropertyChanged tells the cases apart by
            // property name alone, not by sender type.
            foreach (var item in _outputs)
            {
                PropertyChangedEventManager.AddHandler(item, item_PropertyChanged, "");
            }
        }
        /// <summary>
        /// Catch items that have been changed.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // COKSelected becomes true as soon as any output has COK_Out selected, and false again
            // once none has.
            if (e.PropertyName.Equals("COK_OutSelected"))
            {
                COKSelected = _outputs.Any(o => o.COK_OutSelected);
            }

            if (e.PropertyName.Equals("HasChanges"))
            {
                // Recomputes the flag over all outputs rather than taking the sender's value, so
                // one output dropping its changes does not clear changes that other outputs still
                // hold.
                _hasChangesOutputs = _outputs.Any(x => x.HasChanges);

                // The change is raised directly because this flag does not pass through the
                // HasChanges setter, which only guards _hasChanges.
                RaisePropertyChanged(nameof(HasChanges));
            }

            if (e.PropertyName.Equals("SelectedFunction"))
            {
                // ConfFct and ConfCOK are computed counts with no backing field, so a function
                // change must announce both.
                RaisePropertyChanged("ConfFct");
                RaisePropertyChanged("ConfCOK");
            }
            //um die validierung von anderen Checkresults 
            //zu umgehen da sonst endlosschleife enstehen kann.
            if(e.PropertyName != "CheckResultAvailable")
            {
                // Validation runs for every other property name, including measurement changes, so
                // CheckResults is rebuilt often.
                Validate();
            }
            // Runs on every change, so the group CheckLevel follows the latest CheckResults even
            // when validation was skipped.
            SetCheckFailed();
            
        }

        #endregion CTOR

        #region INotifyPropertyChanged
        #region ChangeDetector
        /// <summary>
        /// LimitSuppressionEnabled is the only property registered here. Output changes are tracked
        /// separately through _hasChangesOutputs.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DigitalOutViewModel>(this);
            // The detector reports its own state through the protected HasChanges setter, which
            // touches only _hasChanges.
            _changeDetector.SetHasChanges = x => HasChanges = x;


            _changeDetector.Add(
                x => x.LimitSuppressionEnabled);


            // Setze initial value.
            _changeDetector.SetOriginals();
        }
        /// <summary>
        /// True when the view model's own tracked property or any output differs from its saved
        /// state.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges || _hasChangesOutputs; }
            protected set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(nameof(HasChanges));
                }
            }
        }
        #endregion ChangeDetector

        #endregion INotifyPropertyChanged

        #region ConfigGroup
        /// <summary>
        /// Builds a single I18nProfileConfigGroup. Its view factory creates a fresh
        /// TempProcDigitalOutConfigView each time and binds it to the object it is given.
        /// </summary>
        protected void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();
            // The DavGroupSummary gets the pattern ".*" and places the group in the Output column
            // as a DigitalOutput type. GetReportItems is handed over as the report callback.
            cfgGroup = new I18nProfileConfigGroup(
                "LanviVia",
                "lblDigitalOutputs",
                x =>
                {
                    TempProcDigitalOutConfigView dov = new TempProcDigitalOutConfigView();
                    dov.DataContext = x;
                    return dov;
                },
                this,
                new DavGroupSummary(this, @".*")
                {
                    Column = OverviewColumn.Output,
                    Type = GroupType.DigitalOutput
                },
                GetReportItems);

            // After this the list holds exactly one group, so FirstOrDefault in GetReportItems
            // returns cfgGroup.
            _configGroups.Add(cfgGroup);
        }
        /// <summary>
        /// Liefert ConfigGroups der View
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Builds the group lazily on first read. The empty-list check matters because the
                // field starts as an empty list rather than null.
                if (_configGroups == null || _configGroups.Count() == 0)
                {
                    // Jeder TempProcCard Config Group hat sein eigenes ViewModel.
                    InitConfigGroups();
                }
                return _configGroups;
            }
        }
        #endregion ConfigGroup

        #region Config
        /// <summary>
        /// Order is: global flag, then each output's own blocks, then the per-channel logic blocks
        /// and LEDs. The logic blocks read each output's ResultBlock, so the outputs are written
        /// first.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // BasisInfo is block type 10, instance 1. ReadFromContainer reads the same key from
            // the same block.
            var basisInfoConfig = configContainer.GetBlock<BasisInfo>(
                10, 1);
            basisInfoConfig.SetValue(LIMIT_SUPPRESSION_ENABLED, LimitSuppressionEnabled);

            // Each output is told the global suppression flag so it can write its settings with
            // that setting in force.
            foreach (var item in Outputs)
            {
                item.WriteToContainer(configContainer, this.LimitSuppressionEnabled);
            }
            //Die entsprechenden Logik-Bausteine werden für die 4 ersten Chans freigehalten. 
            List<byte> channelList = new List<byte>() {
                1, 2,
                3, 4};
            // Only outputs whose data source is a TempProcInputSubCh and whose function is not off
            // take part. They are grouped by the input channel number, so each group lists every
            // active output watching one channel.
            foreach (var channelFunctions in Outputs.Where(
                o => o.SelectedDataSource.Item1 is TempProcInputSubCh && o.SelectedFunction.Function_Not_Off).GroupBy(t => (t.SelectedDataSource.Item1 as TempProcInputSubCh).ChannelNo))
            {
                byte channelNo = channelFunctions.Key;
                // Channels outside 1–4 get no logic block or LED. A channel that is handled is
                // removed from channelList, which leaves only the unused ones for the clean-up
                // loop.
                if (channelList.Contains(channelNo))
                {
                    //LogicBlock für or
                    LogicBlock[] logicBlocks = null;

                    // One block takes 7 functions directly. For more, input 7 of each block is
                    // wired to the next block's value address. Example: 10 functions give two
                    // blocks, block 0 with 8 used inputs (7 functions plus the link) and block 1
                    // with 3.
                    if (channelFunctions.Count() <= 7)
                    {
                        //or wird nicht benötigt!
                        logicBlocks = ProfileHelper.AllocBlocks<LogicBlock>(configContainer,
                            13, 1, x => x.Tag = GetResourceTag((byte)(channelNo + 2)));

                        // Every block gets type 1 and an empty inversion mask. ReadFromContainer
                        // throws if it finds anything else.
                        logicBlocks[0].Type = (ushort)1;
                        logicBlocks[0].Nofusedinputs = (ushort)channelFunctions.Count();
                        logicBlocks[0].Inversionmask = (uint)0x0000;

                    }
                    else if (channelFunctions.Count() <= 14)
                    {
                        //in ordnung
                        logicBlocks = ProfileHelper.AllocBlocks<LogicBlock>(configContainer,
                            13, 2, x => x.Tag = GetResourceTag((byte)(channelNo + 2)));

                        logicBlocks[0].Type = (ushort)1;
                        logicBlocks[0].Nofusedinputs = (ushort)8;
                        logicBlocks[0].Inversionmask = (uint)0x0000;
                        // This link chains block 1 into block 0, so block 0's output covers all
                        // functions of the channel.
                        logicBlocks[0].Input[7] = logicBlocks[1].Address.GetValueAddr(1);

                        logicBlocks[1].Type = (ushort)1;
                        // Example: 12 functions leave 12 - 7 = 5 inputs on the second block.
                        logicBlocks[1].Nofusedinputs = (ushort)(channelFunctions.Count() - 7);
                        logicBlocks[1].Inversionmask = (uint)0x0000;
                    }
                    else if (channelFunctions.Count() <= 21)
                    {
                        //in ordnung
                        logicBlocks = ProfileHelper.AllocBlocks<LogicBlock>(configContainer,
                            13, 3, x => x.Tag = GetResourceTag((byte)(channelNo + 2)));

                        logicBlocks[0].Type = (ushort)1;
                        logicBlocks[0].Nofusedinputs = (ushort)8;
                        logicBlocks[0].Inversionmask = (uint)0x0000;
                        logicBlocks[0].Input[7] = logicBlocks[1].Address.GetValueAddr(1);

                        logicBlocks[1].Type = (ushort)1;
                        logicBlocks[1].Nofusedinputs = (ushort)8;
                        logicBlocks[1].Inversionmask = (uint)0x0000;
                        logicBlocks[1].Input[7] = logicBlocks[2].Address.GetValueAddr(1);

                        logicBlocks[2].Type = (ushort)1;
                        // Example: 18 functions fill 7 + 7 and leave 18 - 14 = 4 inputs on the
                        // third block.
                        logicBlocks[2].Nofusedinputs = (ushort)(channelFunctions.Count() - 14);
                        logicBlocks[2].Inversionmask = (uint)0x0000;
                    }

                    // Channel-Get-Ok soll jede Fault-Function einzeln anzeigen. Immer auf 0 wenn Fault.
                    var i = 0;
                    // Functions fill inputs 0–6 of block 0, then 0–6 of block 1, then of block 2,
                    // in group order. ReadFromContainer checks this exact order, so the grouping
                    // order must stay stable.
                    foreach (var item in channelFunctions)
                    {
                        if (i < 7)
                        {
                            logicBlocks[0].Input[i] = item.ResultBlock;

                        }
                        else if (i < 14)
                        {
                            logicBlocks[1].Input[i - 7] = item.ResultBlock;
                        }
                        else if (i < 21)
                        {
                            logicBlocks[2].Input[i - 14] = item.ResultBlock;
                        }
                        i++;
                        // Status metadata is written with both the input channel and the output's
                        // own channel number, plus the result block just wired in.
                        item.SelectedFunction.WriteStatusMetaData(configContainer, item.SelectedDataSource.Item1, item.SelectedDataSource.Item2, channelNo, item.ChannelNo, item.ResultBlock);
                    }

                    // Channel OK indicator.
                    LEDStateConst ledState = new LEDStateConst();
                    {
                        // Channel OK
                        var channelOK_Led = configContainer.GetBlock<Display>(
                            9, (byte)(channelNo + 2));
                        // The display is cleared first so that no earlier LED settings on slots 0
                        // and 1 remain next to the new slot-2 setting.
                        DeleteLedSettings(channelOK_Led);
                        channelOK_Led.Defaultledpattern = ledState._LED_CHAN_OFF;
                        channelOK_Led.Ledout[2].Ledpattern = ledState._LED_CHAN_ON;
                        // The channel LED is driven by the first logic block's value address. With
                        // chaining, that address reflects the functions in every block of the
                        // channel.
                        channelOK_Led.Ledout[2].Datasource = logicBlocks[0].Address.GetValueAddr(1);

                        // Removing the channel here means the loop below only clears the displays
                        // of channels 1–4 that have no active function.
                        channelList.Remove(channelNo);
                    }

                }
            }

            // Jeder nicht benutzte Kanal soll Defaultwert gesetzt und Input-Source auf kein Datasource gesetzt.
            // Schön wäre es, wenn das auch ginge, wenn Kanal gar nicht benutzt wurde. Muss aber nicht sein.
            // Also hier nur die nicht benutzte Channels(Soweit noch in der Liste).
            foreach (byte item in channelList)
            {
                // Display instance channel + 2 matches the resource tag used for the logic blocks.
                // For example, channel 1 uses display 3 and tag 0x0043.
                var channelOK_Led = configContainer.GetBlock<Display>(
                    9, (byte)(item + 2));
                DeleteLedSettings(channelOK_Led); 
            }
        }
        /// <summary>
        /// Sets the default pattern to the LED-off constant and detaches all three output slots:
        /// pattern 0 and the (0,0,0) address.
        /// </summary>
        protected void DeleteLedSettings(Display led)
        {
            LEDStateConst ledState = new LEDStateConst();
            led.Defaultledpattern = ledState._LED_CHAN_OFF;
            led.Ledout[0].Ledpattern = 0x0000;
            led.Ledout[0].Datasource = _ba_NoDataSource;
            led.Ledout[1].Ledpattern = 0x0000;
            led.Ledout[1].Datasource = _ba_NoDataSource;
            led.Ledout[2].Ledpattern = 0x0000;
            led.Ledout[2].Datasource = _ba_NoDataSource;
        }
        /// <summary>
        /// Für das Led wird ein resource-Tag gebraucht das das LogicBlock eindeutig identifiziert.
        /// Dies ist wichtig, da Validation per Zufall einen Logik-Block für channelOK ließt. Wenn
        /// für ein beliebiges COK_Meas-Element der Validator kein Logikblock findet stürzt der Ablauf ab.
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public static ushort GetResourceTag(byte channelNo)
        {
            // Only inputs 1–6 give a tag, 0x0041 to 0x0046. Callers pass channel + 2, so channels
            // 1–4 use tags 0x0043 to 0x0046, and any other input gives 0.
            switch (channelNo)
            {
             case 1 : return 0x0041;
             case 2 : return 0x0042;
             case 3 : return 0x0043;
             case 4 : return 0x0044;
             case 5 : return 0x0045;
             case 6 : return 0x0046;
             default: return 0x0000;
            }
        }

        /// <summary>
        /// Mirrors WriteToContainer. If the key is missing, the current LimitSuppressionEnabled
        /// value is kept and a warning is logged, and the outputs are read with that value.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfoConfig = configContainer.GetBlock<BasisInfo>(
                10, 1);
            if (basisInfoConfig.PathExist(LIMIT_SUPPRESSION_ENABLED))
            {
                LimitSuppressionEnabled = basisInfoConfig.GetValue<bool>(LIMIT_SUPPRESSION_ENABLED);
            }
            else
            {
                Log.Warn("No entry found in BasisInfo for LimitSuppressionEnabled");
            }

            // Digital und virutelle Ausgänge für Meta-Daten einlesen.
            foreach (var item in Outputs)
            {
                // Outputs are read before the logic-block check because it relies on each output's
                // loaded data source, function and ResultBlock.
                item.ReadFromContainer(configContainer,this.LimitSuppressionEnabled);
            }

            // Invertierung der Logikausgänge einlesen UND sicherstellen, dass es keine anderen Invertierungen gibt.
            if (!ProfileHelper.checkInactive())
            {
                //Die entsprechenden Logik-Bausteine werden für die 4 ersten Chans freigehalten. 
                List<byte> channelList = new List<byte>() {
                1, 2,
                3, 4};
                // The same filter and grouping as in WriteToContainer, with an extra null check on
                // the loaded data source.
                foreach (var channelFunctions in Outputs.Where(
                    o => o.SelectedDataSource != null && o.SelectedDataSource.Item1 is TempProcInputSubCh && o.SelectedFunction.Function_Not_Off).GroupBy(t => (t.SelectedDataSource.Item1 as TempProcInputSubCh).ChannelNo))
                {
                    byte channelNo = channelFunctions.Key;
                    if (channelList.Contains(channelNo))
                    {
                        // Blocks are found by the per-channel resource tag rather than by
                        // position, so their index order must match the order WriteToContainer
                        // allocated them in.
                        LogicBlock[] logicBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer,
                            13,
                            x => x.Tag == GetResourceTag((byte)(channelNo + 2)));

                        // No blocks found is allowed and skips every check for this channel. The
                        // channel then also stays in channelList.
                        if (logicBlocks.Length == 0)
                        {
                            // logicBlock kann auch leer sein (bei config Fehler)
                        }
                        else if (channelFunctions.Count() <= 7)
                        {
                            // in ordnung
                            if (logicBlocks[0].Type != (ushort)1)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Type");
                            }
                            if (logicBlocks[0].Nofusedinputs != (ushort)channelFunctions.Count())
                            {
                                throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            }
                            if (logicBlocks[0].Inversionmask != (uint)0x0000)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            }
                        }
                        else if (channelFunctions.Count() <= 14)
                        {
                            if (logicBlocks[0].Type != (ushort)1)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Type");
                            }
                            if (logicBlocks[0].Nofusedinputs != (ushort)8)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            }
                            if (logicBlocks[0].Inversionmask != (uint)0x0000)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            }
                            // Checks the chaining written by WriteToContainer: input 7 of block 0
                            // must be block 1's value address.
                            if (logicBlocks[0].Input[7] != logicBlocks[1].Address.GetValueAddr(1))
                            {
                                throw new ProfileConstandException("logicBlock_Or.Input[7]");
                            }

                            if (logicBlocks[1].Type != (ushort)1)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Type");
                            }
                            // The same arithmetic as on writing. Example: 12 functions require 5
                            // used inputs on block 1.
                            if (logicBlocks[1].Nofusedinputs != (ushort)(channelFunctions.Count() - 7))
                            {
                                throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            }
                            if (logicBlocks[1].Inversionmask != (uint)0x0000)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            }
                        }
                        else if (channelFunctions.Count() <= 21)
                        {
                            if (logicBlocks[0].Type != (ushort)1)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Type");
                            }
                            if (logicBlocks[0].Nofusedinputs != (ushort)8)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            }
                            if (logicBlocks[0].Inversionmask != (uint)0x0000)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            }
                            if (logicBlocks[0].Input[7] != logicBlocks[1].Address.GetValueAddr(1))
                            {
                                throw new ProfileConstandException("logicBlock_Or.Input[7]");
                            }

                            if (logicBlocks[1].Type != (ushort)1)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Type");
                            }
                            if (logicBlocks[1].Nofusedinputs != (ushort)8)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            }
                            if (logicBlocks[1].Inversionmask != (uint)0x0000)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            }
                            if (logicBlocks[1].Input[7] != logicBlocks[2].Address.GetValueAddr(1))
                            {
                                throw new ProfileConstandException("logicBlock_Or.Input[7]");
                            }

                            if (logicBlocks[2].Type != (ushort)1)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Type");
                            }
                            // Example: 18 functions require 18 - 14 = 4 used inputs on block 2.
                            if (logicBlocks[2].Nofusedinputs != (ushort)(channelFunctions.Count() - 14))
                            {
                                throw new ProfileConstandException("logicBlock_Or.Nofusedinputs");
                            }
                            if (logicBlocks[2].Inversionmask != (uint)0x0000)
                            {
                                throw new ProfileConstandException("logicBlock_Or.Inversionmask");
                            }
                        }
                        // logicBlock kann auch leer sein (bei config Fehler)
                        if (logicBlocks.Length > 0)
                        {
                            var i = 0;
                            // Walks the functions in the same order the writer used and compares
                            // each input with the output's ResultBlock. The first mismatch throws.
                            foreach (var item in channelFunctions)
                            {
                                if (i < 7)
                                {
                                    if (logicBlocks[0].Input[i] != item.ResultBlock)
                                    {
                                        throw new ProfileConstandException("logicBlock_Or.Input" + (i - 1).ToString());
                                    }
                                }
                                else if (i < 14)
                                {
                                    if (logicBlocks[1].Input[i - 7] != item.ResultBlock)
                                    {
                                        throw new ProfileConstandException("logicBlock_Or.Input" + (i - 1).ToString());
                                    }
                                }
                                else if (i < 21)
                                {
                                    if (logicBlocks[2].Input[i - 14] != item.ResultBlock)
                                    {
                                        throw new ProfileConstandException("logicBlock_Or.Input" + (i - 1).ToString());
                                    }
                                }
                                i++;
                            }

                            // channelList is only kept up to date here and is not used after the
                            // loop.
                            channelList.Remove(channelNo);
                        }
                    }
                }
            }
            // Makes the loaded LimitSuppressionEnabled the new baseline, so a freshly read profile
            // is not reported as changed.
            _changeDetector.SetOriginals();
        }
        #endregion Config

        #region UI-Part

        public string Name
        {
            get
            {
                // Looked up on every read, so the name follows the current language of the
                // resource dictionary.
                return i18nManager.GetResourceDictionary("LanviVia")["lblDigitalOutputs"] as string;
            }
        }
        public IEnumerable<DigitalOutDataObject> Outputs
        {
            get { return _outputs; }
        }

        /// <summary>
        /// Also set from item_PropertyChanged whenever any output's COK_Out selection changes.
        /// </summary>
        public bool COKSelected
        {
            get
            {
                return _cOKSelected;
            }
            set
            {
                _cOKSelected = value;
                RaisePropertyChanged(nameof(COKSelected));
            }
        }
        /// <summary>
        /// Defaults to true. ReadFromContainer only overrides it when BasisInfo holds the key.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        [GroupAttribute("DigitalOut")]
        public bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                _limitSuppressionEnabled = value;
                // The notification uses the constant, whose text matches this property's name.
                RaisePropertyChanged(LIMIT_SUPPRESSION_ENABLED);
            }
        }
        //muss GroupAttribute gesetzt werden
        public string Group { get { return "^DigitalOut$"; } }

        /// <summary>
        /// The attributes mark this count for the DigitalOut group summary, in order 10 before
        /// ConfCOK at 20.
        /// </summary>
        [Important(true), DisplayName("lblUsed"), Group("DigitalOut"), Order(10)]
        public string ConfFct
        {
            get
            {
                // Counts outputs with a function whose FuncId is neither 0 nor 9. FuncId 9 is
                // counted by ConfCOK instead.
                return Outputs.Count(d => d.SelectedFunction != null && d.SelectedFunction.FuncId != 0 && d.SelectedFunction.FuncId != 9).ToString();
            }
        }
        [Important(true), DisplayName("lblConfCOK"), Group("DigitalOut"), Order(20)]
        public string ConfCOK
        {
            get
            {
                // Counts outputs whose function has FuncId 9. Together with ConfFct, outputs with
                // FuncId 0 or no function are left out of both counts.
                return Outputs.Count(d => d.SelectedFunction != null && d.SelectedFunction.FuncId == 9).ToString();
            }
        }

        /// <summary>
        /// The same collection is cleared and refilled by Validate, so bindings to its items stay
        /// valid unless the setter replaces it.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> _checkresults = new System.Collections.ObjectModel.ObservableCollection<string>();
        /// <summary>
        /// Container für Fehlermeldungen
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> CheckResults
        {
            get
            {
                return _checkresults;
            }
            set
            {
                _checkresults = value;
                RaisePropertyChanged(nameof(CheckResults));
            }
        }

        /// <summary>
        ///  Verarbeite Validierung.
        /// </summary>
        private void Validate()
        {
            // Errors ausgeben
            CheckResults.Clear();
            // Each message gets the output's Header as a prefix, and its CR-LF pairs are removed
            // so it fits on one line.
            foreach (var item in _outputs)
            {
                foreach (var checkResults in item.Validate())
                {
                    CheckResults.Add(string.Format("{0}: {1}", item.Header, checkResults.Message.Replace("\r\n","")));
                }
            }
            // Raised so bindings that read CheckResults or its count re-evaluate, since the
            // collection object itself did not change.
            RaisePropertyChanged(nameof(CheckResults));
        }
        public bool CheckResultsAvailable
        {
            // Derived from the current CheckResults count.
            get { return CheckResults.Count() > 0; } 
            set { }  //this is necessary to trigger Binding after Load of a Profile
        }
        /// <summary>
        /// Gives every config group Error when any check result exists, otherwise Ok. Before
        /// ConfigGroups is first read the list is empty and nothing is set.
        /// </summary>
        private void SetCheckFailed()
        {
            foreach (var item in _configGroups)
            {
                item.CheckLevel = CheckResultsAvailable ? CheckLevel.Error : CheckLevel.Ok;
            }
        }

        #endregion UI-Part

        #region Reporting

        /// <summary>
        /// The hierarchie argument is not used. The labels are looked up once at the start, then
        /// rows are made for each output and one summary row at the end.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> ls = new List<ReportItem>();

            var strSelectedSource = i18nManager.GetResourceDictionary("LanviVia")["lblSelectedSource"] as string;
            var strSelectedFunction = i18nManager.GetResourceDictionary("LanviVia")["lblSelectedFunction"] as string;

            var strLimitA = i18nManager.GetResourceDictionary("LanviVia")["lblLimitA"] as string;
            var strLimitB = i18nManager.GetResourceDictionary("LanviVia")["lblLimitB"] as string;
            var strHysteresis = i18nManager.GetResourceDictionary("LanviVia")["lblHysteresis"] as string;

            var strCircuitMode = i18nManager.GetResourceDictionary("LanviVia")["lblCircuitMode"] as string;

            string groupKey = "lblDigitalOut";

            // props holds the sort offset for optional rows. It is declared outside the loop, so
            // its value carries on from one output to the next.
            int props = 3;   // orderNo
            // Immer Abstand von 10. Damit kann mit der Ordnung, falls nachlässig 
            // gearbeitet wird immer noch ein Item dazwischen.
            int OFFSET = 10;

            foreach (var item in Outputs)
            {
                // Each output gets its own group key by channel number, such as lblDigitalOut7 for
                // the first virtual output.
                groupKey = $"lblDigitalOut{item.ChannelNo}";
                // Header row of the output. PropsOrder is channel × 10, so channel 3 sorts at 30,
                // its source row at 31 and its later rows above that.
                ls.Add(new ReportItem
                {
                    Group = cfgGroup.DisplayName,
                    Description = item.Header,
                    StringValue = "",
                    GroupKey = groupKey,
                    GroupOrder = cfgGroup.UiOrder,
                    PropsOrder = item.ChannelNo * OFFSET
                });

                // Shows source and sub-source as "Item1-Item2" using their display names. This
                // assumes SelectedDataSource and both parts are set.
                ls.Add(new ReportItem
                {
                    Group = cfgGroup.DisplayName,
                    Description = strSelectedSource,
                    StringValue = $"{item.SelectedDataSource.Item1.DisplayName}-{item.SelectedDataSource.Item2.DisplayName}",
                    GroupKey = groupKey,
                    GroupOrder = cfgGroup.UiOrder,
                    PropsOrder = item.ChannelNo * OFFSET + 1
                });

                // Function, limits and hysteresis rows only appear for numeric sources. Example
                // for the first output: the function row gets 10 + 3 = 13, then limit A 14, if
                // active.
                if (item.SelectedDataSource.Item2 is NumericScalarSource)
                {
                    ls.Add(new ReportItem
                    {
                        Group = cfgGroup.DisplayName,
                        Description = strSelectedFunction,
                        StringValue = item.SelectedFunction.DisplayName,
                        GroupKey = groupKey,
                        GroupOrder = cfgGroup.UiOrder,
                        PropsOrder = item.ChannelNo * OFFSET + (props++)
                    });

                    if (item.LimitAActive)
                    {
                        ls.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = strLimitA,
                            StringValue = item.LimitANum.Value,
                            GroupKey = groupKey,
                            Unit = item.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = item.ChannelNo * OFFSET + (props++)
                        });
                    }

                    if (item.LimitBActive)
                    {
                        ls.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = strLimitB,
                            StringValue = item.LimitBNum.Value,
                            GroupKey = groupKey,
                            Unit = item.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = item.ChannelNo * OFFSET + (props++)
                        });
                    }

                    if (item.HysteresisActive)
                    {
                        ls.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = strHysteresis,
                            StringValue = item.HysteresisNum.Value,
                            GroupKey = groupKey,
                            Unit = item.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder,
                            PropsOrder = item.ChannelNo * OFFSET + (props++)
                        });

                    }
                }
                // Any source other than ScalarMeasurementOff gets a circuit-mode row.
                if (!(item.SelectedDataSource.Item1 is ScalarMeasurementOff))
                {
                    ls.Add(new ReportItem
                    {
                        Group = ConfigGroups.FirstOrDefault().DisplayName,
                        Description = strCircuitMode,
                        StringValue = item.SelectedCircuitMode.DisplayName,
                        GroupKey = groupKey,
                        GroupOrder = cfgGroup.UiOrder,
                        PropsOrder = item.ChannelNo * OFFSET + (props++)
                    });
                }
            }
            groupKey = "lblDigitalOut";

            // One closing row for the global limit-suppression flag, placed after the channel rows
            // by 9 × 10 plus the current props value.
            ls.Add(new ReportItem
            {
                Group = ConfigGroups.FirstOrDefault().DisplayName,
                Description = i18nManager.GetResourceDictionary("LanviVia")["lblLimitSuppression"] as string,
                StringValue = this.LimitSuppressionEnabled.ToString(),
                GroupKey = groupKey,
                GroupOrder = cfgGroup.UiOrder,
                PropsOrder = 9*OFFSET + (props++)
            });


            return ls;
        }

        #endregion Reporting
    }
}
