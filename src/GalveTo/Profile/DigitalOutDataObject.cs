/*
 * Holds the editable settings of one digital output channel (data source, switching function,
 * limits A and B, hysteresis and circuit mode) and moves them to and from an AtgContainer. The
 * constructor builds the data source list from every feeder measurement, works out which functions
 * fit the chosen source, picks defaults and only then starts change tracking, so its calls must
 * stay in their order. Selecting a data source sets off a chain: it recomputes the value ranges,
 * unit and tooltips, filters the functions again and updates the channel OK flag. WriteToContainer
 * and ReadFromContainer mirror each other. The write stores source and function ids in status
 * metadata and fills a DigitalOut block and log events; the read finds those ids again and checks
 * the block against the same values. Validate collects range and limit errors for display.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Prism.Mvvm;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Collection;
using CommonUIInterface.Extensions;
using CommonUIInterfaces.I18n;
using DixonBaseInterface.Common;
using DixonProfileModule.Common;
using StatusHelper = DixonProfileModule.Common.StatusHelper;
using DixonProfileModule.ProfileDixon;
using GalveTo.Profile.Functions;
using log4net;
using CommonServiceLocator;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

#endregion

namespace GalveTo.Profile
{
    /// <summary>
    /// Defines the <see cref="DigitalOutDataObject" />
    /// </summary>
    public class DigitalOutDataObject : BindableBase
    {
        /// <summary>
        /// The SELECTEDDATASCRPATHNEW
        /// </summary>
        protected const string SELECTED_DATA_SCR_PATH_NEW = "Config.TempProc.DO{0}.DScr.C";
        /// <summary>
        /// The SELECTEDFCTPATHNEW
        /// </summary>
        protected const string SELECTED_FCT_PATH_NEW = "Config.TempProc.DO{0}.Fct.C";

        #region Fields
        /// <summary>
        /// The feederMeasurement
        /// </summary>
        protected IScalarMeasurement[] feederMeasurement;
        /// <summary>
        /// The i18nManager
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// The _stdFunctions
        /// </summary>
        protected List<AbstractFunction> _stdFunctions = new List<AbstractFunction>();

        /// <summary>
        /// The _ba_digital_out
        /// </summary>
        private BlockAddress _ba_digital_out;

            /// <summary>
            /// The _ba_basisInfo
            /// </summary>
            private BlockAddress _ba_basisInfo;

            /// <summary>
            /// The _ba_systemState
            /// </summary>
            private BlockAddress _ba_systemState;

            /// <summary>
            /// The _availableDataSources
            /// </summary>
            private readonly
            ObservableRangeCollection<Tuple<IScalarMeasurement, AbstractScalarSource>>
            _availableDataSources = new
            ObservableRangeCollection<Tuple<IScalarMeasurement, AbstractScalarSource>>
            ();

            /// <summary>
            /// The _changeDetector
            /// </summary>
            private ChangeDetector<DigitalOutDataObject>
            _changeDetector;

            /// <summary>
            /// The _hasChanges
            /// </summary>
            private bool _hasChanges;
            /// <summary>
            /// The _selectedDataSource
            /// </summary>
            private Tuple<IScalarMeasurement, AbstractScalarSource>
            _selectedDataSource;

            /// <summary>
            /// The _selectedFunction
            /// </summary>
            private AbstractFunction _selectedFunction;

            /// <summary>
            /// The _availableFunctions
            /// </summary>
            private readonly ObservableCollection<AbstractFunction>
            _availableFunctions = new ObservableCollection<AbstractFunction>
            ();

            /// <summary>
            /// The _checkResultsAvailable
            /// </summary>
            private bool _checkResultsAvailable;
            /// <summary>
            /// The _header
            /// </summary>
            private string _header;

            /// <summary>
            /// The _InnerLimitA
            /// </summary>
            private double _InnerLimitA;

            /// <summary>
            /// The _LimitANum
            /// </summary>
            private AbstractNumericValueGetterSetter _LimitANum;
            /// <summary>
            /// The _tooltipLimitA
            /// </summary>
            private string _tooltipLimitA;

            /// <summary>
            /// The _InnerLimitB
            /// </summary>
            private double _InnerLimitB;

            /// <summary>
            /// The _LimitBNum
            /// </summary>
            private AbstractNumericValueGetterSetter _LimitBNum;
            /// <summary>
            /// The _tooltipLimitB
            /// </summary>
            private string _tooltipLimitB;

            /// <summary>
            /// The _InnerHysteresis
            /// </summary>
            private double _InnerHysteresis;

            /// <summary>
            /// The _HysteresisNum
            /// </summary>
            private AbstractNumericValueGetterSetter _HysteresisNum;
            /// <summary>
            /// The _tooltipHyst
            /// </summary>
            private string _tooltipHyst;

            /// <summary>
            /// The _available_CircuitMode
            /// </summary>
            private readonly
            ObservableCollection<CircuitModeI18NWrapper>
            _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>
            ();

            /// <summary>
            /// The _selectedcircuitMode
            /// </summary>
            private CircuitModeI18NWrapper
            _selectedcircuitMode;
            /// <summary>
            /// The _cokObject
            /// </summary>
            private DigitalOutCOKObject _cokObject;

            /// <summary>
            /// The _cOK_OutSelected
            /// </summary>
            private bool _cOK_OutSelected;

            /// <summary>
            /// The _minRangeA
            /// </summary>
            private double _minRangeA;

            /// <summary>
            /// The _maxRangeA
            /// </summary>
            private double _maxRangeA;

            /// <summary>
            /// The _minRangeB
            /// </summary>
            //konkrete Wertebereiche (für Grenzwert A und B)
            private double _minRangeB;

            /// <summary>
            /// The _maxRangeB
            /// </summary>
            private double _maxRangeB;
            /// <summary>
            /// The _maxHysteresis
            /// </summary>
            private double _maxHysteresis;

            /// <summary>
            /// The _scalarSourceUnit
            /// </summary>
            private string _scalarSourceUnit;

            /// <summary>
            /// The _unitDescription
            /// </summary>
            private string _unitDescription;
            #endregion

            #region constructor

            /// <summary>
            /// Initializes a new instance of the <see cref="DigitalOutDataObject"/> class.
            /// </summary>
            /// <param name="_channelNo">The _channelNo<see cref="byte"/></param>
            /// <param name="feeder">The feeder<see cref="IScalarMeasurement[]"/></param>
            /// <param name="cjcViewModel">The cjcViewModel<see cref="TempProcCJCViewModel"/></param>
            public DigitalOutDataObject(byte _channelNo, IScalarMeasurement[] feeder, TempProcCJCViewModel cjcViewModel)
            {
                // ChannelNo is set first because the header text, the digital output block address
                // and the COK object built below all read it.
                ChannelNo = _channelNo;
                feederMeasurement = feeder;
                // The feeder array must hold at least one measurement. An empty array is logged
                // and rejected with ArgumentException before any handler is attached.
                if (feederMeasurement.Length < 1)
                {
                    Log.Error("There should be at least one feeder!");
                    throw new ArgumentException("There should be at least one feeder!");
                }

                foreach (var measurement in feederMeasurement)
                {
                    // Weak subscription through PropertyChangedEventManager. Whenever a feeder
                    // raises a change for ScalarSources, IScalarSources_SourcesChanged rebuilds
                    // the data source list, and the feeder does not keep this object alive.
                    PropertyChangedEventManager.AddHandler(measurement, IScalarSources_SourcesChanged, nameof(IScalarMeasurement.ScalarSources));
                }

                // The header comes from the localized 'lblDout_X' format with the channel number
                // as {0}. i18nManager can already be used here because field initializers run
                // before the constructor body.
                Header = string.Format(i18nManager.GetResourceDictionary("GalveTo")["lblDout_X"] as string, ChannelNo);

                // The block addresses depend only on ChannelNo, so they are ready before any write
                // or read call needs them.
                InitBlockAddrs();

                // The getter-setters must exist before SetDefaultValues, which writes the default
                // limit strings through them; swapping these two calls would dereference null.
                InitNumericValueGetterSetter();
                // Defaults are applied before any data source is selected, so the change detector
                // started at the end treats them as part of the original state.
                SetDefaultValues();
                //Init the DataSources
                InitDataSources();

                // At this point InitDataSources has run with no previous selection, so
                // SelectedDataSource is null. The COK object is built only now because it receives
                // the filled AvailableDataSources collection, and InitStdFunctions must follow
                // because FunctionCOKWorkNormal captures COKObject.
                if (COKObject == null)
                {
                    //Es gibt eine eigenes Objekt für COK aber es wird für die Berechnung der Badewanne benötigt
                    COKObject = InitDigitalOutCOKObject(ChannelNo, AvailableDataSources, cjcViewModel);
                    // The channel OK output starts unselected; SetProfileDefaults later recomputes
                    // the flag through the SelectedDataSource setter.
                    COK_OutSelected = false;
                    // Forwards the COK object's HasChanges notifications, so bindings to this
                    // object's HasChanges read the combined value again.
                    PropertyChangedEventManager.AddHandler(COKObject, COKObject_HasChangesChanged, nameof(HasChanges));
                }

                //die Standfunction
                InitStdFunctions();
                // SelectedDataSource is still null here, so this call leaves AvailableFunctions
                // untouched. The real filtering happens when SetProfileDefaults assigns a source
                // and its setter calls this method again.
                UpdateAvailableFunctions();
                SetProfileDefaults(); //nachdem AvailabelFunctions bekannt sind!

                // Change tracking starts last, so every value chosen above becomes the original
                // state, and the assignments made during construction happen before any detector
                // exists to see them.
                InitChangeDetector();
            }

            /// <summary>
            /// The InitDigitalOutCOKObject
            /// </summary>
            /// <param name="channelNo">The channelNo<see cref="byte"/></param>
            /// <param name="availableDataSources">The availableDataSources<see cref="ObservableRangeCollection{Tuple{IScalarMeasurement, AbstractScalarSource}}"/></param>
            /// <param name="cjcViewModel">The cjcViewModel<see cref="TempProcCJCViewModel"/></param>
            /// <returns>The <see cref="DigitalOutCOKObject"/></returns>
            protected virtual DigitalOutCOKObject InitDigitalOutCOKObject(byte channelNo, ObservableRangeCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> availableDataSources, TempProcCJCViewModel cjcViewModel)
            {
                // Virtual so a derived class can supply its own COK object; the base version
                // builds a DigitalOutCOKObject for this channel and the shared data source list.
                return new DigitalOutCOKObject(ChannelNo, AvailableDataSources, cjcViewModel);
            }

            /// <summary>
            /// The SetProfileDefaults
            /// </summary>
            private void SetProfileDefaults()
            {
                // Looks for a TempProcInputSubCh entry whose ChannelNo equals this output's
                // number. Example: digital output 2 with sources listed for 1A, 1B, 2A and 2B
                // picks 2A, the first match in list order.
                if (AvailableDataSources.Where(t => t.Item1 is TempProcInputSubCh && ((TempProcInputSubCh) t.Item1).ChannelNo == ChannelNo)
                                        .FirstOrDefault() == null)
                {
                    // With no matching input the output starts switched off, using the
                    // ScalarMeasurementOff entry and the function whose FuncId is 0. The source is
                    // assigned first because its setter rebuilds AvailableFunctions, which the
                    // function lookup then reads.
                    SelectedDataSource = AvailableDataSources.FirstOrDefault(x => x.Item1 is ScalarMeasurementOff);
                    SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                }
                else
                {
                    // A matching input exists. The function is left to UpdateAvailableFunctions,
                    // which the setter calls and which picks the first function with a non-zero
                    // FuncId for that source.
                    SelectedDataSource = AvailableDataSources.FirstOrDefault(t => t.Item1 is TempProcInputSubCh && ((TempProcInputSubCh) t.Item1).ChannelNo == ChannelNo);
                }
            }

            /// <summary>
            /// The COKObject_HasChangesChanged
            /// </summary>
            /// <param name="sender">The sender<see cref="object"/></param>
            /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
            private void COKObject_HasChangesChanged(object sender, PropertyChangedEventArgs e)
            {
                // Raised again under this object's property name because HasChanges also reports
                // the COK object's changes.
                RaisePropertyChanged(nameof(HasChanges));
            }

            /// <summary>
            /// The InitChangeDetector
            /// </summary>
            protected virtual void InitChangeDetector()
            {
                // SetHasChanges lets the detector push its result into the protected HasChanges
                // setter.
                _changeDetector = new ChangeDetector<DigitalOutDataObject>(this)
                {
                    SetHasChanges = x => HasChanges = x
                };
                // Only these six properties are tracked. The ranges, tooltips and unit are all
                // derived from the source and are left out.
                _changeDetector.Add(x => x.SelectedDataSource);
                _changeDetector.Add(x => x.SelectedFunction);
                _changeDetector.Add(x => x.InnerLimitA);
                _changeDetector.Add(x => x.InnerLimitB);
                _changeDetector.Add(x => x.InnerHysteresis);
                _changeDetector.Add(x => x.SelectedCircuitMode);

                // Takes the current values as the originals to compare against.
                ChangeDetectorSetOriginals();
            }

            /// <summary>
            /// The ChangeDetectorSetOriginals
            /// </summary>
            protected virtual void ChangeDetectorSetOriginals()
            {
                // Virtual so derived classes that track more properties can set their originals
                // too; ReadFromContainer calls this again after loading.
                _changeDetector.SetOriginals();
            }

            /// <summary>
            /// Gets or sets a value indicating whether HasChanges
            /// </summary>
            public bool HasChanges
            {
                get
                {
                    // True when either this object's tracked properties or the COK object report
                    // changes. The getter needs COKObject to be set, which the constructor does
                    // before change tracking starts.
                    return _hasChanges || COKObject.HasChanges;
                }
                protected set
                {
                    _hasChanges = value;
                    RaisePropertyChanged(nameof(HasChanges));
                }
            }

            /// <summary>
            /// The IScalarSources_SourcesChanged
            /// </summary>
            /// <param name="sender">The sender<see cref="object"/></param>
            /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
            private void IScalarSources_SourcesChanged(object sender, PropertyChangedEventArgs e)
            {
                // The feeder sources changed, so the whole list is rebuilt; the selection is kept
                // only if an equal tuple remains.
                InitDataSources();
            }

            /// <summary>
            /// The InitStdFunctions
            /// </summary>
            private void InitStdFunctions()
            {
                // Clearing first lets the method run again without duplicates. The catalogue holds
                // one instance per function, and AvailableFunctions reuses those same instances,
                // so an earlier selection can be found again in the filtered list.
                _stdFunctions.Clear();
                _stdFunctions.Add(new FunctionOff());
                _stdFunctions.Add(new FunctionGreaterThan());
                _stdFunctions.Add(new FunctionGreaterThanLatch());
                _stdFunctions.Add(new FunctionLessThan());
                _stdFunctions.Add(new FunctionLessThanLatch());
                _stdFunctions.Add(new FunctionWindow());
                _stdFunctions.Add(new FunctionWindowLatch());
                _stdFunctions.Add(new FunctionWorkNormal());
                _stdFunctions.Add(new FunctionWorkInverse());
                // This function is bound to COKObject, so the COK object must exist before this
                // method runs.
                _stdFunctions.Add(new FunctionCOKWorkNormal(COKObject));
            }

            /// <summary>
            /// The UpdateAvailableFunctions
            /// </summary>
            private void UpdateAvailableFunctions()
            {
                // When no source is selected, the function list and the selection are left as they
                // were.
                if (SelectedDataSource != null)
                {
                    //Merke mir die Funktion, falls die Funktion in der neuen vorhanden ist, die ausgewählt ist!
                    var oldSelectedFunction = SelectedFunction;

                    // The old selection is saved just above, before the list is cleared, so it can
                    // be restored if the new source still offers it.
                    AvailableFunctions.Clear();

                    // Filters by source type: numeric sources get the numeric functions, binary
                    // sources the binary ones and COK sources only FunctionCOKWorkNormal. A source
                    // that matches several of these checks gets all of those functions. A source
                    // of none of these types leaves the list empty and SelectedFunction null.
                    if (!(SelectedDataSource.Item2 is OffScalarSource))
                    {
                        if (SelectedDataSource.Item2 is NumericScalarSource)
                        {
                            foreach (var f in _stdFunctions.Where(x => x is AbstractNumericFunction))
                            {
                                AvailableFunctions.Add(f);
                            }
                        }

                        if (SelectedDataSource.Item2 is BinaryScalarSource)
                        {
                            foreach (var f in _stdFunctions.Where(x => x is AbstractBinaryFunction))
                            {
                                AvailableFunctions.Add(f);
                            }
                        }

                        if (SelectedDataSource.Item2 is COKScalarSource)
                        {
                            foreach (var f in _stdFunctions.Where(x => x is FunctionCOKWorkNormal))
                            {
                                AvailableFunctions.Add(f);
                            }
                        }
                    }
                    else
                    {
                        // An Off source offers only the catalogue function with FuncId 0.
                        AvailableFunctions.Add(_stdFunctions.FirstOrDefault(f => f.FuncId == 0));
                    }

                    if (oldSelectedFunction != null)
                    {
                        // Example: the source changes from a numeric one with FunctionWindow
                        // selected to a binary one. Window is no longer offered, so the first
                        // function with a non-zero FuncId in the new list is selected instead.
                        if (!AvailableFunctions.Contains(oldSelectedFunction))
                        {
                            //Die Funktion ist nicht mher vorhandn, nimm die erste die NumericFunction ist
                            SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId != 0);
                        }
                        else
                        {
                            SelectedFunction = oldSelectedFunction;
                        }
                    }
                    else
                    {
                        // With no earlier selection, the first function whose FuncId is not 0 is
                        // preferred.
                        SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId != 0);
                    }

                    // Fallback for lists that hold only the FuncId 0 entry, such as the one for an
                    // Off source; SelectedFunction stays null only when the list is empty.
                    if (SelectedFunction == null)
                    {
                        SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                    }
                }
            }

            /// <summary>
            /// The UpdateCOKVisibility
            /// </summary>
            private void UpdateCOKVisibility()
            {
                if (SelectedDataSource != null)
                {
                    // Controls the channel OK section. The flag is true only while the selected
                    // measurement is a ChannelOKScalarMeasurement; a null selection leaves it
                    // unchanged.
                    COK_OutSelected = (SelectedDataSource.Item1 is ChannelOKScalarMeasurement);
                }
            }

            /// <summary>
            /// The InitDataSources
            /// </summary>
            private void InitDataSources()
            {
                // Saved before the clear because the rebuilt list holds new tuple objects, and the
                // old selection has to be matched against them.
                var selectedBefore = SelectedDataSource;

                _availableDataSources.Clear();

                // Cross product of the feeders and their sources, in feeder order. Example: two
                // feeders with three and four sources give seven tuples, the first feeder's three
                // coming first.
                var allTuple = from x in feederMeasurement from y in x.ScalarSources select Tuple.Create(x, y);
                // AddRange fills _availableDataSources, the same collection the property returns.
                // The check below uses Contains, and Tuple equality compares both items, so a
                // rebuilt tuple holding the same measurement and source still counts as the old
                // selection.
                AvailableDataSources.AddRange(allTuple);

                //Hole mit alter Measurment und in der neuen Liste ist es dabei?
                if (selectedBefore != null && AvailableDataSources.Contains(selectedBefore))
                {
                    // Assigning again runs the setter, which subscribes to the source again and
                    // recomputes the ranges. When no equal tuple exists, the selection becomes
                    // null, and that leaves the function list as it was.
                    SelectedDataSource = selectedBefore;
                }
                else
                {
                    //Darf nicht selektiert sein
                    SelectedDataSource = null;
                }
            }
            #endregion

            #region DigitalOutConstructorValues

            /// <summary>
            /// The SetDefaultValues
            /// </summary>
            protected virtual void SetDefaultValues()
            {
                // The defaults are written as strings through the getter-setters bound to
                // InnerLimitA, InnerLimitB and InnerHysteresis.
                LimitANum.Value = "250";
                LimitBNum.Value = "350";
                HysteresisNum.Value = "5";

                // CLOSED is added before OPEN, so FirstOrDefault makes CLOSED the default circuit
                // mode. The list is added to without being cleared, so this must run once per
                // instance.
                AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.CLOSED, "GalveTo"));
                AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.OPEN, "GalveTo"));
                SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault();
            }
            #endregion DigitalOutConstructorValues

            #region Blockadressen

            /// <summary>
            /// The InitBlockAddrs
            /// </summary>
            private void InitBlockAddrs()
            {
                // System state and metadata use index 1. Only the digital output block is indexed
                // by the channel number; channel 3, for example, gives a COMPONENT_DIGITAL_OUTPUT
                // address with index 3.
                _ba_systemState = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
                _ba_basisInfo = new BlockAddress(BlockAddress.COMPONENT_METADATA, 1, 0);
                _ba_digital_out = new BlockAddress(BlockAddress.COMPONENT_DIGITAL_OUTPUT, ChannelNo, 0);
            }
            #endregion

            #region NumericValueGetterSetter

            /// <summary>
            /// The InitNumericValueGetterSetter
            /// </summary>
            protected virtual void InitNumericValueGetterSetter()
            {
                // The IElementListCreator service creates each getter-setter for this object and
                // one property expression, tying LimitANum, LimitBNum and HysteresisNum to
                // InnerLimitA, InnerLimitB and InnerHysteresis.
                var elc = ServiceLocator.Current.GetInstance<IElementListCreator>();
                LimitANum = elc.CreateSingleNumericValueGetterSetter(this, x => x.InnerLimitA);
                LimitBNum = elc.CreateSingleNumericValueGetterSetter(this, x => x.InnerLimitB);
                HysteresisNum = elc.CreateSingleNumericValueGetterSetter(this, x => x.InnerHysteresis);
            }
            #endregion

            #region AvailableDataSources
            /// <summary>
            /// Gets the AvailableDataSources
            /// </summary>
            public ObservableRangeCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> AvailableDataSources
            {
                get
                {
                    // The collection instance never changes, so bindings stay attached while
                    // InitDataSources clears and refills it.
                    return _availableDataSources;
                }
            }

            /// <summary>
            /// Gets or sets the SelectedDataSource
            /// </summary>
            [CommonDAVFramework.Attributes.Group("DigitalOut")]
            [Description("lblDataSource")]
            [DisplayName("lblDataSource")]
            public Tuple<IScalarMeasurement, AbstractScalarSource> SelectedDataSource
            {
                get
                {
                    return _selectedDataSource;
                }
                set
                {
                    // The handler moves from the old source to the new one. With an empty property
                    // name, PropertyChangedEventManager delivers every property change of the
                    // source, so changes on the source itself also update the ranges and unit
                    // here.
                    if (_selectedDataSource?.Item2 != null)
                    {
                        PropertyChangedEventManager.RemoveHandler(_selectedDataSource.Item2, selectedDataSource_PropertyChanged, string.Empty);
                    }

                    _selectedDataSource = value;

                    if (_selectedDataSource?.Item2 != null)
                    {
                        PropertyChangedEventManager.AddHandler(_selectedDataSource.Item2, selectedDataSource_PropertyChanged, string.Empty);
                    }

                    // Called directly with null arguments, which the handler ignores, so the
                    // ranges, unit and tooltips match the new source before the functions are
                    // filtered below. The SelectedFunction setter then computes MaxHysteresis from
                    // the new ranges.
                    selectedDataSource_PropertyChanged(null, null);

                    RaisePropertyChanged(nameof(SelectedDataSource));
                    // The functions are filtered first and the channel OK flag is updated after; a
                    // null value skips the work in both methods.
                    UpdateAvailableFunctions();
                    UpdateCOKVisibility();
                }
            }

            /// <summary>
            /// The selectedDataSource_PropertyChanged
            /// </summary>
            /// <param name="sender">The sender<see cref="object"/></param>
            /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
            private void selectedDataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Limits A and B share one range, taken from the source. A null or non-numeric
                // source gives 0 for both minimum and maximum.
                MinRangeA = GetMinRange(_selectedDataSource);
                MaxRangeA = GetMaxRange(_selectedDataSource);
                MinRangeB = GetMinRange(_selectedDataSource);
                MaxRangeB = GetMaxRange(_selectedDataSource);
                // A null source gives 'unit_none'; the setter reacts only to an actual change.
                ScalarSourceUnit = GetScalarSourceUnit(_selectedDataSource);
            }
            #endregion

            #region AvailableFunctions

            /// <summary>
            /// Gets the AvailableFunctions
            /// </summary>
            public ObservableCollection<AbstractFunction> AvailableFunctions
            {
                get
                {
                    return _availableFunctions;
                }
            }

            /// <summary>
            /// Gets or sets the SelectedFunction
            /// </summary>
            [CommonDAVFramework.Attributes.Group("DigitalOut")]
            [Selection(nameof(AvailableFunctions), "DisplayName")]
            public AbstractFunction SelectedFunction
            {
                get
                {
                    return _selectedFunction;
				}
                set
                {
                    // The lines after SetProperty run even when the value is unchanged, so
                    // MaxHysteresis and SrcInfo are always refreshed.
                    SetProperty(ref _selectedFunction, value);
                    MaxHysteresis = CreateMaxHysteresis();
                    if (_selectedFunction != null)
                    {
                        // Tags the function with this output's number as text, for example '3' for
                        // channel 3. Each object builds its own function instances, so each output
                        // tags only its own.
                        _selectedFunction.SrcInfo = ChannelNo.ToString();
					}
                }
            }
            #endregion

            #region CheckResult
            /// <summary>
            /// The Validate
            /// </summary>
            /// <returns>The <see cref="ObservableCollection{CheckResult}"/></returns>
            public virtual ObservableCollection<CheckResult> Validate()
            {
                // Every call collects its results in a new collection.
                var foundCheckResults = new ObservableCollection<CheckResult>();

                //CheckRanges
                var rangeCheckResult = CheckRanges();
                // CheckRanges returns at most one result: the missing-source result, or else the
                // last failing range or limit-order check.
                if (rangeCheckResult != null)
                {
                    foundCheckResults.Add(rangeCheckResult);
                }

                // The per-field checks run only for fields that the selected function marks
                // active, so inactive fields produce no results.
                if (SelectedDataSource != null && SelectedFunction != null)
                {
                    if (SelectedFunction.LimitA_Active)
                    {
                        LimitANum.Validate(foundCheckResults);
                    }

                    if (SelectedFunction.LimitB_Active)
                    {
                        LimitBNum.Validate(foundCheckResults);
                    }

                    if (SelectedFunction.Hysteresis_Active)
                    {
                        HysteresisNum.Validate(foundCheckResults);
                    }
                }

                // Example: with no source selected, CheckRanges gives one result and the per-field
                // checks are skipped, so CheckResultAvailable becomes true with one entry.
                CheckResultAvailable = foundCheckResults.Count > 0;
                return foundCheckResults;
            }

            /// <summary>
            /// Gets or sets a value indicating whether CheckResultAvailable
            /// </summary>
            public bool CheckResultAvailable
            {
                get
                {
                    return _checkResultsAvailable;
                }
                set
                {
                    if (_checkResultsAvailable != value)
                    {
                        SetProperty(ref _checkResultsAvailable, value);
                    }
                }
            }
            #endregion

            #region Header
            /// <summary>
            /// Gets or sets the Header
            /// </summary>
            public string Header
            {
                get
                {
                    return _header;
                }
                set
                {
                    if (_header != value)
                    {
                        SetProperty(ref _header, value);
                    }
                }
            }
            #endregion Header

            #region GrenzwertA

            /// <summary>
            /// Gets or sets the InnerLimitA
            /// </summary>
            [RangeValidator(Min = "!MinRangeA", Max = "!MaxRangeA")]
            [Unit("!ScalarSourceUnit", "false")]
            [Description("!TooltipLimitA")]
            [DisplayName("lblLimitA")]
            [CommonDAVFramework.Attributes.Active("!LimitAActive")]
            public double InnerLimitA
            {
                // The attributes above take their bounds, unit, tooltip and active flag from the
                // '!'-prefixed names MinRangeA, MaxRangeA, ScalarSourceUnit, TooltipLimitA and
                // LimitAActive. All of these are properties of this class, so renaming one means
                // changing the attribute too.
                get
                {
                    return _InnerLimitA;
                }
                set
                {
                    // There is no equality check, so every assignment notifies and recomputes
                    // MaxHysteresis, which reads InnerLimitA for the LessThan and Window
                    // functions.
                    _InnerLimitA = value;
                    RaisePropertyChanged(nameof(InnerLimitA));
                    MaxHysteresis = CreateMaxHysteresis();
                }
            }

            /// <summary>
            /// Gets or sets the LimitANum
            /// </summary>
            public AbstractNumericValueGetterSetter LimitANum
            {
                // LimitANum is the numeric editing wrapper for limit A; Validate delegates its
                // field check to it.
                get { return _LimitANum; }
                set { _LimitANum = value; }
            }

            /// <summary>
            /// The CreateTooltipLimitA
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            private string CreateTooltipLimitA()
            {
                // Example: a range of -50 to 1000 gives '-50 - 1000 ' followed by the localized
                // unit name.
                return $"{MinRangeA} - {MaxRangeA} {UnitDescription}";
            }

            /// <summary>
            /// Gets or sets the TooltipLimitA
            /// </summary>
            public string TooltipLimitA
            {
                get
                {
                    return _tooltipLimitA;
                }
                private set
                {
                    if (_tooltipLimitA != value)
                        SetProperty(ref _tooltipLimitA, value);
                }
            }
            #endregion

            #region GrenzwertB

            /// <summary>
            /// Gets or sets the InnerLimitB
            /// </summary>
            [RangeValidator(Min = "!MinRangeB", Max = "!MaxRangeB")]
            [Unit("!ScalarSourceUnit", "false")]
            [Description("!TooltipLimitB")]
            [DisplayName("lblLimitB")]
            [CommonDAVFramework.Attributes.Active("!LimitBActive")]
            public double InnerLimitB
            {
                // As for limit A, the attributes above read MinRangeB, MaxRangeB,
                // ScalarSourceUnit, TooltipLimitB and LimitBActive by name.
                get
                {
                    return _InnerLimitB;
                }
                set
                {
                    // Every assignment notifies and recomputes MaxHysteresis, which reads
                    // InnerLimitB for the GreaterThan and Window functions.
                    _InnerLimitB = value;
                    RaisePropertyChanged(nameof(InnerLimitB));
                    MaxHysteresis = CreateMaxHysteresis();
                }
            }

            /// <summary>
            /// Gets or sets the LimitBNum
            /// </summary>
            public AbstractNumericValueGetterSetter LimitBNum
            {
                get { return _LimitBNum; }
                set { _LimitBNum = value; }
            }

            /// <summary>
            /// The CreateTooltipLimitB
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            private string CreateTooltipLimitB()
            {
                // Uses the B range, which holds the same values as the A range because both come
                // from the same source.
                return $"{MinRangeB} - {MaxRangeB} {UnitDescription}";
            }

            /// <summary>
            /// Gets or sets the TooltipLimitB
            /// </summary>
            public string TooltipLimitB
            {
                get
                {
                    return _tooltipLimitB;
                }
                private set
                {
                    if (_tooltipLimitB != value)
                        SetProperty(ref _tooltipLimitB, value);
                }
            }
            #endregion

            #region Hysterese

            /// <summary>
            /// Gets or sets the InnerHysteresis
            /// </summary>
            [RangeValidator(Min = "0", Max = "!MaxHysteresis")]
            [Unit("!ScalarSourceUnit", "true")]
            [Description("!TooltipHyst")]
            [DisplayName("lblHysteresis")]
            [CommonDAVFramework.Attributes.Active("!HysteresisActive")]
            public double InnerHysteresis
            {
                // The attribute above bounds the hysteresis from 0 to MaxHysteresis and turns it
                // on only while HysteresisActive is true.
                get
                {
                    return _InnerHysteresis;
                }
                set
                {
                    // Setting the hysteresis does not recompute MaxHysteresis, so the value never
                    // feeds back into its own bound.
                    _InnerHysteresis = value;
                    RaisePropertyChanged(nameof(InnerHysteresis));
                }
            }

            /// <summary>
            /// Gets or sets the HysteresisNum
            /// </summary>
            public AbstractNumericValueGetterSetter HysteresisNum
            {
                get { return _HysteresisNum; }
                set { _HysteresisNum = value; }
            }

            /// <summary>
            /// The CreateTooltipHyst
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            private string CreateTooltipHyst()
            {
                // Here {0} interpolates the literal 0, so the text reads, for example, '0 - 99 '
                // plus the unit name, matching the fixed lower bound of the validator.
                return $"{0} - {MaxHysteresis} {UnitDescription}";
            }

            /// <summary>
            /// Gets or sets the TooltipHyst
            /// </summary>
            public string TooltipHyst
            {
                get
                {
                    return _tooltipHyst;
                }
                private set
                {
                    if (_tooltipHyst != value)
                        SetProperty(ref _tooltipHyst, value);
                }
            }

            /// <summary>
            /// Gets the OutputType
            /// </summary>
            public virtual string OutputType
            {
                get
                {
                    // Virtual; the base returns the localized 'lblHardware' text from the GalveTo
                    // resources.
                    return i18nManager.GetResourceDictionary("GalveTo")["lblHardware"] as string;
                }
            }
            #endregion

            #region AvailableCircuitMode

            /// <summary>
            /// Gets or sets the SelectedCircuitMode
            /// </summary>
            [CommonDAVFramework.Attributes.Group("DigitalOut")]
            [Selection(nameof(AvailableCircuitMode), "EnumDisplayName")]
            public virtual CircuitModeI18NWrapper SelectedCircuitMode
            {
                get { return _selectedcircuitMode; }
                set
                {
                    if (_selectedcircuitMode != value)
                        SetProperty(ref _selectedcircuitMode, value);
                }
            }

            /// <summary>
            /// Gets the CircuitModeVisible
            /// </summary>
            public virtual Visibility CircuitModeVisible
            {
                get
                {
                    // Virtual; the base always shows the circuit mode selection.
                    return Visibility.Visible;
                }
            }

            /// <summary>
            /// Gets the AvailableCircuitMode
            /// </summary>
            public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitMode
            {
                get { return _availableCircuitMode; }
            }
            #endregion AvailableCircuitMode

            #region COK_Output

            /// <summary>
            /// Gets or sets the COKObject
            /// </summary>
            public DigitalOutCOKObject COKObject
            {
                get
                {
                    return _cokObject;
                }
                set
                {
                    if (_cokObject != value)
                    {
                        SetProperty(ref _cokObject, value);
                    }
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether COK_OutSelected
            /// </summary>
            public bool COK_OutSelected
            {
                get
                {
                    return _cOK_OutSelected;
                }
                set
                {
                    if (_cOK_OutSelected != value)
                    {
                        SetProperty(ref _cOK_OutSelected, value);
                    }
                }
            }
            #endregion COK_Output

            #region Group
            /// <summary>
            /// Gets the Group
            /// </summary>
            public string Group
            {
                get
                {
                    // A constant string that wraps the 'DigitalOut' group name used by the Group
                    // attributes above in ^ and $.
                    return "^DigitalOut$";
                }
            }
            #endregion

            //konkrete Wertebereiche (für Grenzwert A und B)
            /// <summary>
            /// Gets or sets the MinRangeA
            /// </summary>
            public double MinRangeA
            {
                get
                {
                    return _minRangeA;
                }
                private set
                {
                    // Runs only on an actual change: it recomputes MaxHysteresis, which may read
                    // this range, and rebuilds the limit A tooltip.
                    if (_minRangeA != value)
                    {
                        SetProperty(ref _minRangeA, value);
                        // MaxHystereseMerken
                        MaxHysteresis = CreateMaxHysteresis();
                        //update tooltip
                        TooltipLimitA = CreateTooltipLimitA();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the MaxRangeA
            /// </summary>
            public double MaxRangeA
            {
                get
                {
                    return _maxRangeA;
                }
                private set
                {
                    if (_maxRangeA != value)
                    {
                        // Same steps as MinRangeA: recompute MaxHysteresis and rebuild the limit A
                        // tooltip.
                        SetProperty(ref _maxRangeA, value);
                        //MaxHystereseMerken
                        MaxHysteresis = CreateMaxHysteresis();
                        //update tooltip
                        TooltipLimitA = CreateTooltipLimitA();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the MinRangeB
            /// </summary>
            public double MinRangeB
            {
                get
                {
                    return _minRangeB;
                }
                private set
                {
                    if (_minRangeB != value)
                    {
                        // Same pattern for the B range, rebuilding the limit B tooltip instead.
                        SetProperty(ref _minRangeB, value);
                        // MaxHystereseMerken
                        MaxHysteresis = CreateMaxHysteresis();
                        //update tooltip
                        TooltipLimitB = CreateTooltipLimitB();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the MaxRangeB
            /// </summary>
            public double MaxRangeB
            {
                get
                {
                    return _maxRangeB;
                }
                private set
                {
                    if (_maxRangeB != value)
                    {
                        // Same steps as MinRangeB: recompute MaxHysteresis and rebuild the limit B
                        // tooltip.
                        SetProperty(ref _maxRangeB, value);
                        //MaxHystereseMerken
                        MaxHysteresis = CreateMaxHysteresis();
                        //update tooltip
                        TooltipLimitB = CreateTooltipLimitB();
                    }
                }
            }

            /// <summary>
            /// The GetMinRange
            /// </summary>
            /// <param name="t">The t<see cref="Tuple{IScalarMeasurement, AbstractScalarSource}"/></param>
            /// <returns>The <see cref="double"/></returns>
            private double GetMinRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
            {
                // A null tuple or a non-numeric source gives 0.0; GetMaxRange below follows the
                // same rule.
                var scalarSource = t?.Item2 as NumericScalarSource;
                return scalarSource != null ? scalarSource.RangeMin : 0.0;
            }

            /// <summary>
            /// The GetMaxRange
            /// </summary>
            /// <param name="t">The t<see cref="Tuple{IScalarMeasurement, AbstractScalarSource}"/></param>
            /// <returns>The <see cref="double"/></returns>
            private double GetMaxRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
            {
                return (t?.Item2 as NumericScalarSource)?.RangeMax ?? 0.0;
            }

            /// <summary>
            /// Maximale Hystere
            /// </summary>
            /// <returns>The <see cref="double"/></returns>
            private double CreateMaxHysteresis()
            {
                // These checks use 'is', so a type derived from one of these functions takes the
                // same branch. Example for GreaterThan: InnerLimitB 350 and MinRangeB -50 give
                // |350 - (-50) - 1| = 399.
                if (SelectedFunction is FunctionGreaterThan) //Grenzwert B unten
                {
                    double doublevalueForHyst = Math.Abs(InnerLimitB - MinRangeB - 1);

                    doublevalueForHyst = Math.Round(doublevalueForHyst, 3);

                    return doublevalueForHyst;
                }

                // Example for LessThan: MaxRangeA 1000 and InnerLimitA 250 give |1000 - 250 - 1| =
                // 749.
                if (SelectedFunction is FunctionLessThan) //Grenzwert A oben
                {
                    double doublevalueForHyst = Math.Abs(MaxRangeA - InnerLimitA - 1);

                    doublevalueForHyst = Math.Round(doublevalueForHyst, 3);

                    return doublevalueForHyst;
                }

                // Example for Window: InnerLimitB 350 and InnerLimitA 250 give |350 - 250 - 1| =
                // 99. Math.Abs keeps the result non-negative even when the limits are in reverse
                // order.
                if (SelectedFunction is FunctionWindow)
                {
                    double doublevalueForHyst = Math.Abs(InnerLimitB - InnerLimitA - 1);

                    doublevalueForHyst = Math.Round(doublevalueForHyst, 3);

                return doublevalueForHyst;
                }

                //Es muss welche geben
                double valueForHyst = Math.Abs((MaxRangeB - MinRangeB) * 0.2);

                // Any other function, or no function at all, uses 20 % of the B range: -50 to 1000
                // gives |1050 * 0.2| = 210, and a range of 0 to 0 gives 0. Every branch rounds to
                // three decimals, so 12.34567 becomes 12.346.
                valueForHyst = Math.Round(valueForHyst, 3);

                return valueForHyst;
            }

            /// <summary>
            /// Gets or sets the MaxHysteresis
            /// </summary>
            public double MaxHysteresis
            {
                get
                {
                    return _maxHysteresis;
                }
                private set
                {
                    // Only an actual change rebuilds the hysteresis tooltip, so recomputing an
                    // equal value raises no notification.
                    if (_maxHysteresis != value)
                    {
                        SetProperty(ref _maxHysteresis, value);
                        TooltipHyst = CreateTooltipHyst();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the ScalarSourceUnit
            /// </summary>
            public string ScalarSourceUnit
            {
                get
                {
                    return _scalarSourceUnit;
                }
                private set
                {
                    if (_scalarSourceUnit != value)
                    {
                        SetProperty(ref _scalarSourceUnit, value);
                        // A new unit refreshes the localized description, which in turn rebuilds
                        // all three tooltips.
                        UnitDescription = CreateUnitDescription();
                }
            }
            }

            /// <summary>
            /// The GetScalarSourceUnit
            /// </summary>
            /// <param name="t">The t<see cref="Tuple{IScalarMeasurement, AbstractScalarSource}"/></param>
            /// <returns>The <see cref="string"/></returns>
            private string GetScalarSourceUnit(Tuple<IScalarMeasurement, AbstractScalarSource> t)
            {
                if (t == null) return "unit_none";
                // Otherwise the source's UnitId is the unit key that CreateUnitDescription passes
                // to GetUnitName.
                return t.Item2.UnitId;
            }

            /// <summary>
            /// The CreateUnitDescription
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            private string CreateUnitDescription()
            {
                // Looked up through i18nManager each time the unit changes.
                return i18nManager.GetUnitName(ScalarSourceUnit);
            }

            /// <summary>
            /// Gets or sets the UnitDescription
            /// </summary>
            public string UnitDescription
            {
                get
                {
                    return _unitDescription;
                }
                protected set
                {
                    if (_unitDescription != value)
                    {
                        // The tooltips for A, B and the hysteresis all end with the unit name, so
                        // each is rebuilt here.
                        SetProperty(ref _unitDescription, value);
                        //update tooltips
                        TooltipLimitA = CreateTooltipLimitA();
                        TooltipLimitB = CreateTooltipLimitB();
                        TooltipHyst = CreateTooltipHyst();
                    }
                }
            }

            /// <summary>
            /// Gets a value indicating whether LimitAActive
            /// </summary>
            public bool LimitAActive
            {
                // False while no function is selected; the Active attribute on InnerLimitA names
                // this property.
                get { return SelectedFunction != null && SelectedFunction.LimitA_Active; }
            }

            /// <summary>
            /// Gets a value indicating whether LimitBActive
            /// </summary>
            public bool LimitBActive
            {
                // False while no function is selected; the Active attribute on InnerLimitB names
                // this property.
                get { return SelectedFunction != null && SelectedFunction.LimitB_Active; }
            }

        /// <summary>
        /// Gets a value indicating whether HysteresisActive
        /// </summary>
        public bool HysteresisActive
        {
            get
            {
                // False while no function is selected; the Active attribute on InnerHysteresis
                // names this property.
                return SelectedFunction != null && SelectedFunction.Hysteresis_Active;
            }
        }

        #region Check Functions

        /// <summary>
        /// The CheckRanges
        /// </summary>
        /// <returns>The <see cref="CheckResult"/></returns>
        public CheckResult CheckRanges()
            {
                // A missing source is reported on its own; the range checks run only when a source
                // is selected.
                var selectedSourceCheck = CheckSelectedSource();

                if (selectedSourceCheck == null)
                {
                    if (SelectedFunction != null)
                    {
                        if (SelectedFunction.LimitA_Active)
                        {
                            // Example: a source whose range is 0 to 0, as a non-numeric one
                            // yields, fails this check whenever the function uses limit A.
                            if (MinRangeA >= MaxRangeA)
                            {
                                selectedSourceCheck = GetCheckResult(() => MaxRangeA, () => MinRangeA);
                            }
                        }

                        if (SelectedFunction.LimitB_Active)
                        {
                            if (MinRangeB >= MaxRangeB)
                            {
                                selectedSourceCheck = GetCheckResult(() => MaxRangeB, () => MinRangeB);
                            }
                        }

                        // The limit-order check runs last, so when several checks fail its result
                        // replaces the range results and only one CheckResult comes back. Example:
                        // A at 350 and B at 250, both active, reports that B must be greater than
                        // A.
                        if ((SelectedFunction.LimitA_Active && SelectedFunction.LimitB_Active) && InnerLimitB <= InnerLimitA)
                        {
                            selectedSourceCheck = GetCheckResult(() => InnerLimitB, () => InnerLimitA);
                        }
                    }
                }

                return selectedSourceCheck;
            }

        /// <summary>
        /// The GetCheckResult
        /// </summary>
        /// <typeparam name="T">.</typeparam>
        /// <param name="first">The first<see cref="Expression{Func{T}}"/></param>
        /// <param name="second">The second<see cref="Expression{Func{T}}"/></param>
        /// <returns>The <see cref="CheckResult"/></returns>
        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
            {
                // The display names are read from the expressions with the GalveTo resources;
                // first fills {0} and second fills {1} of the 'lblMustBeGreaterThan' text.
                string firstName = PropertyHelper.GetDisplayName(first, "GalveTo");
                string secondName = PropertyHelper.GetDisplayName(second, "GalveTo");
                // Both properties are attached to the result, second before first.
                return new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "GalveTo"), firstName, secondName),
                    PropertyInfos = { PropertyHelper.GetProperty(second), PropertyHelper.GetProperty(first) }
                };
            }

            /// <summary>
            /// The CheckSelectedSource
            /// </summary>
            /// <returns>The <see cref="CheckResult"/></returns>
            public CheckResult CheckSelectedSource()
            {
                CheckResult res = null;
                // Returns null when a source is selected. Otherwise it returns a result that names
                // SelectedDataSource, with the localized 'lbl0MustBeSelected' message.
                if (SelectedDataSource == null)
                {
                    res = new CheckResult();
                    string displayName = PropertyHelper.GetDisplayName(() => SelectedDataSource, "GalveTo");
                    res.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "GalveTo"), displayName);
                    res.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));
                }

                return res;
            }

            /// <summary>
            /// Gets a value indicating whether BypassEnabled
            /// </summary>
            private bool BypassEnabled
            {
                // Works out to true for every source other than channel OK; for a channel OK
                // source it follows COKObject.BypassAffectsChannelOk. SetDigitalOut writes this
                // same value and CheckDigitalOut compares against it.
                get { return !COK_OutSelected || (COK_OutSelected && COKObject.BypassAffectsChannelOk); }
            }

            #endregion
            #region Container

            /// <summary>
            /// The WriteToContainer
            /// </summary>
            /// <param name="configContainer">The configContainer<see cref="AtgContainer"/></param>
            /// <param name="limitSuppression">The limitSuppression<see cref="bool"/></param>
            /// <param name="allAvailableFunctions">The allAvailableFunctions<see cref="List{DixonMonitorFunctionProperty}"/></param>
            public virtual void WriteToContainer(AtgContainer configContainer, bool limitSuppression, List<DixonMonitorFunctionProperty> allAvailableFunctions)
            {
                // SelectedDataSource, SelectedFunction and SelectedCircuitMode must all be set,
                // since each is dereferenced below; Validate reports a missing source beforehand.
                DigitalOut digitalOut = configContainer.GetBlock<DigitalOut>(_ba_digital_out);

                //MetaData Config

                var metaData = configContainer.GetStatusMetaData();
                // The source address is stored as an unsigned integer, together with the function
                // id, under paths that contain the channel number, for example
                // 'Config.TempProc.DO2.DScr.C' for channel 2. ReadFromContainer looks both up
                // under the same paths, and the metadata is set back right after these edits.
                metaData.SetElement(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), SelectedDataSource.Item2.Source.ToUInt());
                metaData.SetElement(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), SelectedFunction.FuncId);
                configContainer.SetStatusMetaData(metaData);

                if (Log.IsDebugEnabled)
                {
                    Log.Debug(
                              string.Format(
                                            "write: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}",
                                            SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName,
                                            SelectedDataSource.Item2.Source));
                }

                // The selected function writes its own blocks and returns the address that the
                // digital output must use as its data source.
                BlockAddress dataSource = WriteFunctionToContainer(configContainer, limitSuppression);    
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"result after Write: : {dataSource}");
                }

                // Once the block is filled, log events are added for its Datasource, which now
                // equals dataSource. The address is then kept in ResultBlock, and the status
                // metadata is written last.
                SetDigitalOut(digitalOut, dataSource, SelectedCircuitMode.EnumEntry, BypassEnabled, SelectedDataSource.Item1.MeasureChannel);

                //Logevents
                AddLogEvents(configContainer, digitalOut.Datasource);

                //Ich merke mir das Ergebnis für WriteToProfile!
                ResultBlock = dataSource;

                //Hinzufügen der Status-Metadaten
                WriteStatusMetaDataToContainer(configContainer, allAvailableFunctions);
            }

            /// <summary>
            /// The AddLogEvents
            /// </summary>
            /// <param name="configContainer">The configContainer<see cref="AtgContainer"/></param>
            /// <param name="datasource">The datasource<see cref="BlockAddress"/></param>
            protected virtual void AddLogEvents(AtgContainer configContainer, BlockAddress datasource)
            {
                //es gibt hier keinen Log, also faul?!
                if (datasource.Component == 0 || datasource.Index == 0)
                    return;

                //Ermittle den LogType für die Datasource
                LogChannelType channelInfo;

                // Log events are skipped above when the data source address has component or index
                // 0. For TempProcInputSubCh sources the log channel comes from the input number
                // and sub channel; input 3 with SubCh 'B', for example, gives Channel3B. Any SubCh
                // other than 'A' counts as B, and inputs outside 1 to 4 give NA.
                TempProcInputSubCh tempProcInputSubCh = SelectedDataSource.Item1 as TempProcInputSubCh;
                if (tempProcInputSubCh != null)
                {
                    switch (tempProcInputSubCh.ChannelNo)
                    {
                        case 1:
                            channelInfo = tempProcInputSubCh.SubCh == 'A' ? LogChannelType.Channel1A : LogChannelType.Channel1B;
                            break;
                        case 2:
                            channelInfo = tempProcInputSubCh.SubCh == 'A' ? LogChannelType.Channel2A : LogChannelType.Channel2B;
                            break;
                        case 3:
                            channelInfo = tempProcInputSubCh.SubCh == 'A' ? LogChannelType.Channel3A : LogChannelType.Channel3B;
                            break;
                        case 4:
                            channelInfo = tempProcInputSubCh.SubCh == 'A' ? LogChannelType.Channel4A : LogChannelType.Channel4B;
                            break;
                        default:
                            channelInfo = LogChannelType.NA;
                            break;
                    }

                    //Alarm (TP ??? ALARM/KEIN ALARM)
                    BlockAddress activBa = LogEvtHelper.AddLogEvt(configContainer, datasource);
                    // The first AddLogEvt call above returns a block address that these two calls
                    // take as their second argument. Together they register entering and leaving
                    // the alarm state for the derived channel.
                    LogEvtHelper.AddLogEvt(configContainer, activBa, 3, channelInfo, LogEventDefs.TP_ENTERED_ALARM.Id, 1);
                    LogEvtHelper.AddLogEvt(configContainer, activBa, 3, channelInfo, LogEventDefs.TP_LEFT_ALARM.Id, 2);
                }
                else
                {
                    // Other measurements are mapped by MeasureChannel: Channel1 and Channel2 keep
                    // their channel, and the combined channel or any other value maps to NA.
                    switch (SelectedDataSource.Item1.MeasureChannel)
                    {
                        case ChannelEnum.Channel1:
                            channelInfo = LogChannelType.Channel1;
                            break;
                        case ChannelEnum.Channel2:
                            channelInfo = LogChannelType.Channel2;
                            break;
                        default:
                        case ChannelEnum.ChannelComb:
                            channelInfo = LogChannelType.NA;
                            break;
                    }

                    // Only channel OK measurements get these extra events, and they always carry
                    // NA as the channel, whatever the mapping above produced.
                    var scm = SelectedDataSource.Item1 as ChannelOKScalarMeasurement;
                    if (scm != null)
                    {
                        //ServiceKanal aktiv
                        BlockAddress activBa = LogEvtHelper.AddLogEvt(configContainer, datasource);
                        // For channel OK, entering is logged at level 2 and leaving at level 3,
                        // as the Dixon monitor profiles log their channel OK.
                        LogEvtHelper.AddLogEvt(configContainer, activBa, 2, LogChannelType.NA, LogEventDefs.TP_ENTERED_CHANNEL_OK.Id, 1);
                        LogEvtHelper.AddLogEvt(configContainer, activBa, 3, LogChannelType.NA, LogEventDefs.TP_LEFT_CHANNEL_OK.Id, 2);
                    }
                }

                //output
                BlockAddress outputAlarm = LogEvtHelper.AddLogEvt(configContainer, datasource);
                // Every source that passes the early return also gets the output on and off
                // events, whose ids LogEvtHelperTp derives from this output's ChannelNo.
                // channelInfo is assigned on every path above, so it always has a value here.
                LogEvtHelper.AddLogEvt(configContainer, outputAlarm, 3, channelInfo, LogEvtHelperTp.GetEventIdDoOn(ChannelNo), 1);
                LogEvtHelper.AddLogEvt(configContainer, outputAlarm, 3, channelInfo, LogEvtHelperTp.GetEventIdDoOff(ChannelNo), 2);
            }

            /// <summary>
            /// The WriteStatusMetaDataToContainer
            /// </summary>
            /// <param name="configContainer">The configContainer<see cref="AtgContainer"/></param>
            /// <param name="allAvailableFunctions">The allAvailableFunctions<see cref="List{DixonMonitorFunctionProperty}"/></param>
            protected virtual void WriteStatusMetaDataToContainer(AtgContainer configContainer, List<DixonMonitorFunctionProperty> allAvailableFunctions)
            {
                // The status metadata is fetched again because WriteToContainer has already stored
                // the source and function entries. The system state address, the full function
                // list and this output's name entry are written, and then the document is set
                // back.
                var statusMetaData = configContainer.GetStatusMetaData();
                //status-Information
                StatusHelper.WriteStatusMetaDataToContainer(statusMetaData, _ba_systemState, allAvailableFunctions, true);
                StatusHelper.WriteNotificationFlags(statusMetaData, _ba_systemState, allAvailableFunctions, true);

                // Digitaloutputs fuellen
                StatusHelper.WriteDigitalOutputsContainer(statusMetaData, _ba_systemState, GetDigitalOutputNames());

                configContainer.SetStatusMetaData(statusMetaData);
            }

            /// <summary>
            /// The GetDigitalOutputNames
            /// </summary>
            /// <returns>The <see cref="List{Tuple{int, string, List{string}}}"/></returns>
            private List<Tuple<int, string, List<string>>> GetDigitalOutputNames()
            {
                // The parameter list starts with the channel number, followed by the source's own
                // parameters. Example: channel 2 with FunctionOff gives (2, 'lblDout_X_Off',
                // ['2']).
                List<string> listOfParams = new List<string> {ChannelNo.ToString()};
                listOfParams.AddRange(GetAdditionalDOutParams(SelectedDataSource.Item1));

                return new List<Tuple<int, string, List<string>>>()
                    {
                        new Tuple<int, string, List<string>>((int) ChannelNo, GetDOutKey(SelectedDataSource.Item1), listOfParams)
                    };
            }

            /// <summary>
            /// The GetDOutKey
            /// </summary>
            /// <param name="selectedDataSource">The selectedDataSource<see cref="object"/></param>
            /// <returns>The <see cref="string"/></returns>
            private string GetDOutKey(object selectedDataSource)
            {
                // A switched-off output always uses the fixed 'lblDout_X_Off' key. Otherwise the
                // key comes from the measurement if it implements IDigitalOutNameSettings, and is
                // an empty string if it does not.
                if (SelectedFunction is FunctionOff)
                {
                    return "lblDout_X_Off";
                }

                var dataChannelName = selectedDataSource as IDigitalOutNameSettings;
                return dataChannelName != null ? dataChannelName.I18NKey : string.Empty;
            }

            /// <summary>
            /// The GetAdditionalDOutParams
            /// </summary>
            /// <param name="selectedDataSource">The selectedDataSource<see cref="object"/></param>
            /// <returns>The <see cref="List{string}"/></returns>
            private List<string> GetAdditionalDOutParams(object selectedDataSource)
            {
                // Extra parameters come only from an IDigitalOutNameSettings measurement, and only
                // when the function is not FunctionOff; each one is converted with ToString.
                if (!(SelectedFunction is FunctionOff))
                {
                    var dataChannelName = selectedDataSource as IDigitalOutNameSettings;
                    if (dataChannelName != null)
                    {
                        return dataChannelName.ParamsList.Select(p => p.ToString()).ToList();
                    }
                }

                return new List<string>();
            }

            /// <summary>
            /// The SetDigitalOut
            /// </summary>
            /// <param name="digitalOut">The digitalOut<see cref="DigitalOut"/></param>
            /// <param name="dataSource">The dataSource<see cref="BlockAddress"/></param>
            /// <param name="circuitMode">The circuitMode<see cref="CircuitMode"/></param>
            /// <param name="bypassAffectsChannelOk">The bypassAffectsChannelOk<see cref="bool"/></param>
            /// <param name="channel">The channel<see cref="ChannelEnum"/></param>
            protected virtual void SetDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, bool bypassAffectsChannelOk, ChannelEnum channel)
            {
                // CheckDigitalOut compares each field written here on read, so a change to one
                // method must be made in the other too. The inverted output is always off, and the
                // bypass function address is the shared one from TempProcDigitalInViewModel.
                digitalOut.Datasource = dataSource;
                digitalOut.Circuitmode = circuitMode;
                digitalOut.Enablebypass = bypassAffectsChannelOk;
                digitalOut.Bypassfct = TempProcDigitalInViewModel._ba_FunctionBypass;
                digitalOut.Enableinvertout = false;
            }

            /// <summary>
            /// The ReadFromContainer
            /// </summary>
            /// <param name="configContainer">The configContainer<see cref="AtgContainer"/></param>
            /// <param name="limitSuppression">The limitSuppression<see cref="bool"/></param>
            public virtual void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
            {
                // do container and blocks exists?
                DigitalOut digitalOut = configContainer.GetBlock<DigitalOut>(_ba_digital_out);
                configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

                //MetaData Config
                BsonDocument metaData = configContainer.GetStatusMetaData();
                // Missing metadata falls back to 0, which then matches only a source whose address
                // converts to 0.
                var dataScrAddrAsUInt = metaData.GetElementValueOrFallback(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), (UInt32)0);

                // Sources are matched by the same Source.ToUInt() value that WriteToContainer
                // stored.
                var t = AvailableDataSources.FirstOrDefault(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt);

                if (t == null)
                {
                    // For an unknown source, a ProfileConstandException naming the metadata path
                    // is thrown unless ProfileHelper.checkInactive() returns true; in that case
                    // the first available source is taken instead.
                    if(!ProfileHelper.checkInactive()) {
                    throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo));
                    }
                    SelectedDataSource = AvailableDataSources.First();
                }
                else
                {
                    // The source is assigned before the function lookup because its setter
                    // rebuilds AvailableFunctions for that source type.
                    SelectedDataSource = t;
                }
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(
                              string.Format(
                                            "read: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}",
                                            SelectedDataSource.Item1.DisplayName, SelectedDataSource.Item2.DisplayName,
                                            SelectedDataSource.Item2.Source));
                }

                // The function id falls back to 0 and is looked up only among the functions
                // offered for the selected source, so the id of a function not offered there is
                // handled like an unknown id.
                var fctId = metaData.GetElementValueOrFallback(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), (ushort)0);
                var selFunction = AvailableFunctions.FirstOrDefault(x => x.FuncId == fctId);
                if (selFunction == null)
                {
                    if (!ProfileHelper.checkInactive()) {
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo));
                    }
                    SelectedFunction = AvailableFunctions.First();
                }
                else
                {
                    SelectedFunction = selFunction;
                }

                // The function reads its limits, hysteresis and data source address from its own
                // blocks. Setting the limits afterwards recomputes MaxHysteresis for the function
                // that is already selected.
                ReadFunctionFromContainer(configContainer, limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmtime, out BlockAddress dataSource);
                InnerLimitA = limitA;
                InnerLimitB = limitB;
                InnerHysteresis = hysteresis;
                // The base ignores the alarm delay, which ReadFunctionFromContainer reports as 0.
                SetAlarmDelay(alarmtime);

                // The circuit mode is matched by enum value. The block's Datasource is then
                // compared with the address the function read, together with the other DigitalOut
                // fields.
                SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == digitalOut.Circuitmode);

                //Blockadresse gelesen, gegen die anderen vergleichen ob es in Order ist!
                CheckDigitalOut(digitalOut, dataSource, SelectedCircuitMode.EnumEntry, BypassEnabled, SelectedDataSource.Item1.MeasureChannel);

                // Kept in ResultBlock, just as after a write.
                ResultBlock = dataSource;

                // The values just read become the new originals for change tracking.
                ChangeDetectorSetOriginals();
            }

            /// <summary>
            /// The SetAlarmDelay
            /// </summary>
            /// <param name="tmpAlarmDelay">The tmpAlarmDelay<see cref="float"/></param>
            protected virtual void SetAlarmDelay(float tmpAlarmDelay)
            {
                //we don't use this property
            }

            /// <summary>
            /// The CheckDigitalOut
            /// </summary>
            /// <param name="digitalOut">The digitalOut<see cref="DigitalOut"/></param>
            /// <param name="dataSource">The dataSource<see cref="BlockAddress"/></param>
            /// <param name="circuitMode">The circuitMode<see cref="CircuitMode"/></param>
            /// <param name="bypassAffectsChannelOk">The bypassAffectsChannelOk<see cref="bool"/></param>
            /// <param name="channel">The channel<see cref="ChannelEnum"/></param>
            protected virtual void CheckDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, bool bypassAffectsChannelOk, ChannelEnum channel)
            {
                // When ProfileHelper.checkInactive() returns true, nothing is compared. Otherwise
                // any field that differs from what SetDigitalOut would write throws a
                // ProfileConstandException carrying that field's name.
                if (ProfileHelper.checkInactive()) return;

                if (digitalOut.Datasource != dataSource) { throw new ProfileConstandException("DigitalOut.Datasource"); }
                if (digitalOut.Circuitmode != circuitMode) { throw new ProfileConstandException("DigitalOut.Circuitmode"); }
                if (digitalOut.Enableinvertout) { throw new ProfileConstandException("DigitalOut.Enableinvertout"); }
                if (digitalOut.Enablebypass != bypassAffectsChannelOk) { throw new ProfileConstandException("DigitalOut.Enablebypass"); }
                if (digitalOut.Bypassfct != TempProcDigitalInViewModel._ba_FunctionBypass) { throw new ProfileConstandException("DigitalOut.Bypassfct"); }
            }

            /// <summary>
            /// The WriteFunctionToContainer
            /// </summary>
            /// <param name="configContainer">The configContainer<see cref="AtgContainer"/></param>
            /// <param name="limitSuppression">The limitSuppression<see cref="bool"/></param>
            /// <returns>The <see cref="BlockAddress"/></returns>
            protected virtual BlockAddress WriteFunctionToContainer(AtgContainer configContainer, bool limitSuppression)
            {
                // The channel number is passed twice and the alarm delay argument as 0. The
                // function fills datasourceDigitalOut with the address the DigitalOut block will
                // point at.
                BlockAddress datasourceDigitalOut;
                //Writes Data and returns Datasource for Digitalout

                SelectedFunction.WriteToContainer(configContainer, ChannelNo, ChannelNo, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, InnerLimitA, InnerLimitB, InnerHysteresis, 0, out datasourceDigitalOut);

                return datasourceDigitalOut;
            }

            /// <summary>
            /// The ReadFunctionFromContainer
            /// </summary>
            /// <param name="configContainer">The configContainer<see cref="AtgContainer"/></param>
            /// <param name="limitSuppression">The limitSuppression<see cref="bool"/></param>
            /// <param name="innerLimitA">The innerLimitA<see cref="double"/></param>
            /// <param name="innerLimitB">The innerLimitB<see cref="double"/></param>
            /// <param name="innerHysteresis">The innerHysteresis<see cref="double"/></param>
            /// <param name="innerAlarmDelay">The innerAlarmDelay<see cref="float"/></param>
            /// <param name="blockAddress">The blockAddress<see cref="BlockAddress"/></param>
            protected virtual void ReadFunctionFromContainer(AtgContainer configContainer, bool limitSuppression, out double innerLimitA, out double innerLimitB, out double innerHysteresis, out float innerAlarmDelay, out BlockAddress blockAddress)
            {
                // Mirrors WriteFunctionToContainer. One out value of the function call is
                // discarded, and the alarm delay is reported as 0 below.
                SelectedFunction.ReadFromContainer(
                                                   configContainer,
                                                   ChannelNo,
                                                   SelectedDataSource.Item1,
                                                   SelectedDataSource.Item2,
                                                   limitSuppression,
                                                   out innerLimitA,
                                                   out innerLimitB,
                                                   out innerHysteresis, out _, out blockAddress);
                innerAlarmDelay = 0;
            }
        #endregion
            #region Fehler
            /// <summary>
            /// Gets or sets the ResultBlock
            /// </summary>
            public BlockAddress ResultBlock { get; protected set; }
        #endregion Fehler

        /// <summary>
        /// Gets the ChannelNo
        /// </summary>
        public byte ChannelNo { get; private set; }

        /// <summary>
        /// The Log
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    }
}
