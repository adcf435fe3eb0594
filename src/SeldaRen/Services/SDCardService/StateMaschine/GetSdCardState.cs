/*
 * Queries the device status block on entry and picks the next state from the reported SD card
 * condition. EnterState clears both card flags on the service and starts an async block read. The
 * private OnBlockRecv callback turns the read's outcome into a received or failed event. The
 * public handlers then map that event to NormalState, WrongSdCardTypeState, SdCardNotFoundState or
 * OfflineState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using System;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.SdCardEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    public class GetSdCardState : AbstractSDCardBaseState
    {
        const ushort SD_ERROR_OK = 0;
        const ushort SD_ERROR_NO_CARD = 1;
        const ushort SD_ERROR_NO_EMR_CARD = 2;
        const ushort SD_ERROR_JOURNALING = 3;
        public static readonly string SNAPSHOT_FOLDER_NAME = "GRAB";
        public AbstractState OnBlockRecv(OnBlockRecvEvent evt)
        {
            WendyStatus wst = evt.Block as WendyStatus;
            // A block that is not a WendyStatus, or a status reporting no card, counts as card not
            // found.
            if (wst != null && wst.Sdcarddetected > 0)
            {
                switch (wst.Sdcarderror)
                {
                    case SD_ERROR_OK:
                        // Error code 0 posts a listing request for the path \GRAB. Its callback
                        // ignores any context that is not an SDCardServiceImpl and otherwise
                        // forwards the other two arguments to Update.
                        Context.OnStateMachineEvent(new RequestFileListEvt(@"\" + SNAPSHOT_FOLDER_NAME, (c, p, f) =>
                        {
                            var ctx = c as SDCardServiceImpl;
                            if (!(c is SDCardServiceImpl)) { return; }
                            ctx.Update(c as SDCardServiceImpl, p, f);
                        }, Service));
                        return new NormalState();
                    case SD_ERROR_NO_EMR_CARD:
                        return new WrongSdCardTypeState();

                    // Code 3, code 1 and any unlisted code all lead to SdCardNotFoundState.
                    case 3:
                    default:
                        return new SdCardNotFoundState();
                }
            } else
            {
                return new SdCardNotFoundState();
            }
        }

        public AbstractState OnBlockRecvFailed(OnBlockRecvFailedEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
	        this.Service.SdCardNotFound = false;
            this.Service.WrongSdCardType = false;
            this.Service.EnhancedDataExechange.GetBlockAsync(BlockAddress.COMPONENT_STATUSMANAGER, (byte)IxveRa.StandardComponentIndex.WendyStatus, OnBlockRecv);
        }

        void OnBlockRecv(Exception ex, AbstractBlock block)
        {
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());
            }
            else
            {
                Context.OnStateMachineEvent(new OnBlockRecvEvent(block));
            }
        }
    }
}
