/*
 * Writes one software-switch command for a monitor function: a lane name is chosen from its
 * simulation channel, and Data.Command.<lane> gets the given data source under '.DS' and true
 * under '.W'.
 */
namespace DixonProfileModule.ProfileDixon
{
    public class SoftwareSwitchManager
    {
        public static void WriteSoftwareSwitchOpcCommandToMetaData(DixonMonitorFunctionProperty dFct, BsonParser.BsonDocument bson, BsonParser.BlockDataSource ba_sw_input)
        {
            string ns = "Data";

            string lane = "___";

            switch (dFct.SimItem.Channel)
            {
                case SimChannelType.Di_Fct_GWM:
                    lane = "LimitMultiplier";
                    break;
                // On the first bypass channel only the BYPASS function id maps to "Bypass"; any
                // other function there uses "BypassDO1To2".
                case SimChannelType.Di_Fct_Bypass_1:
                    if (dFct.FunctionId == PelraVia.GeneratedCode.FunctionId.BYPASS)
                    {
                        lane = "Bypass";
                    }
                    else
                    {
                        lane = "BypassDO1To2";
                    }
                    break;
                case SimChannelType.Di_Fct_Bypass_2:
                    lane = "BypassDO4To5";
                    break;
                case SimChannelType.Di_Fct_Operation_Mode:
                    lane = "OperationMode";
                    break;
                default:
                    // Any other channel uses the name of the item's input channel type as the
                    // lane.
                    lane = dFct.SimItem.InputChannelType.ToString();
                    break;
            }


            string path = string.Format("{0}{1}{2}", ns, ".Command.", lane);
            bson.SetElement(path + ".DS", ba_sw_input);
            bson.SetElement(path + ".W", true);
        }
            
    }
}
