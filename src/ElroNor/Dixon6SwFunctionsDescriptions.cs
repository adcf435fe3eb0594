/*
 * Writes descriptions of software functions (reset latch actions and triggers) into a BSON
 * document under a path given by the caller: a text key, an icon, an optional Base64 parameter
 * block and a numbered list of command ids. The public helpers fix the names, icons and
 * parameters, and the private SetFunction overloads write the elements.
 */
using System;
using System.Linq;
using System.Windows;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon;
using WendyProfileModule;


namespace ElroNor
{
    public static class Dixon6SwFunctionsDescriptions
    {
        /// <summary>
        /// Both reset helpers pass false for addCommandToDataPath, so they never write a
        /// Data.Command entry.
        /// </summary>
        public static void AddResetLatchCokAll(BsonDocument bson, string path, params FunctionId[] cmdIds)
        {
            SetFunction(bson, path, "ResetLatchCokAll", "lblResetLatchChannelOkAll",
                @"ico_reset_latch_cok", false, cmdIds);
        }


        public static void AddResetLatchAll(BsonDocument bson, string path, params FunctionId[] cmdIds)
        {
            SetFunction(bson, path, "ResetLatchAll", "lblResetLatchAll", @"ico_reset_latch", false, cmdIds);
        }

        public static void AddTrigger(BsonDocument bson, string path, string name, byte grpId,
            BlockDataSource enabledDS = null)
        {
            // The parameter block is 8 bytes: byte 0 holds grpId, bytes 1-3 stay zero, and bytes
            // 4-7 hold 4000 as a uint in BitConverter's platform byte order.
            var p = new byte[8];
            p[0] = grpId;
            Array.Copy(BitConverter.GetBytes(4000u), 0, p, 4, 4);
            // Keys embed grpId; for example, grpId 2 under path P gives P.Trigger2.Name.C.
            bson.SetElement(path + ".Trigger" + grpId + ".Name.C", name);
            bson.SetElement(path + ".Trigger" + grpId + ".Icon.C", "ico_CaptureTask");
            bson.SetElement(path + ".Trigger" + grpId + ".Parameter.C", Convert.ToBase64String(p));
            if (enabledDS != null) bson.SetElement(path + ".Trigger" + grpId + ".Enabled.DS", enabledDS);
            // A trigger always gets exactly one command id, 104, in slot 1.
            bson.SetElement(path + ".Trigger" + grpId + ".CmdIds.1.C", (ushort)104);
        }

        private static void SetFunction(BsonDocument bson, string path, string name, string nameId, string iconName,
            bool addCommandToDataPath, params FunctionId[] cmdIds)
        {
            // Casts each FunctionId to ushort and passes no parameter block.
            SetFunction(bson, path, name, nameId, iconName, addCommandToDataPath, null,
                cmdIds.Select(x => (ushort)x).ToArray());
        }

        private static void SetFunction(BsonDocument bson, string path, string name, string nameId, string iconName,
            bool addCommandToDataPath, byte[] parameter, params ushort[] cmdIds)
        {
            bson.SetElement(path + "." + name + ".Name.TT", nameId);
            bson.SetElement(path + "." + name + ".Icon.C", iconName);
            if (parameter != null && parameter.Length != 0)
                bson.SetElement(path + "." + name + ".Parameter.C", Convert.ToBase64String(parameter));
            // Command ids are numbered from 1 in the keys; an empty list writes no CmdIds element.
            for (int i = 0; i < cmdIds.Length; i++)
            {
                bson.SetElement(path + "." + name + ".CmdIds." + (i + 1) + ".C", cmdIds[i]);
            }
            // Data.Command.<name> is written only for a function with no parameter, exactly one
            // command id and the flag set; CID holds that id and CN holds the function name.
            if ((parameter == null || parameter.Length == 0) && cmdIds.Length == 1 && addCommandToDataPath)
            {
                bson.SetElement("Data.Command." + name + ".CID", cmdIds[0]);
                bson.SetElement("Data.Command." + name + ".CN", name);
            }
        }
    }
}
