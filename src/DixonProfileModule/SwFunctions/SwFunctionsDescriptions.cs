/*
 * Writes function and trigger descriptions into a BSON document under a path chosen by the caller.
 * Each public Add method fixes a name, text id, icon and command ids and passes them to
 * SetFunction. SetFunction writes Name, Icon, an optional Parameter and numbered CmdIds entries
 * below path.name. A function with exactly one command also gets an entry under the fixed
 * Data.Command root. AddTrigger writes its own layout with a packed parameter.
 */
using PelraVia.GeneratedCode;
using DixonProfileModule.ProfileDixon;
using System;
using System.Linq;

namespace DixonProfileModule.SwFunctions
{
    public class SwFunctionsDescriptions
    {
        /// <summary>
        /// Writes the ids in the order given; with none or with more than one, no Data.Command
        /// entry is created.
        /// </summary>
        public static void AddResetLatchAll(BsonParser.BsonDocument bson, string path, params FunctionId[] cmdIds)
        {
            SetFunction(bson, path, "ResetLatchAll", "lblResetLatchAll", "ico_reset_latch", cmdIds);
        }

        /// <summary>
        /// Identify is the card's authentication command (AUTHEND), as the digital inputs name it.
        /// </summary>
        public static void AddIdentify(BsonParser.BsonDocument bson, string path)
        {
            SetFunction(bson, path, "Identify", "lblIdentify", "ico_identify", FunctionId.AUTHEND);
        }

        public static void AddResetRotationDirection(BsonParser.BsonDocument bson, string path)
        {
            SetFunction(bson, path, "ResetRotationDirection", "lblResetrotationdirection", "ico_reset_latch", FunctionId.RESET_ROTATION_DIRECTION);
        }

        public static void AddActivateTestValue1(BsonParser.BsonDocument bson, string path)
        {
            SetFunction(bson, path, "ActivateTestValue1", "lblActivatetestvalue1", "ico_warning", FunctionId.TESTVALUE1_ACTIVE);
        }

        public static void AddDeactivateTestValue1(BsonParser.BsonDocument bson, string path)
        {
            SetFunction(bson, path, "DeactivateTestValue1", "lblDeactivatetestvalue1", "ico_alert_remove", FunctionId.TESTVALUE1_DEACTIVE);
        }

        /// <summary>
        /// Redundant speed: one test value for both channels, so both commands are sent.
        /// </summary>
        public static void AddActivateTestValue(BsonParser.BsonDocument bson, string path)
        {
            // Two ids, so this function gets CmdIds 1 and 2 and no Data.Command entry.
            SetFunction(bson, path, "ActivateTestValue", "lblActivatetestvalue", "ico_warning", FunctionId.TESTVALUE1_ACTIVE, FunctionId.TESTVALUE2_ACTIVE);
        }

        public static void AddDeactivateTestValue(BsonParser.BsonDocument bson, string path)
        {
            SetFunction(bson, path, "DeactivateTestValue", "lblDeactivatetestvalue", "ico_alert_remove", FunctionId.TESTVALUE1_DEACTIVE, FunctionId.TESTVALUE2_DEACTIVE);
        }

        /// <summary>
        /// Add a Trigger to the to the definition. This is required for working with the GUI
        /// </summary>
        /// <param name="bson"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <param name="grpId"></param>
        /// <param name="enabledDS"></param>
        public static void AddTrigger(BsonParser.BsonDocument bson, string path, string name, byte grpId, BsonParser.BlockDataSource enabledDS = null)
        {
            // Parameter layout, 8 bytes: byte 0 is the group id, bytes 1 to 3 stay 0, and bytes 4
            // to 7 hold the ExternalCommand value in BitConverter's machine byte order. Example:
            // grpId 3 gives a first byte of 3, and the 8 bytes encode to 12 Base64 characters.
            byte[] arrKey = new byte[8];
            arrKey[0] = (byte)(grpId);
            uint uintVal = (uint)DixonFuncTrigger.ExternalCommand;
            byte[] uintBytes = BitConverter.GetBytes(uintVal);
            Array.Copy(uintBytes, 0, arrKey, 4, uintBytes.Length);

            // Keys embed the group id, e.g. path "P" with grpId 2 gives "P.Trigger2.Name.C". The
            // name is stored as given under C, not as a text id under TT as SetFunction does.
            bson.SetElement(path + ".Trigger" + grpId + ".Name.C", name);
            bson.SetElement(path + ".Trigger" + grpId + ".Icon.C", "ico_CaptureTask");
            bson.SetElement(path + ".Trigger" + grpId + ".Parameter.C", Convert.ToBase64String(arrKey));

            // Without enabledDS no Enabled entry is written.
            if(enabledDS != null)
            {
                bson.SetElement(path + ".Trigger" + grpId + ".Enabled.DS", enabledDS);
            }

            // Every trigger gets exactly one command, always TRIGGER_GROUP, whatever name or group
            // is passed.
            bson.SetElement(path + ".Trigger" + grpId + ".CmdIds.1.C", (ushort)FunctionId.TRIGGER_GROUP);
        }
        #region Private Helper Members
        private static void SetFunction(BsonParser.BsonDocument bson, string path, string name, string nameId, string iconName, params FunctionId[] cmdIds)
        {
            // The public helpers always reach this overload with a null parameter, so through them
            // Parameter.C is never written.
            SetFunction(bson, path, name, nameId, iconName, null, cmdIds.Select(x => (ushort)x).ToArray());
        }

        private static void SetFunction(BsonParser.BsonDocument bson, string path, string name, string nameId, string iconName, byte[] parameter, params ushort[] cmdIds)
        {
            // Name holds the text id under TT, while the Data.Command entry below stores the plain
            // name.
            bson.SetElement(path + "." + name + ".Name.TT", nameId);
            bson.SetElement(path + "." + name + ".Icon.C", iconName);

            if (parameter != null && parameter.Length > 0)
            {
                bson.SetElement(path + "." + name + ".Parameter.C", Convert.ToBase64String(parameter));
            }

            for (var pos = 0; pos < cmdIds.Length; pos++)
            {
                // Numbering starts at 1: the first id goes to CmdIds.1.C.
                bson.SetElement(path + "." + name + ".CmdIds." + (pos + 1) + ".C", cmdIds[pos]);
            }

            // Add these values for test execution
            if ((parameter == null || parameter.Length == 0) && cmdIds != null && cmdIds.Length == 1)
            {
                // Written under a fixed root rather than under path, so two functions with the
                // same name overwrite each other here.
                bson.SetElement("Data.Command." + name + ".CID", cmdIds.First()); // also needs to be set for the Analyze part (for finding the command)
                bson.SetElement("Data.Command." + name + ".CN", name);

            }
        }
        #endregion
    }
}
