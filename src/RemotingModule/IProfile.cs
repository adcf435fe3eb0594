/*
 * Declares what a profile offers to remoting callers: error state and text, raw byte configuration
 * in and out, typed access to parameters by name with their selection lists, profile name and
 * version, checking, and transfer to a named module.
 */
using System;
using System.Collections.Generic;

namespace RemotingModule
{
    public interface IProfile
    {
        bool ErrorDetected();

        byte[] GetConfig();

        void UpdateComCard(string connectionString);

        string GetErrorText();

        void EditorMode(bool inEditor);

        T GetParameter<T>(string ParameterName);

        Dictionary<string, Type> GetParameterList();

        List<string> GetParameterSelectionList(string ParameterName);

        string GetProfileName();

        string GetProfileVersion();

        void CheckProfile();

        void SetConfig(byte[] config);

        /// <summary>
        /// Sets several parameters in one call, each dictionary key naming one parameter.
        /// </summary>
        void SetMultiParameter(Dictionary<string, object> lst);

        void SetParameter<T>(string ParameterName, T Value);

        void TransferProfile(string moduleName);
        string GetEventMessage(byte logLevel, ulong time, uint seqNr, string evtSpecStr, byte channel, byte rack, byte slot, ushort eventNr, uint extendedId, byte logSource, byte sysLogAccessLevel);
    }
}
