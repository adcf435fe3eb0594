/*
 * View-model types for picking and displaying measurement channels from the card. Line takes a
 * JSON channel description once, in its constructor, and copies its fields into change-notifying
 * properties for binding; EmptyLine is a localized placeholder with no data. WaveformSIScaling and
 * WaveformScaling wrap another IWaveform, forwarding its timing properties and rewriting only the
 * sample values, so they can be stacked. LineSelectionRow holds one row of a selection view: a
 * brush, the candidate lines, the chosen line and two display flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Mvvm;
using Newtonsoft.Json.Linq;
using SeldaRen.Services.SnapshotService.Profile.Groups;
using System.Windows.Media;
using CommonCalculationInterface;
using System.Collections.ObjectModel;
using CommonUIInterfaces.I18n;

namespace SeldaRen.Services.SDCardService
{
    /// <summary>
    /// Property values come from the token passed to the constructor; a null token leaves them at
    /// their defaults.
    /// </summary>
    public class Line : BindableBase
    {
        public Line(JToken ChannelInfo)
        {
            this.ChannelInfo = ChannelInfo;
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        private DataStateEnum _dataState;
        public DataStateEnum DataState
        {
            get { return _dataState; }
            set { _dataState = value; RaisePropertyChanged(nameof(DataState)); }
        }

        /// <summary>
        /// Starts as "unit_volt" but is overwritten by the UnitOfSensitivity setter, which runs for
        /// every non-null token. A token without UnitOfSensitivity therefore leaves UnitId as an
        /// empty string.
        /// </summary>
        public string _unitId = "unit_volt";

        JToken _channelInfo = null;
        public JToken ChannelInfo
        {
            get { return _channelInfo; }
            // Private, so ChannelInfo is set once, from the constructor, which also fills every
            // derived property.
            private set { _channelInfo = value; this.OnChannelInfoChanged(); }
        }
        private void OnChannelInfoChanged()
        {
            // Each key missing from the token falls back through ?? to an empty string or zero
            // before the explicit JToken conversion.
            if(ChannelInfo != null)
            {
                Filename = (string)(ChannelInfo["FileName"] ?? (JToken)string.Empty);
                FileChecksum = (ushort)(ChannelInfo["FileChecksum"] ?? (JToken)0);
                PointId = (string)(ChannelInfo["PointId"] ?? (JToken)string.Empty);
                Sensitivity = (double)(ChannelInfo["Sensitivity"] ?? (JToken)(double)0);
                UnitOfSensitivity = (string)(ChannelInfo["UnitOfSensitivity"] ?? (JToken)string.Empty);
                CardName = (string)(ChannelInfo["CardName"] ?? (JToken)string.Empty);
                MachineName = (string)(ChannelInfo["MachineName"] ?? (JToken)string.Empty);
                Measurement = (string)(ChannelInfo["Measurement"] ?? (JToken)string.Empty);
                // Tacho is stored as whatever SystemKey.Convert returns for the string, the empty
                // string included.
                Tacho = SystemKey.Convert((string)(ChannelInfo["Tacho"] ?? (JToken)string.Empty));
                FailureResaon = (string)(ChannelInfo["FailureResaon"] ?? (JToken)string.Empty);
                // Rack, Slot and Channel are read through a byte conversion and then widened into
                // int properties.
                Rack = (byte)(ChannelInfo["Rack"] ?? (JToken)0);
                Slot = (byte)(ChannelInfo["Slot"] ?? (JToken)0);
                Channel = (byte)(ChannelInfo["Channel"] ?? (JToken)0);
            }
        }

        string filename;
        public string Filename
        {
            get { return filename; }
            protected set
            {
                filename = value;
                this.RaisePropertyChanged(nameof(Filename));
            }
        }
        ushort fileChecksum;
        public ushort FileChecksum
        {
            get { return fileChecksum; }
            protected set
            {
                fileChecksum = value;
                this.RaisePropertyChanged(nameof(FileChecksum));
            }
        }
        string _pointId;
        public string PointId
        {
            get { return _pointId; }
            protected set
            {
                _pointId = value;
                this.RaisePropertyChanged(nameof(PointId));
            }
        }
        double _sensitivity;
        public double Sensitivity
        {
            get { return _sensitivity; }
            protected set
            {
                _sensitivity = value;
                this.RaisePropertyChanged(nameof(Sensitivity));
            }
        }
        string _unitOfSensitivity;
        public string UnitOfSensitivity
        {
            get { return _unitOfSensitivity; }
            protected set
            {
                _unitOfSensitivity = value;
                // Also assigns UnitId, which raises no change notification of its own.
                UnitId = value;
                this.RaisePropertyChanged(nameof(UnitOfSensitivity));
            }
        }
        string _cardName;
        public string CardName
        {
            get { return _cardName; }
            protected set
            {
                _cardName = value;
                this.RaisePropertyChanged(nameof(CardName));
            }
        }
        string _machineName;
        public string MachineName
        {
            get { return _machineName; }
            protected set
            {
                _machineName = value;
                this.RaisePropertyChanged(nameof(MachineName));
            }
        }
        string _measurement;
        public string Measurement
        {
            get { return _measurement; }
            protected set
            {
                _measurement = value;
                this.RaisePropertyChanged(nameof(Measurement));
            }
        }
        SystemKey _tacho;
        public SystemKey Tacho
        {
            get { return _tacho; }
            protected set
            {
                _tacho = value;
                this.RaisePropertyChanged(nameof(Tacho));
            }
        }
        string _failureResaon;
        public string FailureResaon
        {
            get { return _failureResaon; }
            protected set
            {
                _failureResaon = value;
                this.RaisePropertyChanged(nameof(FailureResaon));
            }
        }
        int _rack;
        public int Rack
        {
            get { return _rack; }
            protected set
            {
                _rack = value;
                this.RaisePropertyChanged(nameof(Rack));
            }
        }
        int _slot;
        public int Slot
        {
            get { return _slot; }
            protected set
            {
                _slot = value;
                this.RaisePropertyChanged(nameof(Slot));
            }
        }
        int _channel;
        public int Channel
        {
            get { return _channel; }
            protected set
            {
                _channel = value;
                this.RaisePropertyChanged(nameof(Channel));
            }
        }

        /// <summary>
        /// Virtual so EmptyLine can replace the channel-based text.
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Example: PointId "P7", Rack 1, Slot 3, Channel 2 gives "P7 (R1 S03 Ch2)"; Slot
                // is padded to two digits, while Rack and Channel are not.
                return $"{PointId} (R{Rack} S{Slot:00} Ch{Channel})";
            }
        }

        /// <summary>
        /// Held without change notification; nothing in Line fills it.
        /// </summary>
        IWaveform _rawWaveform;
        public IWaveform RawWaveform
        {
            get { return _rawWaveform; }
            set { _rawWaveform = value; }
        }

        /// <summary>
        /// Delegates to the virtual Name, so EmptyLine shows its localized label here.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Plain property without notification; the UnitOfSensitivity setter also writes it.
        /// </summary>
        public string UnitId
        {
            get
            {
                return _unitId;
            }
            set
            {
                _unitId = value;
            }
        }
    }

    /// <summary>
    /// Passing null to the base constructor skips the copying in OnChannelInfoChanged, so every
    /// channel property keeps its default and DataState is set to NoData.
    /// </summary>
    public class EmptyLine : Line
    {
        /// <summary>
        /// Separate from TriggerInfo's dictionary but built the same way, on first access.
        /// </summary>
        private static System.Windows.ResourceDictionary _strings = null;
        public EmptyLine() : base(null)
        {
            this.DataState = DataStateEnum.NoData;
        }

        static System.Windows.ResourceDictionary Strings
        {
            get
            {
                if(_strings == null)
                {
                    _strings = new I18NResourceDictionary { ModuleId = "SeldaRen" };
                }
                return _strings;
            }
        }

        public override string Name
        {
            get
            {
                // Returns null when lblNone does not resolve to a string, unlike TriggerInfo,
                // which falls back to the key.
                return Strings["lblNone"] as string;
            }
        }
    }

    /// <summary>
    /// Converts each sample value of the wrapped waveform through the i18n manager for UnitId. X
    /// values, sample rate, time and length stay as the wrapped waveform reports them.
    /// </summary>
    public class WaveformSIScaling : IWaveform
    {
        IWaveform inputWaveform;
        CommonUIInterfaces.I18n.Ii18nManager i18nMgr;
        
        /// <summary>
        /// Null until set; it is passed as is to every ConvertValue call.
        /// </summary>
        string _unit_id;
       
        public WaveformSIScaling(IWaveform inputWaveform, CommonUIInterfaces.I18n.Ii18nManager i18nMgr)
        {
            this.inputWaveform = inputWaveform;
            this.i18nMgr = i18nMgr;
        }

        public string UnitId
        {
            get
            {
                return _unit_id;
            }
            set
            {
                _unit_id = value;
            }
        }
       

        public double SampleFrequency
        {
            get
            {
                return inputWaveform.SampleFrequency;
            }

            // Setters write through to the wrapped waveform rather than storing a value here.
            set
            {
                inputWaveform.SampleFrequency = value;
            }
        }

        public DateTime Time
        {
            get
            {
                return inputWaveform.Time;
            }

            set
            {
                inputWaveform.Time = value;
            }
        }

        public double TimeOffset
        {
            get
            {
                return inputWaveform.TimeOffset;
            }

            set
            {
                inputWaveform.TimeOffset = value;
            }
        }

        public int NumberOfSample
        {
            get
            {
                return inputWaveform.NumberOfSample;
            }
        }

        public List<System.Windows.Point> GetReducedPointset(int count, double begin, double end)
        {
            // Reduces first through the wrapped waveform, then converts each point's Y; count,
            // begin and end pass through unchanged.
            return inputWaveform.GetReducedPointset(count, begin, end).Select(x => new System.Windows.Point(x.X, (double)i18nMgr.ConvertValue(x.Y, UnitId))).ToList();
        }

        public void GetSamples(double[] buffer, int destinationIndex, int sourceIndex, int length)
        {
            // Fills the buffer from the wrapped waveform, then converts in place only the length
            // entries starting at destinationIndex; entries outside that range are untouched.
            inputWaveform.GetSamples(buffer, destinationIndex, sourceIndex, length);
            for(int i=0; i<length;i++)
            {
                buffer[destinationIndex + i] = (double)i18nMgr.ConvertValue(buffer[destinationIndex + i], UnitId);
            }
        }
    }

    /// <summary>
    /// Applies a linear transform y * Scaling + ValueOffset to every sample, e.g. 0.5 with scale 2
    /// and offset 1 gives 2.
    /// </summary>
    public class WaveformScaling : IWaveform
    {
        IWaveform inputWaveform;
        /// <summary>
        /// The wrapped waveform supplies the raw samples and all timing properties.
        /// </summary>
        public WaveformScaling(IWaveform inputWaveform)
        {
            this.inputWaveform = inputWaveform;
        }

        /// <summary>
        /// Defaults to 0, so until Scaling is set every output sample equals ValueOffset.
        /// </summary>
        double _scaling;
        public double Scaling
        {
            get
            {
                return _scaling;
            }

            set
            {
                _scaling = value;
            }
        }

        public double SampleFrequency
        {
            get
            {
                return inputWaveform.SampleFrequency;
            }

            set
            {
                inputWaveform.SampleFrequency = value;
            }
        }

        public DateTime Time
        {
            get
            {
                return inputWaveform.Time;
            }

            set
            {
                inputWaveform.Time = value;
            }
        }

        public double TimeOffset
        {
            get
            {
                return inputWaveform.TimeOffset;
            }

            set
            {
                inputWaveform.TimeOffset = value;
            }
        }

        public int NumberOfSample
        {
            get
            {
                return inputWaveform.NumberOfSample;
            }
        }

        double _valueOffset;
        /// <summary>
        /// Added after the multiplication: with Scaling 2 and ValueOffset 3, an input of -1 gives
        /// 1.
        /// </summary>
        public double ValueOffset
        {
            get { return _valueOffset; }
            set { _valueOffset = value; }
        }

        public List<System.Windows.Point> GetReducedPointset(int count, double begin, double end)
        {
            return inputWaveform.GetReducedPointset(count, begin, end).Select(x=> new System.Windows.Point(x.X, x.Y*Scaling+ValueOffset)).ToList();
        }

        public void GetSamples(double[] buffer, int destinationIndex, int sourceIndex, int length)
        {
            // Only the length entries from destinationIndex are rescaled, after the wrapped
            // waveform has filled them.
            inputWaveform.GetSamples(buffer, destinationIndex, sourceIndex, length);
            for (int i = 0; i < length; i++)
            {
                buffer[destinationIndex + i] = buffer[destinationIndex + i] * Scaling+ValueOffset;
            }
        }
    }

    /// <summary>
    /// Every setter raises PropertyChanged unconditionally; SelectedLine is not checked against
    /// AvailableLines.
    /// </summary>
    public class LineSelectionRow:BindableBase
    {
        Brush _color;
        public Brush Color
        {
            get { return _color; }
            set { _color = value; RaisePropertyChanged(nameof(Color)); }
        }

        ObservableCollection<Line> _availableLines;
        public ObservableCollection<Line> AvailableLines
        {
            get { return _availableLines; }
            set { _availableLines = value;  RaisePropertyChanged(nameof(AvailableLines)); }
        }

        Line _selectedLine;
        public Line SelectedLine
        {
            get { return _selectedLine; }
            set { _selectedLine = value; RaisePropertyChanged(nameof(SelectedLine)); }
        }

        /// <summary>
        /// New rows start with the raw measurement hidden and the DC filter enabled.
        /// </summary>
        bool _showRawMeasurement = false;
        public bool ShowRawMeasurement
        {
            get { return _showRawMeasurement; }
            set { _showRawMeasurement = value; RaisePropertyChanged(nameof(ShowRawMeasurement)); }
        }

        bool _dcFilterEnabled = true;
        public bool DcFilterEnabled
        {
            get { return _dcFilterEnabled; }
            set { _dcFilterEnabled = value; RaisePropertyChanged(nameof(DcFilterEnabled)); }
        }
    }
}
