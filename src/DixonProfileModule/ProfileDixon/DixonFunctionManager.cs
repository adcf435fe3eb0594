/*
 * Describes device monitor functions for the profile UI, adding Modbus flags, a UI order and an
 * optional simulation item to the Wendy base. The constructor derives Modbus availability and the
 * simulation channel from the FunctionId through two virtual methods, so subclasses can change
 * either mapping. FunctionPropertyTrigger is the same description, without simulation by default
 * and shown as a checkbox.
 */
#region Usings

using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using System;
using System.Windows;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

#endregion

namespace DixonProfileModule.ProfileDixon
{
    public class DixonMonitorFunctionProperty : WendyMonitorFunctionProperty, IDixonFunctionProperty
    {

        #region Privates

        /// <summary>
        /// UseModbus starts off; ModbusEnabled and VisibleModbus are decided by
        /// SetModbusAvailability in the constructor.
        /// </summary>
        private bool _useModbus = false;
        private bool _modbusEnabled = false;
        #endregion

        #region Constructors & Destructors

        /// <summary>
        /// Both virtual methods run from this constructor, so an override runs before any derived
        /// constructor body and must not rely on fields that body sets.
        /// </summary>
        public DixonMonitorFunctionProperty(FunctionId funcId, BlockAddress address, string moduleKey, string displayNameId,
            UInt32 uiOrder = 0, bool bAddSimulation = true)
            : base(funcId, address, moduleKey, displayNameId)
        {
            UiOrder = uiOrder;
            SetModbusAvailability();

            // With bAddSimulation false SimItem stays null, so callers must check it.
            SimulatedFunction = bAddSimulation;
            if (SimulatedFunction)
                SetSimulationItem(displayNameId);

        }

        protected virtual void SetModbusAvailability()
        {
            // The ids listed, including the raw values 45 and 46, get Modbus enabled and visible;
            // every other id gets both off, replacing VisibleModbus's default of true.
            switch (FunctionId)
            {
                case FunctionId.GWM:
                case FunctionId.BYPASS:
                case FunctionId.BYPASS_CH1:
                case FunctionId.BYPASS_CH2:
                case FunctionId.OPERATING_MODE:
                case (FunctionId)45:
                case (FunctionId)46:
                    ModbusEnabled = true;  // Ticket: #32899
                    VisibleModbus = true;  // Ticket: #46709
                    return;
            }
            ModbusEnabled = false;
            VisibleModbus = false;
        }

        protected virtual void SetSimulationItem(string displayNameId)
        {
            // NA remains for RESET_LATCH_COK1, RESET_LATCH_COK2, KEY and any id not listed.
            SimChannelType simChannel = SimChannelType.NA;

            switch (FunctionId)
            {
                case FunctionId.RESET_LATCH_OUT1:
                    simChannel = SimChannelType.Di_Fct_ResetLatch_1;
                    break;
                case FunctionId.RESET_LATCH_OUT2:
                    simChannel = SimChannelType.Di_Fct_ResetLatch_2;
                    break;
                case FunctionId.AUTHEND:
                    simChannel = SimChannelType.Di_Fct_Authend;
                    break;
                // The general and the channel-1 bypass share one simulation channel.
                case FunctionId.BYPASS:
                case FunctionId.BYPASS_CH1:
                    simChannel = SimChannelType.Di_Fct_Bypass_1;
                    break;
                case FunctionId.BYPASS_CH2:
                    simChannel = SimChannelType.Di_Fct_Bypass_2;
                    break;
                case FunctionId.OPERATING_MODE:
                    simChannel = SimChannelType.Di_Fct_Operation_Mode;
                    break;
                case FunctionId.GWM:
                    simChannel = SimChannelType.Di_Fct_GWM;
                    break;
                case FunctionId.DI_AS_TRIGGER:
                    simChannel = SimChannelType.Di_Fct_EventTrigger;
                    break;
                case FunctionId.RESET_LATCH_COK1:
                    break;
                case FunctionId.RESET_LATCH_COK2:
                    break;
                case FunctionId.KEY:
                    break;
            }

            // The channel value cut to a byte is both the test and the item's index: a value that
            // is 0 after truncation, for example 256, gives no item.
            if ((byte)(ushort)simChannel > 0)
            {
                SimItem = new SimulationModeItem((byte)(ushort)simChannel);
                // Needed because the byte constructor stores only the index, not the channel.
                SimItem.Channel = simChannel; // Ticket: #37366
                // Evaluation carries the display-name id given to the constructor.
                SimItem.Evaluation = displayNameId;
            }
        }
        #endregion

        #region IDixonFunctionProperty

        public bool SimulatedFunction { get; }

        public uint UiOrder { get; }

        public SimulationModeItem SimItem { get; protected set; }

        public bool UseModbus
        {
            get
            {
                return _useModbus;
            }

            set
            {
                if (_useModbus != value)
                {
                    SetProperty(ref _useModbus, value);
                }
            }
        }

        public bool ModbusEnabled
        {
            get
            {
                return _modbusEnabled;
            }

            set
            {
                if (_modbusEnabled != value)
                {
                    SetProperty(ref _modbusEnabled, value);
                }
            }
        }

        /// <summary>
        /// Starts true; nothing in this class changes it.
        /// </summary>
        bool _offEnabled = true;
        public bool OffEnabled
        {
            get
            {
                return _offEnabled;
            }

            set
            {
                if (_offEnabled != value)
                {
                    SetProperty(ref _offEnabled, value);
                }
            }
        }


        bool _visibleModbus = true;
        public bool VisibleModbus
        {
            get
            {
                return _visibleModbus;
            }

            set
            {
                if (_visibleModbus != value)
                {
                    SetProperty(ref _visibleModbus, value);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Same as the base, but uiOrder is required and simulation is off by default, so a trigger
    /// gets no SimItem unless asked.
    /// </summary>
    public class FunctionPropertyTrigger : DixonMonitorFunctionProperty
    {
        #region Constructors & Destructors

        public FunctionPropertyTrigger(FunctionId funcId, BlockAddress address, string moduleKey, string displayNameId,
            UInt32 uiOrder, bool bAddSimulation = false)
            : base(funcId, address, moduleKey, displayNameId, uiOrder, bAddSimulation)
        {
        }
        #endregion
        /// <summary>
        /// Overrides the base flag so triggers are presented as checkboxes.
        /// </summary>
        public override bool ShowAsCheckbox => true;
    }
}
