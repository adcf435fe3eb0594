using System;
using CommonUIInterface.AppHandling;
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Get Status
    /// Request telegram payload: none
    /// Response telegram payload:
    ///     Offset Length Data type Value
    ///     0      2      DWORD_LE   Status (compare table 2.29)  GetConfigCmd.Offset 0
    ///     2      14     STATUS_DATA    compare table 2.30      GetConfigCmd.Offset 8
    /// 
    /// GetStatus schickt keine Payload-Daten. Da aber die Response-Daten der gleichen Telegramm-Struktur entsprechen wie bei Get Config (GET_CONFIG_CMD),
    /// werden die selben Offsets genutzt!!!
    /// -------
    /// [NewSpeedyVersion] in der neuen Firmware kann mit dem GetStatus-Befehl wieder der Status empfangen werden; damit kommt es bei der alten Firmware zur Exception,
    /// weswegen man zwischen der alten und neuen Firmware Speedydevice.ModuleVer unterscheiden muss
    /// </summary>
    public class GetStatusCmd : AbstractCommand
    {
        public GetStatusCmd()
            : base(TelegramType.GET_STATUS_CMD)
        {
        }
    }
}
