/*
 * Edits and stores the settings of one numbered run-up/run-down instance: an enable flag and
 * minimum and maximum speed limits, shown in a property grid through attributes and change
 * notifications. ReadFromContainer loads the flag from the basis block and, when it is set, the
 * limits from the instance's Rud block. It rejects a block whose fixed fields differ from what
 * WriteToContainer writes. WriteToContainer writes the same data back and adds widget metadata. A
 * change detector compares the three tracked properties with a snapshot taken after construction
 * and after each read, and drives HasChanges.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.RunUpDown
{
	[I18N("CommonProfileModule")]
	public class RunUpDownViewModel : BindableBase, IResetCustomSetting
	{
		/// <summary>
		/// Picks the instance: it is used in the enable path, as the index of the Rud block (type
		/// 65), in the metadata data source address and to choose the group header.
		/// </summary>
		private byte _number;

		private WendyDavConfigGroup _runUpDownConfigGroup;

		private const short NO_OF_SAMPLES = 100;

		private const short DIAGNOSE_ENABLED = 1;

		private ChangeDetector<RunUpDownViewModel> _changeDetector;

		private bool _hasChanges;

		private bool _keyAvailable;

		private IEnumerable<ProfileConfigGroup> _configGroups;

		private bool _enable;

		/// <summary>
		/// Defaults stay in place until a setter or a read of an enabled block replaces them.
		/// </summary>
		private int _speedLimitMin = 50;

		private int _speedLimitMax = 2950;

		private ChannelEnum _measureChannel;

		public bool HasChanges
		{
			get
			{
				return _hasChanges;
			}
			private set
			{
				_hasChanges = value;
				RaisePropertyChanged("HasChanges");
			}
		}

		public bool KeyAvailable
		{
			get
			{
				return _keyAvailable;
			}
			set
			{
				_keyAvailable = value;
				RaisePropertyChanged("KeyAvailable");
			}
		}

		/// <summary>
		/// For example, _number 2 gives "RunUpDown.2.Enable", the key used inside the BasisInfo
		/// block (10, 1).
		/// </summary>
		private string RunUpDownEnablePath => "RunUpDown." + _number + ".Enable";

		public IEnumerable<ProfileConfigGroup> ConfigGroups
		{
			get
			{
				// The list is built once, on first access, and that call is also what creates
				// _runUpDownConfigGroup.
				if (_configGroups == null)
				{
					_configGroups = CreateConfigGroups();
				}
				return _configGroups;
			}
		}

		[DisplayName("lblEnabled")]
		[Description("ttEnabled")]
		[Group("Rud")]
		[Order(10)]
		public bool Enable
		{
			get
			{
				return _enable;
			}
			set
			{
				_enable = value;
				RaisePropertyChanged("Enable");
				// EnableOverviewItem is derived from Enable, so it needs its own notification.
				RaisePropertyChanged("EnableOverviewItem");
			}
		}

		[Important(true)]
		[DisplayName("lblEnabled")]
		[Group("Rud")]
		[Order(10)]
		[Visible(false)]
		public string EnableOverviewItem
		{
			get
			{
				if (!Enable)
				{
					return PropertyHelper.GetLocalizedString("lblNo", "CommonProfileModule");
				}
				return PropertyHelper.GetLocalizedString("lblYes", "CommonProfileModule");
			}
		}

		[DisplayName("lblSpeedLimitMin")]
		[Description("ttSpeedminimumduringrud")]
		[Group("Rud")]
		[Order(20)]
		[Unit("unit_rotations_per_minute", "false")]
		[Active("!Enable")]
		[RangeValidator(Min = "2", Max = "65000")]
		public int SpeedLimitMin
		{
			get
			{
				return _speedLimitMin;
			}
			set
			{
				_speedLimitMin = value;
				RaisePropertyChanged("SpeedLimitMin");
			}
		}

		[DisplayName("lblSpeedLimitMax")]
		[Description("ttSpeedmaximumduringrud")]
		[Group("Rud")]
		[Order(30)]
		[Unit("unit_rotations_per_minute", "false")]
		[Active("!Enable")]
		[RangeValidator(Min = "2", Max = "65000")]
		public int SpeedLimitMax
		{
			get
			{
				return _speedLimitMax;
			}
			set
			{
				_speedLimitMax = value;
				RaisePropertyChanged("SpeedLimitMax");
			}
		}

		[DisplayName("lblMinMinusMax")]
		[Group("Rud")]
		[Order(50)]
		[Unit("unit_rotations_per_minute", "false")]
		[Active("!Enable")]
		[Visible(false)]
		[Important(true)]
		public string MinMax
		{
			get
			{
				if (!Enable)
				{
					// When enabled, limits of 50 and 2950 give "50 - 2950".
					return "---";
				}
				return SpeedLimitMin + " - " + SpeedLimitMax;
			}
		}

		public ChannelEnum MeasureChannel => _measureChannel;

		public RunUpDownViewModel(byte number, ChannelEnum measureChannel)
		{
			_number = number;
			_measureChannel = measureChannel;
			InitChangeDetector();
		}

		private void InitChangeDetector()
		{
			_changeDetector = new ChangeDetector<RunUpDownViewModel>(this);
			// The detector reports through this callback, so the HasChanges notification fires
			// whenever it reports.
			_changeDetector.SetHasChanges = delegate(bool x)
			{
				HasChanges = x;
			};
			_changeDetector.Add((RunUpDownViewModel x) => x.SpeedLimitMin);
			_changeDetector.Add((RunUpDownViewModel x) => x.SpeedLimitMax);
			_changeDetector.Add((RunUpDownViewModel x) => x.Enable);
			// Takes the current values, here the defaults, as the baseline, so a fresh instance
			// has no changes.
			_changeDetector.SetOriginals();
		}

		public void ReadFromContainer(AtgContainer container, IScalarMeasurement data, BlockAddress TachoSource)
		{
			BasisInfo block = container.GetBlock<BasisInfo>(10, 1);
			// If the key is missing, only Enable is cleared and the speed limits keep their
			// current values.
			if (block.PathExist(RunUpDownEnablePath))
			{
				Enable = block.GetValue<bool>(RunUpDownEnablePath);
				if (Enable)
				{
					Rud rudBlock = container.GetBlock<Rud>(65, _number);
					SpeedLimitMin = rudBlock.Speedlimitmin;
					SpeedLimitMax = rudBlock.Speedlimitmax;
					// The sample count, tacho, data source and diagnose flag are compared with the
					// values WriteToContainer writes. A mismatch throws with the field's key, and
					// the snapshot below is then not taken.
					if (rudBlock.Nofsamples != 100)
					{
						throw new ProfileConstandException("runUpDown.Nofsamples");
					}
					if (rudBlock.Tachselect.Component != TachoSource.Component || rudBlock.Tachselect.Index != TachoSource.Index)
					{
						throw new ProfileConstandException("runUpDown.Tachselect");
					}
					// First() throws when the measurement has no NumericScalarSource.
					if (rudBlock.Datasource != data.ScalarSources.OfType<NumericScalarSource>().First().Source)
					{
						throw new ProfileConstandException("runUpDown.Datasource");
					}
					if (rudBlock.Diagnoseenabled != 1)
					{
						throw new ProfileConstandException("runUpDown.Diagnoseenabled");
					}
				}
			}
			else
			{
				Enable = false;
			}
			// Resets the baseline so that loaded values do not count as changes.
			_changeDetector.SetOriginals();
		}

		public void WriteToContainer(AtgContainer container, IScalarMeasurement data, BlockAddress tachoSource)
		{
			// The flag is written on every call. The Rud block and the metadata are written only
			// while enabled, so disabling leaves earlier Rud values in the block.
			container.GetBlock<BasisInfo>(10, 1).SetValue(RunUpDownEnablePath, Enable);
			if (Enable)
			{
				Rud block = container.GetBlock<Rud>(65, _number);
				block.Speedlimitmin = SpeedLimitMin;
				block.Speedlimitmax = SpeedLimitMax;
				block.Nofsamples = 100;
				block.Tachselect = tachoSource;
				block.Datasource = data.ScalarSources.OfType<NumericScalarSource>().First().Source;
				block.Diagnoseenabled = 1;
				WriteMetadataToContainer(container, data);
			}
		}

		private void WriteMetadataToContainer(AtgContainer container, IScalarMeasurement data)
		{
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
			// Produces MetaDataGuiPath + ".TimeDataWidgets.Rud", the prefix for every element
			// below.
			string widgetPath = data.MetaDataGuiPath + ".TimeDataWidgets";
			widgetPath += ".Rud";
			NumericScalarSource numericScalarSource = data.ScalarSources.OfType<NumericScalarSource>().First();
			statusMetaData.SetElement(widgetPath + ".UIType.Name.C", "RunUpDown");
			statusMetaData.SetElement(widgetPath + ".UIType.Version.C", 1);
			statusMetaData.SetElement(widgetPath + ".UIPriority.C", 2);
			statusMetaData.SetElement(widgetPath + ".UIOrder.C", 10);
			statusMetaData.SetElement(widgetPath + ".Name.C", "");
			statusMetaData.SetElement(widgetPath + ".UnitId.C", numericScalarSource.UnitId);
			statusMetaData.SetElement(widgetPath + ".ValueRangeMin.C", numericScalarSource.RangeMin);
			statusMetaData.SetElement(widgetPath + ".ValueRangeMax.C", numericScalarSource.RangeMax);
			statusMetaData.SetElement(widgetPath + ".SpeedRangeMin.C", SpeedLimitMin);
			statusMetaData.SetElement(widgetPath + ".SpeedRangeMax.C", SpeedLimitMax);
			// The widget's data source is block type 64 with this instance's number, not the type
			// 65 settings block.
			statusMetaData.SetElement(widgetPath + ".Data.DS", BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(64, _number, 0)));
			// The metadata document is edited as a copy and only takes effect when written back
			// here.
			ProfileHelper.SetStatusMetaData(container, statusMetaData);
		}

		[CrossCheckMethod]
		public CheckResult CheckInputRangeSetting()
		{
			CheckResult checkResult = null;
			// Equal limits also fail, for example 3000 and 3000. A disabled instance is never
			// checked.
			if (Enable && SpeedLimitMin >= SpeedLimitMax)
			{
				string displayName = PropertyHelper.GetDisplayName<int>(() => SpeedLimitMax, "CommonProfileModule");
				string displayName2 = PropertyHelper.GetDisplayName<int>(() => SpeedLimitMin, "CommonProfileModule");
				checkResult = new CheckResult();
				// Placeholder 0 receives the maximum's display name and placeholder 1 the
				// minimum's.
				checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), displayName, displayName2);
				checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<int>(() => SpeedLimitMin));
				checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<int>(() => SpeedLimitMax));
			}
			return checkResult;
		}

		protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();
			string header = null;
			// A combined channel gets a generic header. Otherwise instances 1 and 2 get numbered
			// headers, and any other number leaves header null.
			if (MeasureChannel == ChannelEnum.ChannelComb)
			{
				header = "lblRunUpRunDown";
			}
			else
			{
				switch (_number)
				{
				case 1:
					header = "lblRunUpRunDown1";
					break;
				case 2:
					header = "lblRunUpRunDown2";
					break;
				}
			}
			_runUpDownConfigGroup = new WendyDavConfigGroup(this, "^Rud$", "^Rud_O$", "CommonProfileModule", header, OverviewColumn.Processing, MeasureChannel, GroupType.RunUpDown);
			list.Add(_runUpDownConfigGroup);
			return list;
		}

		/// <summary>
		/// The view model has no custom settings: the two queries return false and the reset and
		/// set methods do nothing.
		/// </summary>
		public void ResetCustomSetting(string groupName)
		{
		}

		public bool HasCustomSettings(string groupName)
		{
			return false;
		}

		public bool GetCustomSettings(string groupName)
		{
			return false;
		}

		public void SetCustomSettings(string groupName, bool value)
		{
		}

		[CrossCheckMethod]
		public CheckResult CheckKeySetting()
		{
			CheckResult checkResult = null;
			// KeyAvailable is set from outside. The error is reported against Enable, because
			// turning the instance off clears it.
			if (Enable && !KeyAvailable)
			{
				checkResult = new CheckResult
				{
					Message = string.Format(PropertyHelper.GetLocalizedString("lblNoKeySelected", "CommonProfileModule"), MeasureChannel.ToString())
				};
				checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<bool>(() => Enable));
			}
			return checkResult;
		}
	}
}
