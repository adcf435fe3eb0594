/*
 * Contract for a communication channel that sends protocol frame telegrams and raises events for
 * received telegrams and idle changes.
 */
using SpeedyConverterModule.Protocol.Telegrams;
using System;

namespace SpeedyConverterModule
{
    public interface IComControl
    {
        void SendTelegram(ProtocolFrameTelegram telegram);

        event EventHandler<ProtocolFrameTelegram> OnTelegramReceived;

        event EventHandler OnIdleChanged;
    }
}
