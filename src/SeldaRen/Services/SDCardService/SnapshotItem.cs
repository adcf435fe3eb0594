/*
 * Shows one snapshot folder from an SD card as a chart, loading its JSON description (content.txt)
 * and one file per channel through the card's file cache, and asking the card's state machine to
 * download any file that is not cached yet. Activating the view calls GetContent, which parses the
 * metadata and channels and then calls GetLine for each channel; download callbacks call these
 * methods again once the cache holds the data. Six selection rows share AvailableLines, and
 * changes to the content, the row selections, row options or the display unit all rebuild ChartSet
 * through UpdateChart. DataState sums up the load state of every line, and WriteDemo writes a
 * synthetic channel file.
 */
using CommonCalculationInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using GenericUIModule.Chart;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SeldaRen.SdCardEvents;
using SeldaRen.Services.SnapshotService.Profile.Groups;

namespace SeldaRen.Services.SDCardService
{
    public class SnapshotItem : FileNode, IDeleteItem, IDeviceFunctions
    {
        #region injected services
        /// <summary>
        /// Resolved through the service locator on first use and cached in the field; the two
        /// properties below work the same way.
        /// </summary>
        protected ICrcManager CrcMgr
        {
            get
            {
                if (crcMgr == null)
                    crcMgr = CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrcManager>();
                return crcMgr;
            }
        }
        private ICrcManager crcMgr;

        protected Ii18nManager I18nManager
		{
			get
			{
				if (_i18nManager == null)
					_i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
				return _i18nManager;
			}
		}
		private Ii18nManager _i18nManager;

        protected IEventAggregator EventAggregator
        {
            get
            {
                if (_eventAggregator == null)
                    _eventAggregator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>();
                return _eventAggregator;
            }
        }
        private IEventAggregator _eventAggregator;
        #endregion

        private SnapshotItemToolTip _toolTip;
        /// <summary>
        /// Created on first access, with this item as its data context.
        /// </summary>
        public SnapshotItemToolTip ToolTip
        {
            get
            {
                if (_toolTip == null)
                    _toolTip = new SnapshotItemToolTip() { DataContext = this };
                return _toolTip;
            }
        }
        public override string Info
        { 
            // Builds the text from MainTrigger, so the value passed to the setter is stored in the
            // base class but never shown here.
            get => "Trigger: " + MainTrigger?.Name;
            protected set => base.Info = value;
        }
        /// <summary>
        /// Turns a card-relative path into a cache key under the card's key. For example, key 3 and
        /// path "\snap\content.txt" give "3\snap\content.txt", because the leading backslashes are
        /// trimmed first so Combine does not treat the path as rooted.
        /// </summary>
        public string GetFileKey(string path) => System.IO.Path.Combine(SdCard.Key.ToString(), path.TrimStart('\\'));

