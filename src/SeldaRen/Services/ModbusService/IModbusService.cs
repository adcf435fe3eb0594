using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.UiMessages;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendySystem;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// The Modbus service as the states in StateMaschine/ drive it: this module's ModbusServiceImpl
    /// (classic com card) and SyvaTec's (ComCard Pro) run the same states.
    /// </summary>
    public interface IModbusService
    {
        /// <summary>
        /// Name of the service's config in the service data of container 1.
        /// </summary>
        string ServiceName { get; }

        IWendySystem System { get; }

        IMsgProvider MsgProvider { get; }

        IEnhancedDataExechange EnhancedDataExechange { get; }

        IAtgSocket AtgSocket { get; set; }

        OnlineStateEnum OnlineState { get; set; }

        ConfigStateEnum ConfigState { get; }

        AbstractServiceConfig RunningConfig { get; set; }

        AbstractStatusElement StatusRoot { get; set; }

        AbstractStatusElement MbStatusRoot { get; set; }

        BsonDocument ModbusBsonRoot { get; set; }

        ModbusSyncState SyncState { get; set; }

        int GetMetaDataMaxBytes();

        void SetState(StateEnum state);

        /// <summary>
        /// The state that builds and sends this service's mapping (each card family has its own).
        /// </summary>
        AbstractState CreateUpdateMappingsState();
    }
}
