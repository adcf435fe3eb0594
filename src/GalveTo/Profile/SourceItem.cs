using System.Linq.Expressions;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Interfaces;
using Prism.Mvvm;
using System;
using System.ComponentModel;

namespace GalveTo.Profile
{
    /// <summary>
    /// Pairs one measurement with one of its numeric sources so the pair can be offered as a
    /// checkable choice; only IsChecked is tracked for unsaved changes.
    /// </summary>
    public class SourceItem : BindableBase
    {
        private readonly IScalarMeasurement measurement;
        public IScalarMeasurement Measurement => measurement;
        private readonly NumericScalarSource scalarSource;
        public NumericScalarSource ScalarSource => scalarSource;
        private ChangeDetector<SourceItem> changeDetector;

        private bool hasChanges = false;

        private bool _isAvailable;
        private bool _isChecked;
        private string _unitId;

        public SourceItem(Tuple<IScalarMeasurement, NumericScalarSource> key) : this(key.Item1, key.Item2) { }

        public SourceItem(IScalarMeasurement measurement, NumericScalarSource scalarSource) : base()
        {
            this.measurement = measurement;
            this.scalarSource = scalarSource;
            // Weak subscription, so this item does not keep the source alive; only "UnitId"
            // changes are forwarded.
            PropertyChangedEventManager.AddHandler(scalarSource, ScalarSource_PropertyChanged, "UnitId");

            // Copied before the change detector snapshots originals, so the initial unit is not
            // reported as an edit.
            this.UnitId = this.ScalarSource.UnitId;

            InitChangeDetector();
        }

        private void ScalarSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UnitId = ScalarSource.UnitId;
        }
        /// <summary>
        /// Short label of channel digit plus source letter, e.g. channel 2 with TemperatureValueA
        /// gives "2A". An unlisted channel or source name contributes nothing, so the result can be
        /// empty.
        /// </summary>
        public string ToShortString()
        {
            string label = "";
            switch (Measurement.MeasureChannel)
            {
                case ChannelEnum.Channel1:
                    label = "1";
                    break;
                case ChannelEnum.Channel2:
                    label = "2";
                    break;
                case ChannelEnum.Channel3:
                    label = "3";
                    break;
                case ChannelEnum.Channel4:
                    label = "4";
                    break;
            }

            switch (ScalarSource.Name)
            {
                case "TemperatureValueA":
                    label += "A";
                    break;
                case "TemperatureValueB":
                    label += "B";
                    break;
                // ProcessValue shares the "B" suffix with TemperatureValueB, so those two sources
                // get the same label on one channel.
                case "ProcessValue":
                    label += "B";
                    break;
            }

            return label;
        }

        public bool HasChanges
        {
            get => hasChanges;
            private set
            {
                if (hasChanges != value)
                {
                    SetProperty(ref hasChanges, value);
                }
            }
        }

        /// <summary>
        /// Must run after the fields are set; SetOriginals records the current IsChecked as the
        /// baseline HasChanges compares against.
        /// </summary>
        private void InitChangeDetector()
        {
            changeDetector = new ChangeDetector<SourceItem>(this);
            changeDetector.Add(x => x.IsChecked);
            changeDetector.SetHasChanges = x => HasChanges = x;
            changeDetector.SetOriginals();
        }

        /// <summary>
        /// Call after saving or loading so the current IsChecked becomes the new baseline and
        /// HasChanges can return to false.
        /// </summary>
        public void ResetChangeDetector()
        {
            changeDetector.SetOriginals();
        }

        public bool IsAvailable
        {
            get => _isAvailable;
            set
            {
                if (_isAvailable != value)
                {
                    SetProperty(ref _isAvailable, value);
                }
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    SetProperty(ref _isChecked, value);
                }
            }
        }

        public string UnitId
        {
            get => _unitId;
            set
            {
                if (_unitId != value)
                {
                    SetProperty(ref _unitId, value);
                }
            }
        }
    }
}
