/*
 * Holds one measurement channel, addressed by rack, slot and channel number, as a bindable item
 * for the UI, and turns it into report rows. Each property setter stores its value and raises
 * PropertyChanged. Name and AssignedGroupName are computed on read from other state.
 * GetReportItems reads the current property values and localized labels to build a fixed, ordered
 * list of eight ReportItem rows under a caller-supplied group.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Helper;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    public class ChannelItem : BindableBase
    {
        private byte _rackId;
        private byte _slotId;
        private byte _channelNo;
        private string _card;
        private string _machine;
        private string _pointId;
        private string _measurement;
        private CheckLevel _checkLevel;
        private CollectionTaskOverviewViewModel _assignedGroup;

        private SystemKey _selectedKey;

        #region Properties

        public byte RackId
        {
            get { return _rackId; }
            set
            {
                _rackId = value;
                RaisePropertyChanged(nameof(RackId));
            }
        }

        public byte SlotId
        {
            get { return _slotId; }
            set
            {
                _slotId = value;
                RaisePropertyChanged(nameof(SlotId));
            }
        }

        public byte ChannelNo
        {
            get { return _channelNo; }
            set
            {
                _channelNo = value;
                RaisePropertyChanged(nameof(ChannelNo));
            }
        }

        public string Name
        {
            // Built from the three address bytes on each read, so rack 1, slot 2, channel 3 gives
            // "R1_S2_Ch3"; no setter and no stored value.
            get { return String.Format("R{0}_S{1}_Ch{2}", RackId, SlotId, ChannelNo); }

        }

        public string Card
        {
            get { return _card; }
            set
            {
                _card = value;
                RaisePropertyChanged(nameof(Card));
            }
        }

        public string Machine
        {
            get { return _machine; }
            set
            {
                _machine = value;
                RaisePropertyChanged(nameof(Machine));
            }
        }

        public string PointId
        {
            get { return _pointId; }
            set
            {
                _pointId = value;
                RaisePropertyChanged(nameof(PointId));
            }
        }

        public string Measurement
        {
            get { return _measurement; }
            set
            {
                _measurement = value;
                RaisePropertyChanged(nameof(Measurement));
            }
        }

        public CheckLevel CheckLevel
        {
            get { return _checkLevel; }
            set
            {
                _checkLevel = value;
                RaisePropertyChanged(nameof(CheckLevel));
            }
        }

        public CollectionTaskOverviewViewModel AssignedGroup
        {
            get { return _assignedGroup; }
            set
            {
                _assignedGroup = value;
                RaisePropertyChanged(nameof(AssignedGroup));
                // AssignedGroupName is derived from _assignedGroup, so it is announced here too;
                // bindings to the name would otherwise keep showing the old group.
                RaisePropertyChanged(nameof(AssignedGroupName));
            }
        }

        public string AssignedGroupName
        {
            get
            {
                if (_assignedGroup != null)
                {
                    return _assignedGroup.DisplayName;
                }

                // With no group assigned the name is the empty string rather than null.
                return "";
            }
        }

        /// <summary>
        /// Compares only the rack, slot and channel bytes; Card, Machine, PointId and the other
        /// fields are ignored. obj is dereferenced, so it must not be null.
        /// </summary>
        public bool RackSlotChannelEqual(ChannelItem obj)
        {
            return RackId == obj.RackId && SlotId == obj.SlotId && ChannelNo == obj.ChannelNo;
        }

        public SystemKey SelectedKey
        {
            get { return _selectedKey; }
            set
            {
                _selectedKey = value;
                RaisePropertyChanged(nameof(SelectedKey));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Produces eight rows that all share parentGroup as Group and GroupKey, the given
        /// hierarchy level and GroupOrder 10. PropsOrder runs 10, 20 … 80 and fixes the row order:
        /// point id, machine, rack, slot, channel, card, measurement, key. The address bytes go
        /// into NumericValue and the rest into StringValue.
        /// </summary>
        public List<ReportItem> GetReportItems(int hierarchie, string parentGroup = "")
        {
            // The guard skips the string formatting and the reflection call for the method name
            // when debug logging is off.
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(hierarchie: {1}, parentGroup: {2})", MethodBase.GetCurrentMethod().Name, hierarchie, parentGroup);
            }

            // Labels are looked up in the "SeldaRen" module; the "as string" casts yield null for
            // any entry that is not a string.
            var i18Resource = new CommonUIInterfaces.I18n.I18NResourceDictionary()
            {
                ModuleId = "SeldaRen"
            };

            var result = new List<ReportItem>();

            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblPointId"] as string,
                StringValue = PointId,
                GroupOrder = 10,
                PropsOrder = 10
            });

            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblMachine"] as string,
                StringValue = Machine,
                GroupOrder = 10,
                PropsOrder = 20
            });

            // Rack, slot and channel are written as numbers, so the report can format them as
            // numbers rather than text.
            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblRack"] as string,
                NumericValue = RackId,
                GroupOrder = 10,
                PropsOrder = 30
            });

            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblSlot"] as string,
                NumericValue = SlotId,
                GroupOrder = 10,
                PropsOrder = 40
            });

            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblChannel"] as string,
                NumericValue = ChannelNo,
                GroupOrder = 10,
                PropsOrder = 50
            });

            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblCard"] as string,
                StringValue = Card,
                GroupOrder = 10,
                PropsOrder = 60
            });

            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblMeasurement"] as string,
                StringValue = Measurement,
                GroupOrder = 10,
                PropsOrder = 70
            });

            // SelectedKey is dereferenced here, so it must be set before this method is called.
            result.Add(new ReportItem()
            {
                Group = parentGroup,
                GroupKey = parentGroup,
                GroupHierarchie = hierarchie,
                Description = i18Resource["lblKey"] as string,
                StringValue = SelectedKey.Name,
                GroupOrder = 10,
                PropsOrder = 80
            });
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            return result;

        }

        #endregion

        /// <summary>
        /// log4net Logger to use in this class
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
