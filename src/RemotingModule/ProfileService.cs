/*
 * Hands out integer handles to profile objects and forwards remote calls to them. A module type
 * name and a profile name select a device and a matching AbstractConfigProfileFactory from the
 * service locator, and CreateAtgProfile builds the profile from that factory. GetAtgProfile runs
 * that creation on the WPF dispatcher thread, stores the result in the profiles table under a new
 * handle, and records any failure text in errMsg_GetAtgProfile. A caller first obtains a handle
 * through GetAtgProfile or GetProfile, then passes it to the parameter, config, error and version
 * methods, and finally releases it with Free. Every caller shares the one table and the one error
 * string, and a handle not in the table is ignored or answered with a default value, null or "No
 * such handle".
 */
using RemotingInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using CommonDeviceInterface.Profile;
using System.Windows;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using System.Text.RegularExpressions;
using WendyBaseInterface;
using System.Runtime.Remoting.Lifetime;
using System.Reflection;

namespace RemotingModule {
    public partial class ProfileService : MarshalByRefObject, IProfileService {
        /// <summary>
        /// Handle returned when creation fails. GetProfileHandle starts counting at 1, so -1 never
        /// names a stored profile, and ErrorDetected, GetErrorText and GetEventMessage read it as a
        /// request for the last creation error.
        /// </summary>
        public const int INVALID_ATG_PROFILE_HANDLE = -1;

        /// <summary>
        /// Version reported to clients. CheckCompability accepts it and also the older values 3 and
        /// 4.
        /// </summary>
        public byte ProfileServiceVersion { get => 5;}


        /// <summary>
        /// Sets the initial lease time, the sponsorship timeout and the renew-on-call time to 30
        /// minutes each. This happens only while the lease is still in its Initial state, because a
        /// remoting lease rejects such changes once it is active. Each remote call then keeps the
        /// object alive for at least 30 more minutes.
        /// </summary>
        public override object InitializeLifetimeService() {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial) {
                lease.InitialLeaseTime = TimeSpan.FromMinutes(30);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(30);
                lease.RenewOnCallTime = TimeSpan.FromMinutes(30);
            }
            return lease;
        }

        /// <summary>
        /// Worked cases: a request for 5 matches ProfileServiceVersion and returns true, 3 or 4
        /// return true through the range test, and 2 or 6 return false.
        /// </summary>
        public bool CheckCompability(byte requestedInterfaceVersion) {
            if (requestedInterfaceVersion == ProfileServiceVersion) {
                return true;
            }
            else if (requestedInterfaceVersion >= 3 && requestedInterfaceVersion <= 4) {
                return true;
            }
            else {
                return false;
            }
        }


