using System;
using System.Collections.ObjectModel;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

namespace SeldaRen.Services.ModbusService.Profile
{

    public interface IModbusServiceSettingsViewModel
    {

        /// <summary>
        /// A read-only property; callers decide from it whether a drop is accepted.
        /// </summary>
        bool DropAllowed { get; }


        /// <summary>
        /// Gets or sets a value indicating whether 'this' instance. As the re-ordering of muces must not be triggered upon single drop operations, 
        /// this is used to distinguish and filter out irrelevant re-ordering requests.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [user is currently reordering already assigned items]; otherwise, <c>false</c>.
        /// </value>
        bool UserIsCurrentlyReorderingAlreadyAssignedItems { get; set; }
        int MappingCount { get; }
        int MappingCountMax { get; }

        string ProfileName { get; }

        IModbusRegisterRanges modbusRegisterRanges { get; }

        /// <summary>
        /// Muces and SelectedMuces hold the same element type. Groups holds the MuceGroup instances
        /// that BuildNewGroup creates.
        /// </summary>
        ObservableCollection<AbstractModbusUserCfgElement> Muces { get; }

        ObservableCollection<MuceGroup> Groups { get; }

        bool configLoaded { get; set; }

        /// <summary>
        /// The currently selected group to display
        /// </summary>
        int? SelectedGroupId { get; set; }

        ObservableCollection<AbstractModbusUserCfgElement> SelectedMuces { get; }

        GridControl targeGrid { get; set; }

        MuceGroup BuildNewGroup(int startRegister, string v);

        void DoRemappingOfRegisterLayout(bool Complete = false);

        void ConsistencyCheck();

        void DoSetCheckLevel();
    }


    public interface IModbusRegisterRanges
    {
        /// <summary>
        /// Bounds are 16-bit, matching the Modbus register address range of 0 to 65535.
        /// </summary>
        UInt16 MinRegister { get; }
        UInt16 MaxRegister { get; }
    }
}
