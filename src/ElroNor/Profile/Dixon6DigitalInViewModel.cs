/*
 * Extends the digital-input view model with two reset-latch functions, one per channel OK signal.
 * Their block addresses are built once, in the static constructor, and shared by every instance.
 * When the base class asks for the function list, the override creates both functions, adds them
 * to the end of the base collection and sets Din1Enabled to false on each. The simulation-mode
 * mask for an index comes from Dixon6StatusHelper.
 */
using System.Collections.ObjectModel;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using ElroNor.Common;
using WendyProfileModule;

namespace ElroNor.Profile
{
    public class Dixon6DigitalInViewModel : DigitalInViewModel
    {
        public static readonly BlockAddress _ba_ResetLatchChannelOk1Fct;
        public static readonly BlockAddress _ba_ResetLatchChannelOk2Fct;

        private DixonMonitorFunctionProperty _resetLatchChannelOk1Fct;
        private DixonMonitorFunctionProperty _resetLatchChannelOk2Fct;

        public Dixon6DigitalInViewModel(DixonMonitorBasicViewModel basicModel, bool isCombinedChannel = true)
            : base(basicModel, isCombinedChannel)
        {

        }

        static Dixon6DigitalInViewModel()
        {
            // Post-increment gives the first address function index 12 and the second 13, so the
            // two stay consecutive; both use COMPONENT_FUNCTION with a final argument of 1.
            byte functionIndex = 12;
            _ba_ResetLatchChannelOk1Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION,
                functionIndex++, 1);
            _ba_ResetLatchChannelOk2Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION,
                functionIndex++, 1);
        }

        /// <summary>
        /// This returns null until CreateAllAvailableFunctions has run, because only that method
        /// assigns the backing field.
        /// </summary>
        public DixonMonitorFunctionProperty ResetLatchChannelOk1Fct
        {
            get { return _resetLatchChannelOk1Fct; }
        }

        public DixonMonitorFunctionProperty ResetLatchChannelOk2Fct
        {
            get { return _resetLatchChannelOk2Fct; }
        }

        protected override ObservableCollection<DixonMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            // The two new functions are added after the base functions, so they come last in the
            // collection.
            ObservableCollection<DixonMonitorFunctionProperty> col = base.CreateAllAvailableFunctions();
            this._resetLatchChannelOk1Fct = new Dixon6MonitorFunctionProperty(FunctionId.RESET_LATCH_COK1, _ba_ResetLatchChannelOk1Fct, "ElroNor", "lblResetLatchChannelOk1", 80u, true);
            this._resetLatchChannelOk2Fct = new Dixon6MonitorFunctionProperty(FunctionId.RESET_LATCH_COK2, _ba_ResetLatchChannelOk2Fct, "ElroNor", "lblResetLatchChannelOk2", 81u, true);
            col.Add(this._resetLatchChannelOk1Fct);
            col.Add(this._resetLatchChannelOk2Fct);
            _resetLatchChannelOk1Fct.Din1Enabled = false;
            _resetLatchChannelOk2Fct.Din1Enabled = false;
            return col;
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }
    }
}