        /// <summary>
        /// Text of the most recent creation failure, shared by every caller. It is cleared at the
        /// start of each creation attempt on the dispatcher, so it describes only the latest
        /// GetAtgProfile call.
        /// </summary>
        private String errMsg_GetAtgProfile = "";
        public int GetAtgProfile(String moduleType, String profileName) {
            
            IProfile profile = null;
            // Dispatcher.Invoke runs synchronously, so profile is already assigned when the null
            // check below runs. If no Application or Dispatcher exists, nothing is created, -1 is
            // returned, and the error text from any earlier attempt is left unchanged.
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null) {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate {
                    try {
                        errMsg_GetAtgProfile = ""; // clear any previous error
                        profile = CreateProfile(moduleType, profileName);
                    } catch (Exception e) {
                        // Combines the module type, the profile name, the exception message and
                        // the stack trace. Clients read it back with GetErrorText(-1).
                        errMsg_GetAtgProfile = moduleType + ": Could not create profile '" + profileName + "'\n" + ":" + e.Message + "\n" + e.StackTrace;
                    }
                }));
            }
            if (profile == null) {
                return INVALID_ATG_PROFILE_HANDLE;
            }
            else {
                return GetProfileHandle(profile);
            }
        }

        /// <summary>
        /// Handle table. Its keys come from GetProfileHandle and are removed by Free, and every
        /// per-handle method below looks its handle up here.
        /// </summary>
        Dictionary<int, IProfile> profiles = new Dictionary<int, IProfile>();

        /// <summary>
        /// Finds the lowest unused handle by counting up from 1, so freed handles are reused. For
        /// example, with keys {1, 2, 4} the loop stops at 3. Registering the same profile twice
        /// gives it two handles.
        /// </summary>
        public int GetProfileHandle(IProfile profile) {
            int handle = 1;
            while (profiles.ContainsKey(handle)) {
                handle++;
            }
            profiles[handle] = profile;
            return handle;
        }

        /// <summary>
        /// Passing a null module type makes CreateProfile match the name against all factories
        /// instead of those supporting one device.
        /// </summary>
        public int GetProfile(String profileName) {
            return GetAtgProfile(null, profileName);
        }

        public string GetDuVersion() {
            // The Prism modules come from the service locator and only the one whose runtime type
            // is RemotingModule is kept. First throws if that module is not among them.
            var moduleType = CommonServiceLocator.ServiceLocator.Current.GetInstance<Prism.Modularity.IModule[]>()
                .Select(x => x.GetType())
                .First(x => x == typeof(RemotingModule));
            // Returns the assembly version of the RemotingModule assembly, not the version of a
            // profile.
            return moduleType.Assembly.GetName().Version.ToString();
        }

        private string RemoveWendyToken(String ProfilePartName) {
            return ProfilePartName.Replace("Wendy", "");
        }

        private string RemoveZalmevanToken(String ProfilePartName) {
            // Removes "Zalmevan" and then "Wendy" from the name.
            return RemoveWendyToken(ProfilePartName.Replace("Zalmevan", ""));
        }

        private string RemoveZalmevan2Token(String ProfilePartName) {
            // "Zalmevan2" is removed before "Zalmevan". In the other order, "Zalmevan2X" would
            // become "2X" instead of "X".
            return RemoveZalmevanToken(ProfilePartName.Replace("Zalmevan2", ""));
        }

        private string RemoveDixonToken(String ProfilePartName) {
            // Longer numbered tokens go first for the same reason: "Dixon4X" becomes "X", whereas
            // removing "Dixon" first would leave "4X". "SingleChannel" is removed last.
            return ProfilePartName.Replace("Dixon6", "").Replace("Dixon5", "").Replace("Dixon4", "").Replace("Dixon2", "").Replace("Dixon", "").Replace("SingleChannel", "");
        }

        /// <summary>
        /// The overload is chosen at compile time by the factory's static type. This one strips the
        /// Zalmevan2, Zalmevan and Wendy tokens, and the one below strips the Dixon tokens.
        /// </summary>
        private string GetProfileSubPart(CommonProfileModule.Profile.Dual.AbstractCommonSingleChannelPartFactory subPart) {
            return RemoveZalmevan2Token(subPart.ProfilePartName4Remoting);
        }

        private string GetProfileSubPart(DixonProfileModule.ProfileDixon.AbstractCommonSingleChannelPartFactory subPart) {
            return RemoveDixonToken(subPart.ProfilePartName4Remoting);
        }

        /// <summary>
        /// Builds a new device instance on every call. The string switch is an exact,
        /// case-sensitive match. A null or blank type throws "Undefined module type", and any other
        /// unlisted name throws NotImplementedException with that name.
        /// </summary>
        private CommonDeviceInterfaces.Device.IDevice GetDevice(string moduleType) {
            if (!string.IsNullOrWhiteSpace(moduleType)) {

                switch (moduleType) {
                    // Wendy devices
                    case "WendyMonitor": return new WendyMonitorModule.WendyMonitorDevice();
                    case "WendyRelay": return new JalbeVex.WendyRelayCardDevice();
                    case "WendyTempProc": return new LanviVia.WendyTempProcDevice();
                    case "WendyCom": return new IxveRa.WendyComCardDevice();
                    case "WendySystemDevice": return new SeldaRen.WendySystemDevice();
                    // Zalmevan devices
                    case "ZalmevanMonitor": return new ZalmevanMonitorModule.ZalmevanMonitorDevice(); 
                    case "ZalmevanCom": return new ZalmevanComCardModule.ZalmevanComCardDevice(); 
                    case "Zalmevan2Monitor": return new Zalmevan2MonitorModule.Zalmevan2MonitorDevice();
                    case "Zalmevan2Hw8Monitor": return new Zalmevan2MonitorModule.Zalmevan2HW8MonitorDevice();
                    // Dixon devices
                    case "DixonMonitor": return new FenbeRio.DixonMonitorDevice(); 
                    case "DixonHw8Monitor": return new FenbeRio.DixonHW8MonitorDevice();
                    case "DixonRelay": return new TalraRa.DixonRelayCardDevice();
                    case "DixonTempProc": return new GalveTo.DixonTempProcDevice();
                    case "DixonCom": return new ValdeVia.DixonComCardDevice();
                    case "Dixon2Monitor": return new Dixon2MonitorModule.Dixon2MonitorDevice();
                    case "Dixon2Hw8Monitor": return new Dixon2MonitorModule.Dixon2HW8MonitorDevice();
                    case "Dixon4Monitor": return new Dixon4MonitorModule.Dixon4MonitorDevice();
                    case "Dixon4Hw8Monitor": return new Dixon4MonitorModule.Dixon4HW8MonitorDevice();
                    case "Dixon5Monitor": return new Dixon5MonitorModule.Dixon5MonitorDevice();
                    case "Dixon5Hw8Monitor": return new Dixon5MonitorModule.Dixon5HW8MonitorDevice();
                    case "Dixon6Monitor": return new Dixon6MonitorModule.Dixon6MonitorDevice();
                    case "Dixon6Hw8Monitor": return new Dixon6MonitorModule.Dixon6HW8MonitorDevice();
                    case "Dixon3TempProc": return new QuariLix.Dixon3TempProcDevice(); 
                    // Telteren devices
                    case "TelterenComPro" : return new RalveZo.TelterenComCardDevice();
                    default:
                        throw new NotImplementedException("Profiling is not implemented for module type '" + moduleType + "'");
                }
            }
            throw new NotImplementedException("Undefined module type");
        }

        /// <summary>
        /// Walks the group tree depth-first. Names from nested subgroups are added before the names
        /// of the subgroup's own supported devices, and each subgroup name is written to the
        /// console.
        /// </summary>
        private List<string> GetDevices(IEnumerable<CommonDeviceInterface.Device.IDeviceTypeGroup> grp) {
            var deviceList = new List<string>();
            foreach (var subgrp in grp) {
                System.Console.WriteLine("  SubDevGrp: " + subgrp.DisplayName);
                deviceList.AddRange(GetDevices(subgrp.Subgroups));
                foreach (var sd in subgrp.DeviceSuportDescriptions) {
                    deviceList.Add(sd.DeviceType.DisplayName);
                }
            }
            return deviceList;
        }

        /// <summary>
        /// Fixed set of display names with suffixes appended. They are added to the names from the
        /// device manager, so the list contains these entries whether or not those device types are
        /// registered there.
        /// </summary>
        private List<string> GetIntermediateDeviceList() {
            List<string> deviceList = new List<string>();
            deviceList.Add(new ZalmevanBaseInterface.ZalmevanComCardDeviceType().DisplayName + " (B)");
            deviceList.Add(new ZalmevanBaseInterface.ZalmevanMonitorDeviceType().DisplayName + " (B)");
            deviceList.Add(new ZalmevanBaseInterface.Zalmevan2MonitorDeviceType().DisplayName + " (B2)");
            deviceList.Add(new ZalmevanBaseInterface.Zalmevan2HW8MonitorDeviceType().DisplayName + " (B2/HW8)");
            deviceList.Add(new DixonBaseInterface.DixonComCardDeviceType().DisplayName + " (DIX)");
            deviceList.Add(new DixonBaseInterface.DixonTempProcCardDeviceType().DisplayName + " (DIX)");
            deviceList.Add(new DixonBaseInterface.DixonRelayCardDeviceType().DisplayName + " (DIX)");
            deviceList.Add(new DixonBaseInterface.DixonMonitorCardDeviceType().DisplayName + " (DIX)");
            deviceList.Add(new DixonBaseInterface.DixonMonitorCardDeviceType().DisplayName + " (DIX/HW8)");
            // Replace changes the name only if it contains "(DIX)". Otherwise this entry is the
            // plain display name.
            deviceList.Add(new DixonBaseInterface.DixonMonitorCardDeviceType().DisplayName.Replace("(DIX)", "(DIX/HW8)"));
            deviceList.Add(new BraroTo.Dixon2MonitorCardDeviceType().DisplayName + " (DIX2)");
            deviceList.Add(new BraroTo.Dixon2MonitorCardHW8DeviceType().DisplayName + " (DIX2/HW8)");
            deviceList.Add(new QuariLix.Dixon3TempProcCardDeviceType().DisplayName + " (DIX3)");
            deviceList.Add(new Dixon4BaseInterface.Dixon4MonitorCardDeviceType().DisplayName + " (DIX4)");
            deviceList.Add(new Dixon4BaseInterface.Dixon4MonitorCardHW8DeviceType().DisplayName + " (DIX4/HW8)");
            deviceList.Add(new ObriVex.Dixon5MonitorCardDeviceType().DisplayName + " (DIX5)");
            deviceList.Add(new ObriVex.Dixon5MonitorCardHW8DeviceType().DisplayName + " (DIX5/HW8)");
            deviceList.Add(new Dixon6BaseInterface.Dixon6MonitorCardDeviceType().DisplayName + " (DIX6)");
            deviceList.Add(new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType().DisplayName + " (DIX6/HW8)");
            deviceList.Add(new GarnoTor.TelterenComCardDeviceType().DisplayName + " (BB)");
            

            return deviceList;
        }

        /// <summary>
        /// Collects names for each top-level group, with subgroups first and then the group's own
        /// devices, and appends the fixed list.
        /// </summary>
        public List<string> GetDeviceList() {
            List<string> deviceList = new List<string>();

            var deviceManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDeviceManager>();
            foreach (var grp in deviceManager.DevicesGroups) {
                System.Console.WriteLine("DevGrp: " + grp.DisplayName);

                deviceList.AddRange(GetDevices(grp.Subgroups));
                foreach (var sd in grp.DeviceSuportDescriptions) {
                    deviceList.Add(sd.DeviceType.DisplayName);
                }
            }
            deviceList.AddRange(GetIntermediateDeviceList());
            // Sorting before Distinct keeps the result sorted, because Distinct yields the first
            // occurrence of each name in input order.
            deviceList.Sort();
            return deviceList.Distinct().ToList(); ;
        }

        /// <summary>
        /// Returns the two comma-separated runs of letters, digits and spaces, trimmed. For
        /// example, "Foo A, Bar B" gives "Foo A" and "Bar B". With no match, both group values are
        /// empty, so both entries are "".
        /// </summary>
        private String[] GetChannelTypeStrings(String profileName, String prefix) {
            Regex regex = new Regex("([A-Za-z0-9 ]+),([A-Za-z0-9 ]+)");
            Match match = regex.Match(profileName);
            String[] ret = new String[2];
            for (int i = 0; i < 2; i++) {
                ret[i] = match.Groups[i + 1].Value.Trim();
            }
            return ret;
        }

        /// <summary>
        /// A combination profile is accepted only for these device and dual-factory pairings. The
        /// "is" tests also accept subclasses of the listed types, and every other pairing returns
        /// false.
        /// </summary>
        private bool IsDeviceProfileCombinationValid(CommonDeviceInterfaces.Device.IDevice dev, AbstractConfigProfileFactory profile) {
            if (dev is Dixon6MonitorModule.Dixon6MonitorDevice && profile is ElroNor.Profile.Dixon6MonitorDualProfileFactory) { return true; }
            if (dev is Dixon5MonitorModule.Dixon5MonitorDevice && profile is JalteRo.Profile.Dixon5MonitorDualProfileFactory) { return true; }
            if (dev is Dixon4MonitorModule.Dixon4MonitorDevice && profile is GalriLio.ProfileDixon.Dixon4MonitorDualProfileFactory) { return true; }
            if (dev is Dixon2MonitorModule.Dixon2MonitorDevice && profile is BrinoLia.ProfileDixon.Dixon2MonitorDualProfileFactory) { return true; }
            if (dev is FenbeRio.DixonMonitorDevice && profile is DixonProfileModule.ProfileDixon.DixonMonitorDualProfileFactory) { return true; }
            if (dev is Zalmevan2MonitorModule.Zalmevan2MonitorDevice && profile is CommonProfileModule.ProfileZalmevan2.Zalmevan2MonitorDualProfileFactory) { return true; }
            if (dev is ZalmevanMonitorModule.ZalmevanMonitorDevice && profile is CommonProfileModule.ProfileZalmevan.ZalmevanMonitorDualProfileFactory) { return true; }
            if (dev is WendyMonitorModule.WendyMonitorDevice && profile is CommonProfileModule.Profile.Dual.WendyMonitorDualProfileFactory) { return true; }
            return false;
        }

        public IProfile CreateProfile(String moduleType, String profileName) {

            AbstractConfigProfileFactory profileFactory = null;
            IEnumerable<AbstractConfigProfileFactory> deviceProfiles = null; 

            // figure out a profile and a device factory
            var dev = moduleType != null ? GetDevice(moduleType) : null;
            if (moduleType != null) {
                // Where is lazy. The supported factories are filtered while the loop below
                // enumerates them, in service-locator order.
                deviceProfiles = CommonServiceLocator.ServiceLocator.Current.GetAllInstances<AbstractConfigProfileFactory>().Where(x => x.SupportsDevice(dev));
                foreach (var p in deviceProfiles) {
                    // match the profile
                    if (profileName.Equals(p.ProfileName4Remoting, StringComparison.CurrentCultureIgnoreCase)) {
                        profileFactory = p;
                        break;
                    }
                    // match the combination profile
                    if (profileName.Contains("<") && profileName.StartsWith( 
                        p.ProfileName4Remoting
                            .Replace("Dixon6", "").Replace("Dixon5", "").Replace("Dixon4", "").Replace("Dixon2", "").Replace("Dixon", "")
                            .Replace("Zalmevan2", "").Replace("Zalmevan", ""))) {
                        if (IsDeviceProfileCombinationValid(dev, p)){
                            profileFactory = p;
                            break;
                        }
                    } 
                }
            }

            if (moduleType == null) {
                // Without a module type, only the name decides. Exactly one case-insensitive match
                // is built directly. Zero or several matches fall through, and because dev is null
                // they end in the exception below, which lists those matches.
                deviceProfiles = CommonServiceLocator.ServiceLocator.Current.GetAllInstances<AbstractConfigProfileFactory>().Where(x => profileName.Equals(x.ProfileName4Remoting, StringComparison.CurrentCultureIgnoreCase));
                if (deviceProfiles.Count() == 1) { return CreateAtgProfile(deviceProfiles.First(), profileName); }
            }

            // A profile is returned only when the device is a WendyBaseDevice. For any other
            // device, or a null one, the exception below is thrown even if a factory was found.
            if (dev is WendyBaseInterface.WendyBaseDevice) {
                // Com cards need special handling, the 100A and 16A cards share the same device factory
                if (profileFactory == null && dev is IxveRa.WendyComCardDevice) {
                    deviceProfiles = CommonServiceLocator.ServiceLocator.Current.GetAllInstances<AbstractConfigProfileFactory>().Where(x => x.ProfileName4Remoting == profileName);
                    if (deviceProfiles.Count() == 0) { throw new Exception("No com card profile found with matching profile name"); }
                    if (deviceProfiles.Count() == 1) { profileFactory = deviceProfiles.First(); }
                    else {
                        var filtered = deviceProfiles.Where(x => x.SupportsDevice(dev));
                        if (filtered.Count() == 0) { throw new Exception("No com card profile found that supports this device"); }
                        if (filtered.Count() == 1) { profileFactory = filtered.First(); }
                        else {
                            throw new Exception("Found more than one supported com card profile that is supported by this device");
                        }
                    }
                }
                return CreateAtgProfile(profileFactory, profileName);
            }

            // The message lists the names in deviceProfiles: the factories supporting the device
            // when a module type was given, otherwise the factories whose name matched.
            throw new NotImplementedException("Module type '" + moduleType + "' does not support parameter-mapping for profile '" + profileName + "'. "+
                                                "Supported profiles are '" + string.Join(", ", (deviceProfiles ?? Enumerable.Empty<AbstractConfigProfileFactory>()).Select(x => x.ProfileName4Remoting).ToArray()) + "'.");
        }

        /// <summary>
        /// An unknown handle is ignored. A freed handle becomes the next candidate for
        /// GetProfileHandle once it is the lowest free number.
        /// </summary>
        public void Free(int handle) {
            if (profiles.ContainsKey(handle)) {
                profiles.Remove(handle);
            }
        }


        /// <summary>
        /// Like the other forwarding methods, a void call on an unknown handle does nothing and
        /// raises no error.
        /// </summary>
        public void SetMultiParameter(int id, Dictionary<string, object> lst) {
            if (profiles.ContainsKey(id)) {
                profiles[id].SetMultiParameter(lst);
            }
        }

        public void SetParameter<T>(int id, string ParameterName, T Value) {
            if (profiles.ContainsKey(id)) {
                profiles[id].SetParameter<T>(ParameterName, Value);
            }
        }

        /// <summary>
        /// An unknown handle yields default(T), for example 0 for int or null for a reference type.
        /// </summary>
        public T GetParameter<T>(int id, string ParameterName) {
            if (profiles.ContainsKey(id)) {
                return profiles[id].GetParameter<T>(ParameterName);
            }
            return default(T);
        }

        /// <summary>
        /// An unknown handle yields null.
        /// </summary>
        public List<string> GetParameterSelectionList(int id, string ParameterName) {
            if (profiles.ContainsKey(id)) {
                return profiles[id].GetParameterSelectionList(ParameterName);
            }
            return null;
        }

        public Dictionary<string, Type> GetParameterList(int id) {
            if (profiles.ContainsKey(id)) {
                return profiles[id].GetParameterList();
            }
            return null;
        }

        /// <summary>
        /// Returns the profile's configuration bytes, or null for an unknown handle.
        /// </summary>
        public byte[] GetConfig(int id) {
            if (profiles.ContainsKey(id)) {
                return profiles[id].GetConfig();
            }
            return null;
        }

        public void UpdateComCard(int id, String connectionString) {
            if (profiles.ContainsKey(id)) {
                profiles[id].UpdateComCard(connectionString);
            }
        }

        public void SetConfig(int id, byte[] config) {
            if (profiles.ContainsKey(id)) {
                profiles[id].SetConfig(config);
            }
        }

        public void CheckProfile(int id) {
            if (profiles.ContainsKey(id)) {
                profiles[id].CheckProfile();
            }
        }

        /// <summary>
        /// For -1, the result is whether the last creation left any non-blank error text. For any
        /// other value, a handle missing from the table counts as an error before the profile
        /// itself is asked.
        /// </summary>
        public bool ErrorDetected(int id) {
            if (id == INVALID_ATG_PROFILE_HANDLE) {
                return !String.IsNullOrWhiteSpace(errMsg_GetAtgProfile);
            } else {
                return !profiles.ContainsKey(id) || profiles[id].ErrorDetected();
            }
        }

        /// <summary>
        /// For -1, returns the last creation error, which is an empty string after a successful
        /// creation.
        /// </summary>
        public string GetErrorText(int id) {
            if (id == INVALID_ATG_PROFILE_HANDLE) {
                return errMsg_GetAtgProfile;
            }
            else if (profiles.ContainsKey(id)) {
                return profiles[id].GetErrorText();
            }
            return "No such handle";
        }

        public void EditorMode(int id, bool inEditor) {
            if (profiles.ContainsKey(id)) {
                profiles[id].EditorMode(inEditor);
            }
        }

        /// <summary>
        /// Returns a new list of the current keys in dictionary enumeration order, so changes to
        /// the table after the call do not affect it.
        /// </summary>
        public List<int> GetHandleList() {
            List<int> retVal = new List<int>();
            foreach (KeyValuePair<int, IProfile> entry in profiles) {
                retVal.Add(entry.Key);
            }
            return retVal;
        }

        public string GetProfileName(int id) {
            if (profiles.ContainsKey(id)) {
                return profiles[id].GetProfileName();
            }
            return "No such handle";
        }

        public string GetProfileVersion(int id) {
            if (profiles.ContainsKey(id)) {
                // assembly.ToString() yields the full name, and the text before the first comma is
                // the simple name. The first loaded assembly whose simple name contains "Remoting"
                // (case-sensitive) and carries an informational version attribute decides the
                // suffix, in GetAssemblies order.
                foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies()) {
                    if (assembly.ToString().Split(',')[0].Contains("Remoting")) {
                        var ver = (System.Reflection.AssemblyInformationalVersionAttribute)assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false).FirstOrDefault();
                        if (ver != null) {
                            // For example, a profile version "A" and an informational version "B"
                            // give "A.B".
                            return profiles[id].GetProfileVersion() + "." + ver.InformationalVersion;
                        }
                    }
                }  
                // Reached when no matching assembly has the attribute, so the profile version is
                // returned without a suffix.
                return profiles[id].GetProfileVersion();
            }
            return "No such handle";
        }

        public void TransferProfile(int id, string moduleType) {
            if (profiles.ContainsKey(id)) {
                profiles[id].TransferProfile(moduleType);
            }           
        }

        /// <summary>
        /// Handle -1 returns the creation error text instead of an event message. For other handles
        /// every argument is passed to the profile unchanged.
        /// </summary>
        public string GetEventMessage(int id, byte logLevel, ulong time, uint seqNr, string evtSpecStr, byte channel, byte rack, byte slot, ushort eventNr, uint extendedId, byte logSource, byte sysLogAccessLevel) {
            if (id == INVALID_ATG_PROFILE_HANDLE) {
                return errMsg_GetAtgProfile;
            }
            else if (profiles.ContainsKey(id)) {
                return profiles[id].GetEventMessage(logLevel, time, seqNr, evtSpecStr, channel, rack, slot, eventNr, extendedId, logSource, sysLogAccessLevel);
            }
            return "No such handle";
        }

    }
}
