/*
 * Maps each digital-input function of a Dixon6 monitor to the simulation channel that drives it.
 * It then builds the matching simulation item, labelled with the display-name id.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonBaseInterface.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using log4net;

namespace ElroNor.Profile
{
	public class Dixon6MonitorFunctionProperty : DixonMonitorFunctionProperty
	{
		public Dixon6MonitorFunctionProperty(FunctionId funcId, BlockAddress address, string moduleKey, string displayNameId, uint uiOrder, bool bAddSimulation = true)
			: base(funcId, address, moduleKey, displayNameId, uiOrder, bAddSimulation)
		{
		}

		#region creation

		/// <summary>
		/// Each listed FunctionId picks exactly one SimChannelType. The channel's numeric value,
		/// cast to Byte, goes to the SimulationModeItem constructor, and the enum itself is stored
		/// as Channel. For example, RESET_LATCH_COK2 yields Di_Fct_ResetLatchChannelOk_2.
		/// </summary>
		protected override void SetSimulationItem(string displayNameId)
		{
			SimChannelType schan;
			switch (FunctionId)
			{
				case FunctionId.RESET_LATCH_OUT1:
					schan = SimChannelType.Di_Fct_ResetLatch_1;
					break;
				case FunctionId.RESET_LATCH_OUT2:
					schan = SimChannelType.Di_Fct_ResetLatch_2;
					break;
				case FunctionId.AUTHEND:
					schan = SimChannelType.Di_Fct_Authend;
					break;
				// The card-wide bypass and the channel 1 bypass share one simulation channel.
				case FunctionId.BYPASS:
				case FunctionId.BYPASS_CH1:
					schan = SimChannelType.Di_Fct_Bypass_1;
					break;
				case FunctionId.BYPASS_CH2:
					schan = SimChannelType.Di_Fct_Bypass_2;
					break;
				case FunctionId.OPERATING_MODE:
					schan = SimChannelType.Di_Fct_Operation_Mode;
					break;
				case FunctionId.GWM:
					schan = SimChannelType.Di_Fct_GWM;
					break;
				case FunctionId.DI_AS_TRIGGER:
					schan = SimChannelType.Di_Fct_EventTrigger;
					break;
				case FunctionId.RESET_LATCH_COK1:
					schan = SimChannelType.Di_Fct_ResetLatchChannelOk_1;
					break;
				case FunctionId.RESET_LATCH_COK2:
					schan = SimChannelType.Di_Fct_ResetLatchChannelOk_2;
					break;
				// Unlisted function ids are logged as errors, and the method returns before
				// SimItem is assigned, so any existing SimItem is left as it was.
				default:
					Log.Error(String.Format("No SimChannel defined for passed FunctionId {0}!", FunctionId));
					return;
			}
			SimItem = new SimulationModeItem((Byte)schan);
			SimItem.Channel = schan;
			SimItem.Evaluation = displayNameId;
		}

		#endregion creation

		#region Private fields

		/// <summary>
		/// This class-level logger is used only by the default branch of SetSimulationItem.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion
	}
}
