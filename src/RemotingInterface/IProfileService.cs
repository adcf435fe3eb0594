using System;
using System.Collections.Generic;

namespace RemotingInterface
{
    /// <summary>
    /// The profile service that a remote client reaches at tcp://host:9988/ProfileService: it gets a
    /// handle for a profile and reads, sets and checks its parameters and configuration through it.
    /// </summary>
    public interface IProfileService
    {
        byte ProfileServiceVersion { get; }

        bool CheckCompability(byte requestedInterfaceVersion);

        /// <summary>
        /// Gives -1 when the profile cannot be created; GetErrorText(-1) then tells why.
        /// </summary>
        int GetAtgProfile(string moduleType, string profileName);

        int GetProfile(string profileName);

        string GetDuVersion();

        List<string> GetDeviceList();

        void Free(int handle);

        void SetMultiParameter(int id, Dictionary<string, object> lst);

        void SetParameter<T>(int id, string ParameterName, T Value);

        T GetParameter<T>(int id, string ParameterName);

        List<string> GetParameterSelectionList(int id, string ParameterName);

        /// <summary>
        /// A name that ends in "[]" has a selection list.
        /// </summary>
        Dictionary<string, Type> GetParameterList(int id);

        byte[] GetConfig(int id);

        void UpdateComCard(int id, string connectionString);

        void SetConfig(int id, byte[] config);

        void CheckProfile(int id);

        bool ErrorDetected(int id);

        string GetErrorText(int id);

        void EditorMode(int id, bool inEditor);

        List<int> GetHandleList();

        string GetProfileName(int id);

        string GetProfileVersion(int id);

        void TransferProfile(int id, string moduleType);

        string GetEventMessage(int id, byte logLevel, ulong time, uint seqNr, string evtSpecStr, byte channel, byte rack, byte slot, ushort eventNr, uint extendedId, byte logSource, byte sysLogAccessLevel);
    }
}