        public void GetContent()
        {
            // Metadata is fetched only once: after ContentInfo is set, later calls only go on to
            // load the channels.
            if (ContentInfo == null)
            {
                string contentFile = Path + "\\content.txt";
                var inStream = SdCard.FileCache.GetInputCache(GetFileKey(contentFile));
                // A missing or zero-length cache entry means the file has not been fetched yet, so
                // the input stream is closed and the file is requested into an output cache under
                // the same key.
                if (inStream != null && inStream.Length > 0)
                {
                    ParseContent(inStream);
                }
                else
                {
                    inStream?.Close();
                    var outStream = SdCard.FileCache.GetOutputCache(GetFileKey(contentFile));
                    if (outStream != null)
                    {
                        // On success the callback calls GetContent again on the item passed as
                        // context, and this time it finds the file in the cache.
                        SdCard.OnStateMachineEvent(new RequestFileEvt(contentFile, outStream, (c, p, rb, ex) =>
                        {
                            if (ex == null)
                                (c as SnapshotItem)?.GetContent();
                        }, this));
                    }
                }
            }
            if (ContentInfo != null)
            {
                // Channel files are loaded only while the view is active, which keeps inactive
                // items from starting downloads.
                if (this.IsActiveView())
                {
                    var nonEmptyLines = AvailableLines.Where(x => !(x is EmptyLine));
                    foreach (var channel in nonEmptyLines)
                        GetLine(channel);
                }


                // Only the shared EmptyLine remains, meaning there are no real channels, so
                // nothing can ever complete the loading; the item is marked complete here.
                if(!AvailableLines.Any(x => !(x is EmptyLine)))
                {
                    DataState = DataStateEnum.DataComplete;
                }
            }
        }
        /// <summary>
        /// The Unix epoch in UTC, which is the base for every timestamp in the JSON.
        /// </summary>
        static private DateTime beginOfTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        
        private void ParseContent(Stream stream)
        {
            // Owns and disposes the stream it is given. Any parse error is swallowed, so
            // ContentInfo stays null and a later GetContent call reads the cached file again.
            using (stream)
            {
                if (ContentInfo == null)
                {
                    try
                    {
                        using (StreamReader r = new StreamReader(stream))
                        {
                            string json = r.ReadToEnd();
                            JObject root = JObject.Parse(json);
                            // Assigning ContentInfo runs OnContentInfoChanged and UpdateChart, so
                            // it is done on the GUI thread before the channels are added.
                            UiTaskHandler.DoInGUISync(() => ContentInfo = root, false);

                            foreach (var item in ContentInfo["Channels"])
                            {
                                var chanLine = new Line(item);
                                UiTaskHandler.DoInGUISync(() =>
                                {
                                    AvailableLines.Add(chanLine);
                                    var line1 = SelectionLines.ElementAt(0);
                                    var line2 = SelectionLines.ElementAt(1);
                                    // Channels are assigned to the first two selection rows in
                                    // order. With three channels, the first goes to row 1, the
                                    // second to row 2, and the third is only added to
                                    // AvailableLines.
                                    if (line1.SelectedLine == null || line1.SelectedLine is EmptyLine)
                                    {
                                        line1.SelectedLine = chanLine;
                                    }
                                    else if (line2.SelectedLine == null || line2.SelectedLine is EmptyLine)
                                    {
                                        line2.SelectedLine = chanLine;
                                    }
                                    UpdateChart();
                                });
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            stream.Close();
        }
        private void GetLine(Line line)
        {
            // Lines that are already loaded or have failed are skipped, so a repeated call only
            // recomputes the overall DataState below.
            if (line.RawWaveform == null && line.DataState != DataStateEnum.DataFailure && line.DataState != DataStateEnum.CheckSumFailure)
            {
                line.DataState = DataStateEnum.GatheringData;
                string file = Path + "\\" + line.Filename;
                var inStream = SdCard.FileCache.GetInputCache(GetFileKey(file));
                if (inStream != null && inStream.Length > 0)
                {
                    // The cached file is accepted only if its CRC equals the checksum stored in
                    // the JSON for that channel; otherwise the line is marked CheckSumFailure and
                    // is never fetched again.
                    var checksum = CrcMgr.CalcCRC(inStream);
                    if (line.FileChecksum == checksum)
                    {
                        var wav = SdCard.WaveformLoader.
                              LoadWaveform(inStream);
                        if (wav != null)
                        {
                            UiTaskHandler.DoInGUISync(() =>
                            {
                                line.DataState = DataStateEnum.DataComplete;
                                line.RawWaveform = wav;
                                // SelectedSelectionLines is raised again so bindings notice that a
                                // selected row now has data.
                                RaisePropertyChanged("SelectedSelectionLines");
                                UpdateChart();
                            });
                        }
                        else
                        {
                            UiTaskHandler.DoInGUISync(() =>
                            {
                                line.DataState = DataStateEnum.DataFailure;
                            }, false);
                        }
                    }
                    else
                    {
                        UiTaskHandler.DoInGUISync(() =>
                        {
                            line.DataState = DataStateEnum.CheckSumFailure;
                        }, false);
                    }
                }
                else
                {
                    inStream?.Close();
                    var outStream = SdCard.FileCache.GetOutputCache(GetFileKey(file));
                    if (outStream != null)
                    {
                        // On success the callback calls GetLine again to read the cached file. If
                        // zero bytes were received, the line is first marked DataFailure, so the
                        // second call only updates the overall state. On an error, both the line
                        // and the whole item are marked failed.
                        Action<object, string, uint, Exception> cb = (c, p, rb, ex) =>
                        {
                            if (ex == null)
                            {
                                var ln = c as Line;
                                if (rb == 0)
                                {
                                    ln.DataState = DataStateEnum.DataFailure;
                                }
                                GetLine(ln);
                            }
                            else
                            {
                                line.DataState = DataStateEnum.DataFailure;
                                DataState = DataStateEnum.DataFailure;
                            }
                        };

                        SdCard.OnStateMachineEvent(new RequestFileEvt(file, outStream, cb, line, () => this.IsActiveView()));
                    }
                }
            }

            // Failures are ranked: any checksum failure wins over any data failure, and complete
            // needs every line except EmptyLine to be complete. Otherwise DataState keeps its
            // current value, normally GatheringData.
            if (AvailableLines.Any(x => x.DataState == DataStateEnum.CheckSumFailure))
            {
                DataState = DataStateEnum.CheckSumFailure;
            }
            else if (AvailableLines.Any(x => x.DataState == DataStateEnum.DataFailure))
            {
                DataState = DataStateEnum.DataFailure;
            }
            else if (AvailableLines.All(x => x.DataState == DataStateEnum.DataComplete || x is EmptyLine))
            {
                DataState = DataStateEnum.DataComplete;
            }
        }
        private void ParseLine(Stream stream, JToken ChannelInfo)
        {
        }



        public override Brush IconBrush
        {
            // Uses the shared "brush_sound" resource from FileNode.Grd.
            get { return FileNode.Grd["brush_sound"] as Brush; }
        }

        private JToken _contentInfo;
        public JToken ContentInfo
        {
            get
            {
                return _contentInfo;
            }
            // The order matters: the metadata is parsed first, then bindings are notified, then
            // the chart is rebuilt from the new state.
            set
            {
                _contentInfo = value;
                OnContentInfoChanged();
                RaisePropertyChanged("ContentInfo");
                UpdateChart();
            }
        }
        public override object Headline1
        {
            // Formats Time in the snapshot's own time zone, which OnContentInfoChanged fills from
            // the JSON.
            get => Name + " - " + DateAndTimeFormater.ToTimeZoneDateTime(Time, TimeZoneId, DateTimeFormatEnum.DateAndTime);
        }
        ObservableCollection<TriggerInfo> _triggerlist = new ObservableCollection<TriggerInfo>();
        public void OnContentInfoChanged()
        {
            // If any required cast throws, the outer catch ends parsing, and the fields that
            // follow keep their earlier values.
            try
            {
                int Version = (int)ContentInfo["Version"];
                int Id = (int)ContentInfo["ID"];
                string Description = (string)ContentInfo["Description"];
                try
                {
                    // The JSON time is in microseconds since the epoch, and one microsecond is 10
                    // ticks. For example, 1,000,000 gives 10,000,000 ticks, which is 1970-01-01
                    // 00:00:01 UTC. A missing or invalid value falls back to the epoch itself.
                    Time = beginOfTime + new TimeSpan(10 * (long)ContentInfo["Time"]);
                }
                catch
                {
                    Time = beginOfTime;
                }
                try
                {
                    // An unknown or missing zone id falls back to the machine's local zone.
                    TimeZoneId = TimeZoneInfo.FindSystemTimeZoneById((string)ContentInfo["Timezone"]).Id;
                }
                catch
                {
                    TimeZoneId = TimeZoneInfo.Local.Id;
                }
                Name = Description;
                MainTrigger = null;
                // The list is cleared before it is refilled, so parsing the same content again
                // does not create duplicate triggers.
                Triggerlist.Clear();
                foreach (var item in ContentInfo["Trigger"])
                {
                    var trigger = new TriggerInfo();
                    trigger.Id = (int)item["ID"];
                    trigger.Name = (string)item["Name"];
                    trigger.TriggerType = (TriggerInfo.TriggerTypeEnum)(int)item["EventType"];

                    try
                    {
                        trigger.Time = beginOfTime + new TimeSpan(10 * (long)item["Time"]);
                    }
                    catch
                    {
                        trigger.Time = beginOfTime;
                    }
                    // The first trigger listed in the JSON becomes the main trigger shown in Info.
                    if (MainTrigger == null)
                    {
                        MainTrigger = trigger;
                    }
                    Triggerlist.Add(trigger);
                }
            }
            catch
            {

            }
        }

        private bool _useZoomFct = true;

        /// <summary>
        /// One shared placeholder that stands for "no channel" in every selection row and in
        /// AvailableLines.
        /// </summary>
        EmptyLine emptyLine = new EmptyLine();

        public SnapshotItem(SDCardServiceImpl parent) : base(parent)
        {
            // The chart is rebuilt when the display unit changes, so that axis units and SI
            // scaling follow the new unit.
            this.EventAggregator.GetEvent<CommonUIInterface.I18n.UnitChangedEvent>().Subscribe(OnUnitChanged);
        }

        private void OnUnitChanged(string unit)
        {
            UpdateChart();
        }

        protected override FrameworkElement CreateView()
        {
            return new SnapshotItemView() { DataContext = this };
        }

		public override void GetsActiveView(bool active)
		{
			base.GetsActiveView(active);
			if(active)
			{
                // Loading state is set before GetContent runs, because GetContent may already
                // complete or fail while it runs.
                DataState = DataStateEnum.GatheringData;
                GetContent();
            } else
            {
                // On deactivation, a load still in progress is shown as NoData, while a completed
                // or failed state is kept.
                switch (DataState)
                {
                    case DataStateEnum.NoData:
                    case DataStateEnum.GatheringData: DataState = DataStateEnum.NoData; break;
                    default: break;
                }
            }
		}

		public DataStateEnum DataState
        {
            get => _dataState; set
            {
                _dataState = value;
                RaisePropertyChanged("DataState");
            }
        }
        private DataStateEnum _dataState;

        public TriggerInfo MainTrigger
        {
            get => _mainTrigger;
            set
            {
                _mainTrigger = value;
                RaisePropertyChanged("MainTrigger");
                RaisePropertyChanged("Info");
            }
        }
        private TriggerInfo _mainTrigger;
        public ObservableCollection<TriggerInfo> Triggerlist
        {
            get => _triggerlist;
        }

        private DelegateCommand _deleteItemCmd;
        public ICommand DeleteItemCmd
        {
            get
            {
                if (_deleteItemCmd == null)
                {
                    _deleteItemCmd = new DelegateCommand(DeleteSnapshotItem, CanDeleteSnapshotItem);
                }
                return _deleteItemCmd;
            }
        }

        void DeleteSnapshotItem()
        {
            // Any exception from the card's delete is swallowed, and the item stays in place.
            try
            {
                SdCard.DeleteFileNode(this);
            }
            catch (Exception)
            {
            }
        }

        bool CanDeleteSnapshotItem()
        {
            // With no System available the right cannot be checked, and the command is disabled.
            var result = SdCard.System?.HasUserRight(UserRights.DeleteCollectionData);
            return result ?? false;
        }

        ICommand _selectionChangedCmd;

        public ICommand SelectionChangedCmd
        {
            get
            {
                if(_selectionChangedCmd == null)
                {
                    // Any selection change in the view simply rebuilds the whole chart.
                    _selectionChangedCmd = new DelegateCommand(UpdateChart);
                }
                return _selectionChangedCmd;
            }
        }

        /// <summary>
        /// Zoom starts enabled; move, zoom-in and zoom-out start disabled.
        /// </summary>
        public bool UseZoomFct { get => _useZoomFct; set { _useZoomFct = value; RaisePropertyChanged("UseZoomFct"); } }
        public bool UseMoveFct { get => _useMoveFct; set { _useMoveFct = value; RaisePropertyChanged("UseMoveFct"); } }
        public bool UseZoomInFct { get => _useZoomInFct; set { _useZoomInFct = value; RaisePropertyChanged("UseZoomInFct"); } }
        public bool UseZoomOutFct { get => _useZoomOutFct; set { _useZoomOutFct = value; RaisePropertyChanged("UseZoomOutFct"); } }
        private bool _useMoveFct, _useZoomInFct, _useZoomOutFct;

        public ObservableCollection<Line> AvailableLines
        {
            get
            {
                // Created with the shared EmptyLine as its first entry, so every row can choose
                // "none". Real channels are added after it by ParseContent.
                if (_availableLines == null)
                {
                    _availableLines = new ObservableCollection<Line>();
                    _availableLines.Add(emptyLine);
                }
                return _availableLines;
            }
        }

        ObservableCollection<Line> _availableLines;

        public IEnumerable<LineSelectionRow> SelectionLines
        {
            get
            {
                // Six rows with fixed colours are created on first access. They all share
                // AvailableLines and all start on EmptyLine.
                if (_selectionLines == null)
                {
                    var colorGreen = new SolidColorBrush(Color.FromRgb(80, 172, 135));
                    var colorRed = new SolidColorBrush(Color.FromRgb(205, 76, 50));
                    var colorBlue = new SolidColorBrush(Color.FromRgb(62, 120, 179));
                    var colorOrange = new SolidColorBrush(Color.FromRgb(235, 183, 102));
                    var colorPurple = new SolidColorBrush(Color.FromRgb(140, 81, 171));
                    var colorGrey = new SolidColorBrush(Color.FromRgb(120, 120, 120));
                    _selectionLines = new List<LineSelectionRow>()
                    {
                        new LineSelectionRow() { Color = colorGreen, AvailableLines = AvailableLines, SelectedLine = emptyLine},
                        new LineSelectionRow() { Color = colorBlue, AvailableLines = AvailableLines, SelectedLine = emptyLine},
                        new LineSelectionRow() { Color = colorOrange, AvailableLines = AvailableLines, SelectedLine = emptyLine},
                        new LineSelectionRow() { Color = colorRed, AvailableLines = AvailableLines, SelectedLine = emptyLine},
                        new LineSelectionRow() { Color = colorPurple, AvailableLines = AvailableLines, SelectedLine = emptyLine},
                        new LineSelectionRow() { Color = colorGrey, AvailableLines = AvailableLines, SelectedLine = emptyLine},
                    };
                    foreach (var cr in _selectionLines)
                    {
                        // Each row is watched so that selection and option changes reach
                        // UpdateChart.
                        cr.PropertyChanged += Line_PropertyChanged;
                    }
                }
                return _selectionLines;
            }
        }

        /// <summary>
        /// Only rows that have a real channel selected.
        /// </summary>
        public IEnumerable<LineSelectionRow> SelectedSelectionLines => SelectionLines.Where(x => !(x.SelectedLine is EmptyLine));

        private void Line_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three row properties affect the chart; other changes are ignored.
            if (e.PropertyName == "SelectedLine" || e.PropertyName == "ShowRawMeasurement" || e.PropertyName == "DcFilterEnabled")
            {
                UpdateChart();
                RaisePropertyChanged("SelectedSelectionLines");
            }
        }

        IEnumerable<LineSelectionRow> _selectionLines;

        /// <summary>
        /// Writes a synthetic channel file: a header, then 32-bit samples of a 50 Hz sine at 96000
        /// S/s for 10 seconds, which is 960000 samples.
        /// </summary>
        public static void WriteDemo(BinaryWriter bw, double timeshift = 0, byte rack = 1, byte slot = 1, ushort channel = 0)
        {
            double duration = 10; //Sekunden
            double toneFreq = 50; //Hz
            double sampleRate = 96000; //S/s
            // The header is written field by field in this order and with these widths: length,
            // mode bits, channel, rack, slot, trigger count, sample rate, reference range, sample
            // count.
            UInt16 headerLength = 0;
            bw.Write(headerLength);
            UInt16 modiBitField = 0;
            bw.Write(modiBitField);
            UInt16 channelNumber = channel;
            bw.Write(channelNumber);
            byte rackNumber = rack;
            bw.Write(rackNumber);
            byte slotNumber = slot;
            bw.Write(slotNumber);
            UInt64 triggerCount = 0;
            bw.Write(triggerCount);
            UInt32 sampleRateInt = (UInt32)sampleRate;
            bw.Write(sampleRateInt);
            float refrenceRangemV = 1E5f; //E5 für +-10V
            bw.Write(refrenceRangemV);
            uint sampleCount = (uint)(duration * sampleRate);
            bw.Write(sampleCount);

            int timeCnt = 0;
            int tachoAniCnt = -1;
            // The first timeshift × sampleRate samples are generated but not written, so the
            // output starts later in the sine. The loop still writes exactly sampleCount samples.
            int all = (int)(timeshift * sampleRate);
            for(int cur = 0; cur < sampleCount + all; cur++)
            {
                timeCnt++;
                int val = (int)(Math.Sin(2 * Math.PI * cur * toneFreq / sampleRate) * 1E5);
                // True at the start of each sine period, every 96000 / 50 = 1920 samples, and
                // marked in the sample by flag 0x80.
                bool newTacho = cur % (int)(sampleRate / toneFreq) ==0;
                // About once a second, at a period start, a countdown of 10 begins; it is
                // decremented in the same pass. For example, the first countdown starts at cur =
                // 96000, so flag 0x20 is set at cur = 96010. The next start is at 193920, the
                // first period start where timeCnt exceeds 96000 again.
                if (timeCnt > sampleRate && newTacho)
                {
                    timeCnt = 0;
                    tachoAniCnt = 10;
                }
                bool animateTacho = false;
                if (tachoAniCnt != -1)
                {
                    if (tachoAniCnt == 0)
                    {
                        animateTacho = true;
                        tachoAniCnt--;
                    }
                    else
                        tachoAniCnt--;
                }
                int sample = 0;
                // The low 8 bits of the value are cleared so they can carry the flag bits.
                sample |= (int)(val & 0xFFFFFF00);
                if (newTacho)
                    sample |= 0x80;
                if (animateTacho)
                    sample |= 0x20;
                if (cur >= all)
                    bw.Write(sample);
            }
        }

        private void UpdateChart()
        {
            // The chart is rebuilt from scratch: the x axis and crosshair first, then tacho
            // series, then channel series and their y axes.
            ChartSet.Clear();
            var xAxis = new BottomXAxis()
            {
                Label = FileNode.Strings["lblTime"] as string,
                UnitId = "unit_second",
                Id = "x1"
            };
            ChartSet.Add(xAxis);
            ChartSet.Add(new CrossHair());

            Dictionary<string, YAxis> yAxisDic = new Dictionary<string, YAxis>();
            int yAxisCounter = 1;
            int count = 0;
            // Selected channels are grouped by their tacho key, and only sync keys are kept. In
            // each group the waveforms that support sync are aligned to the first one, and that
            // first waveform is drawn as the tacho series in the key's colour.
            foreach (IGrouping<SystemKey, Line> tachos in this.SelectionLines.Where(x => x.SelectedLine != null && !(x.SelectedLine is EmptyLine)).Select(x => x.SelectedLine).GroupBy(x => x.Tacho).Where(x => x.Key.IsSyncKey))
            {
                var waveforms = tachos.Select(x => x.RawWaveform).OfType<IWaveformWithSync>();
                if(waveforms.Count() > 0)
                {
                    SdCard.WaveformSynchronizer.Synchronize(waveforms.First(), waveforms.ToArray());
                    var series = new TachSeries();
                    series.WaveForm = (IWaveformWithTach)waveforms.First();
                    series.XAxisId = xAxis.Id;
                    series.LineColor = tachos.Key.KeyBrush;
                    ChartSet.Insert(0, series);
                }
            }
            foreach(var row in this.SelectionLines.Where(x => x.SelectedLine != null && !(x.SelectedLine is EmptyLine)))
            {
                LineSeries series = new LineSeries();
                series.DisplayName = row.SelectedLine.DisplayName;
                string singleLineUnitId = "";
                // Raw mode plots the waveform as is, in volts. Otherwise it is scaled by the
                // channel sensitivity (1 when the sensitivity is 0) and, if the channel has a
                // unit, wrapped for SI display in that unit.
                if (row.ShowRawMeasurement)
                {
                    series.WaveForm = row.SelectedLine.RawWaveform;
                    singleLineUnitId = "unit_volt";
                }
                else
                {
                    if(row.SelectedLine.RawWaveform != null)
                    {
                        WaveformScaling wav = new WaveformScaling(row.SelectedLine.RawWaveform);
                        if(row.SelectedLine.Sensitivity != 0)
                        {
                            wav.Scaling = row.SelectedLine.Sensitivity;
                        }
                        else
                        {
                            wav.Scaling = 1;
                        }
                        series.WaveForm = wav;
                        if(row.SelectedLine.UnitId != null)
                        {
                            var siWaveform = new WaveformSIScaling(wav, I18nManager);
                            siWaveform.UnitId = row.SelectedLine.UnitId;
                            series.WaveForm = siWaveform;
                        }
                    }
                    singleLineUnitId = row.SelectedLine.UnitId;
                }
                // Removes the DC part by working out the mean of all samples in blocks of 1000 and
                // adding its negative as an offset. For example, 2500 samples are read as blocks
                // of 1000, 1000 and 500.
                if(row.DcFilterEnabled && series.WaveForm != null)
                {
                    double[] buffer = new double[1000];
                    double sum = 0;
                    for (int cur = 0; cur < series.WaveForm.NumberOfSample; cur += buffer.Length)
                    {
                        int chunk = Math.Min(series.WaveForm.NumberOfSample - cur, buffer.Length);
                        series.WaveForm.GetSamples(buffer, 0, cur, chunk);
                        sum += buffer.Take(chunk).Sum();
                    }
                    sum /= series.WaveForm.NumberOfSample;

                    var wav = new WaveformScaling(series.WaveForm);
                    wav.Scaling = 1;
                    wav.ValueOffset = -sum;
                    series.WaveForm = wav;
                }
                series.LineColor = row.Color;
                count++;
                // One y axis is created per distinct unit id, and the sides alternate: axis y1 is
                // on the left with the grid, y2 on the right, y3 on the left without a grid, and
                // so on. Channels with the same unit share an axis.
                if (!yAxisDic.ContainsKey(singleLineUnitId))//First yAxis always on left hand side.
                {
                    if (yAxisCounter % 2 == 0)//Each second yAxis is on right side
                    {
                        yAxisDic[singleLineUnitId] = new RightYAxis() { Label = "", Id = "y" + yAxisCounter, UnitId = singleLineUnitId };
                    }
                    else
                    {
                        yAxisDic[singleLineUnitId] = new LeftYAxis() { Label = "", Id = "y" + yAxisCounter, ShowGrid = yAxisCounter == 1, UnitId = singleLineUnitId };
                    }
                    ChartSet.Add(yAxisDic[singleLineUnitId]);
                    yAxisCounter++;
                }
                series.XAxisId = xAxis.Id;
                series.YAxisId = yAxisDic[singleLineUnitId].Id;
                // Series are inserted at the front, so they come before the axes in ChartSet, and
                // the last row processed comes first.
                ChartSet.Insert(0, series);
            }

        }

        ObservableCollection<IChartItem> _chartSet;
        public ObservableCollection<IChartItem> ChartSet
        {
            get
            {
                if(_chartSet == null)
                {
                    // The field is assigned before UpdateChart runs. UpdateChart reads ChartSet
                    // again, and with the field still null this would recurse.
                    _chartSet = new ObservableCollection<IChartItem>();
                    UpdateChart();
                }
                return _chartSet;
            }
        }

		/// <summary>
		/// Snapshot items always carry a timestamp, taken from the JSON Time field.
		/// </summary>
		public override bool HasDateTime => true;
    }
}
