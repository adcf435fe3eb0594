using System;
using BsonParser;

namespace WendyProfileModule.SwFunctions
{
    /// <summary>
    /// Writes command descriptions into a status metadata BSON document under a caller-given path,
    /// as the ribbon builds its buttons from them.
    /// </summary>
    public class SwFunctionsDescriptions
    {
        /// <summary>
        /// Id of the com card's command that triggers a snapshot group.
        /// </summary>
        private const ushort TRIGGER_GROUP_CMD_ID = 104;

        /// <summary>
        /// Adds a button that triggers the snapshot group grpId; its parameter is the command's
        /// payload: the group id, then seven zero bytes (reserved fields and no post time).
        /// </summary>
        public static void AddTrigger(BsonDocument bson, string path, string name, byte grpId, BlockDataSource enabledDS = null)
        {
            byte[] parameter = new byte[8];
            parameter[0] = grpId;

            bson.SetElement(path + ".Trigger" + grpId + ".Name.C", name);
            bson.SetElement(path + ".Trigger" + grpId + ".Icon.C", "ico_CaptureTask");
            bson.SetElement(path + ".Trigger" + grpId + ".Parameter.C", Convert.ToBase64String(parameter));

            // Without a data source no Enabled element is written, so the trigger carries no
            // enable condition.
            if (enabledDS != null)
            {
                bson.SetElement(path + ".Trigger" + grpId + ".Enabled.DS", enabledDS);
            }

            bson.SetElement(path + ".Trigger" + grpId + ".CmdIds.1.C", TRIGGER_GROUP_CMD_ID);
        }
    }
}
