/*
 * Adds two reset-latch monitor functions, one per channel-OK, to the functions offered by the
 * speed digital-input view model. CreateAllAvailableFunctions builds on the base list, keeps both
 * functions in fields exposed read-only, and stores their block addresses in the static
 * Dixon6ProfileFunctions. The measurement view models read those static addresses when they write
 * and check the channel-OK monitoring blocks. They get whatever was last stored there, so this
 * method's result is shared by every profile in the process. The simulation-mode mask lookup is
 * handed to Dixon6StatusHelper.
 */
using System.Collections.ObjectModel;
using PelraVia.GeneratedCode;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;
using WendyBaseInterface.Config;
using BsonParser;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using ElroNor.Common;

namespace ElroNor.Profile.Speed
{
    [I18N("ElroNor")]
    public class Dixon6SpeedDigitalInRedundantViewModel : SpeedDigitalInViewModel
    {
        #region BlockAddresses

        // Unique iD for Resetlatchfcts (use 50+)
        public static readonly BlockAddress _ba_ResetLatchChannelOk1Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 17, 1);
        /// <summary>
        /// Differs from the previous address only in block id 18 instead of 17. Both are static, so
        /// every instance publishes the same two addresses.
        /// </summary>
        public static readonly BlockAddress _ba_ResetLatchChannelOk2Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 18, 1);

        #endregion

        #region Private
        /// <summary>
        /// Null until CreateAllAvailableFunctions runs, so the properties below return null before
        /// that.
        /// </summary>
        private DixonMonitorFunctionProperty _resetLatchChannelOk1Fct;
        private DixonMonitorFunctionProperty _resetLatchChannelOk2Fct;
        #endregion

        public Dixon6SpeedDigitalInRedundantViewModel() : base(true) { }

        #region Properties

        public DixonMonitorFunctionProperty ResetLatchChannelOk1Fct
        {
            get
            {
                return _resetLatchChannelOk1Fct;
            }
        }

        public DixonMonitorFunctionProperty ResetLatchChannelOk2Fct
        {
            get
            {
                return _resetLatchChannelOk2Fct;
            }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Registers all functions we want to support
        /// </summary>
        protected override ObservableCollection<DixonMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            var availableFunctions = base.CreateAllAvailableFunctions();

            // The concrete type is Dixon6MonitorFunctionProperty, held in a field of the base
            // type. Each function pairs a FunctionId with its block address and a label key in the
            // ElroNor resources.
            _resetLatchChannelOk1Fct = new Dixon6MonitorFunctionProperty(FunctionId.RESET_LATCH_COK1, _ba_ResetLatchChannelOk1Fct, "ElroNor", "lblResetLatchChannelOk1", 80U, true);
            _resetLatchChannelOk2Fct = new Dixon6MonitorFunctionProperty(FunctionId.RESET_LATCH_COK2, _ba_ResetLatchChannelOk2Fct, "ElroNor", "lblResetLatchChannelOk2", 81U, true);

            // Appended after every base function, so they come last in the returned collection.
            availableFunctions.Add(_resetLatchChannelOk1Fct);
            availableFunctions.Add(_resetLatchChannelOk2Fct);

            // Publishes the addresses globally. GetResetLatchCokAddress in the measurement view
            // models reads them for channels 1 and 2.
            Dixon6ProfileFunctions.Ba_ResetLatchCok1Fct = _ba_ResetLatchChannelOk1Fct;
            Dixon6ProfileFunctions.Ba_ResetLatchCok2Fct = _ba_ResetLatchChannelOk2Fct;

            return availableFunctions;
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            // The simulation-active data source for an index comes from the Dixon6 status helper
            // instead of from the base implementation.
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        #endregion
    }
}
