using System;
using System.Linq;
using CommonDeviceInterface.Profile;
using RemotingModule.ProfileWrappers;
using RemotingModule.ProfileWrappers.Abstracts;
using Telteren = RemotingModule.ProfileWrappers.Telteren;
using Wendy = RemotingModule.ProfileWrappers.Wendy;

namespace RemotingModule {
    public partial class ProfileService {

        /// <summary>
        /// Creates a new profile of the factory and wraps it. A dual channel factory takes the two
        /// channel types from the profile name, e.g. "Dual Channel&lt;RelativeShaftVibration,
        /// AbsoluteBearingVibration&gt;", and the part factories whose remoting names match them.
        /// </summary>
        private IProfile CreateAtgProfile(AbstractConfigProfileFactory profileFactory, String profileName) {
            if (profileFactory == null) {
                throw new NotImplementedException("No profile factory found for profile '" + profileName + "'");
            }

            AbstractConfigProfile profile;
            if (profileFactory is CommonProfileModule.Common.AbstractMonitorDualProfileFactory dualFactory) {
                var channelTypes = GetChannelTypeStrings(profileName, profileFactory.ProfileName4Remoting);
                profile = dualFactory.CreateNew(
                    dualFactory.AvailablePartFactories.FirstOrDefault(x => GetProfileSubPart(x).Equals(channelTypes[0], StringComparison.CurrentCultureIgnoreCase)),
                    dualFactory.AvailablePartFactories.FirstOrDefault(x => GetProfileSubPart(x).Equals(channelTypes[1], StringComparison.CurrentCultureIgnoreCase)));
            }
            else if (profileFactory is DixonProfileModule.Common.AbstractMonitorDualProfileFactory dixonDualFactory) {
                var channelTypes = GetChannelTypeStrings(profileName, profileFactory.ProfileName4Remoting);
                profile = dixonDualFactory.CreateNew(
                    dixonDualFactory.AvailablePartFactories.FirstOrDefault(x => GetProfileSubPart(x).Equals(channelTypes[0], StringComparison.CurrentCultureIgnoreCase)),
                    dixonDualFactory.AvailablePartFactories.FirstOrDefault(x => GetProfileSubPart(x).Equals(channelTypes[1], StringComparison.CurrentCultureIgnoreCase)));
            }
            else if (profileFactory is AbstractSimpleConfigProfileFactory simpleFactory) {
                profile = simpleFactory.CreateNew();
            }
            else {
                throw new NotImplementedException("Profile factory '" + profileFactory.GetType().Name + "' cannot create a new profile");
            }

            if (profile == null) {
                throw new Exception("Profile '" + profileName + "' has no channel types that fit '" + profileFactory.ProfileName4Remoting + "'");
            }
            return CreateProfileWrapper(profile);
        }

        /// <summary>
        /// The wrapper of the profile's generation; a derived profile is matched before its base.
        /// </summary>
        private IProfile CreateProfileWrapper(AbstractConfigProfile profile) {
            switch (profile) {
                // Wendy, Zalmevan and Zalmevan2 monitors
                case CommonProfileModule.ProfileZalmevan2.Zalmevan2MonitorDualProfile p: return new Zalmevan2DualChannelProfileWrapper(p);
                case CommonProfileModule.ProfileZalmevan.ZalmevanMonitorDualProfile p: return new ZalmevanDualChannelProfileWrapper(p);
                case CommonProfileModule.Profile.WendyMonitorDualProfile p: return new WendyDualChannelProfileWrapper(p);
                case CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration.Zalmevan2AbsoluteShaftVibrationProfile p: return new Zalmevan2AbsoluteShaftVibrationProfileWrapper(p);
                case CommonProfileModule.Profile.AbsoluteShaftVibration.AbsoluteShaftVibrationProfile p: return new WendyAbsoluteShaftVibrationProfileWrapper(p);
                case CommonProfileModule.ProfileZalmevan2.SMax.AbstractZalmevan2SMaxProfile p: return new Zalmevan2AbstractSMaxProfileWrapper(p);
                case CommonProfileModule.Profile.SMax.AbstractSMaxProfile p: return new WendyAbstractSMaxProfileWrapper(p);
                case CommonProfileModule.Profile.DistStatCombined.AbstractStatCombinedProfile p: return new WendyAbstractStatCombinedProfileWrapper(p);
                case CommonProfileModule.ProfileZalmevan2.SpeedHW8.Zalmevan2MonitorSpeedHW8Profile p: return new Zalmevan2Hw8SpeedProfileWrapper(p);
                case CommonProfileModule.ProfileZalmevan2.Speed.Zalmevan2MonitorSpeedProfile p: return new Zalmevan2SpeedProfileWrapper(p);
                case CommonProfileModule.ProfileZalmevan.Speed.ZalmevanMonitorSpeedProfile p: return new ZalmevanSpeedProfileWrapper(p);
                case CommonProfileModule.Profile.Speed.WendyMonitorSpeedProfile p: return new WendySpeedProfileWrapper(p);
                // Dixon monitors, Dixon6 before Dixon5 before the first generations
                case ElroNor.Profile.Dixon6MonitorDualProfile p: return new Dixon6DualChannelProfileWrapper(p);
                case JalteRo.Profile.Dixon5MonitorDualProfile p: return new Dixon5DualChannelProfileWrapper(p);
                case GalriLio.ProfileDixon.Dixon4MonitorDualProfile p: return new Dixon4DualChannelProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.DixonMonitorDualProfile p: return new DixonDualChannelProfileWrapper(p);
                case ElroNor.Profile.AbsoluteShaftVibration.Dixon6AbsoluteShaftVibrationProfile p: return new Dixon6AbsoluteShaftVibrationProfileWrapper(p);
                case JalteRo.Profile.AbsoluteShaftVibration.Dixon5AbsoluteShaftVibrationProfile p: return new Dixon5AbsoluteShaftVibrationProfileWrapper(p);
                case GalriLio.ProfileDixon.AbsoluteShaftVibration.Dixon4AbsoluteShaftVibrationProfile p: return new Dixon4AbsoluteShaftVibrationProfileWrapper(p);
                case BrinoLia.ProfileDixon.AbsoluteShaftVibration.Dixon2AbsoluteShaftVibrationProfile p: return new Dixon2AbsoluteShaftVibrationProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationProfile p: return new DixonAbsoluteShaftVibrationProfileWrapper(p);
                case ElroNor.Profile.CylinderPressureCombined.Dixon6CylinderPressureCombinedProfile p: return new Dixon6CylinderPressureCombinedProfileWrapper(p);
                case GalriLio.ProfileDixon.CylinderPressureCombined.Dixon4CylinderPressureCombinedProfile p: return new Dixon4CylinderPressureCombinedProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.CylinderPressureCombined.CylinderPressureCombinedProfile p: return new DixonCylinderPressureCombinedProfileWrapper(p);
                case ElroNor.Profile.SMax.AbsoluteBearingVibration.Dixon6MonitorSMaxAbvProfile p: return new Dixon6SMaxProfileWrapper(p);
                case ElroNor.Profile.SMax.AbsoluteBearingVibrationLF.Dixon6MonitorSMaxAbvLfProfile p: return new Dixon6SMaxProfileWrapper(p);
                case ElroNor.Profile.SMax.RelativeShaftVibration.Dixon6MonitorSMaxRsvProfile p: return new Dixon6SMaxProfileWrapper(p);
                case ElroNor.Profile.SMax.RelativeShaftVibrationLF.Dixon6MonitorSMaxRsvLfProfile p: return new Dixon6SMaxProfileWrapper(p);
                case JalteRo.Profile.SMax.AbsoluteBearingVibration.Dixon5MonitorSMaxAbvProfile p: return new Dixon5SMaxProfileWrapper(p);
                case JalteRo.Profile.SMax.AbsoluteBearingVibrationLF.Dixon5MonitorSMaxAbvLfProfile p: return new Dixon5SMaxProfileWrapper(p);
                case JalteRo.Profile.SMax.RelativeShaftVibration.Dixon5MonitorSMaxRsvProfile p: return new Dixon5SMaxProfileWrapper(p);
                case JalteRo.Profile.SMax.RelativeShaftVibrationLF.Dixon5MonitorSMaxRsvLfProfile p: return new Dixon5SMaxProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.SMax.AbstractDixonSMaxProfile p: return new DixonAbstractSMaxProfileWrapper(p);
                case ElroNor.Profile.TandemCone.Dixon6MonitorTandemConeProfile p: return new Dixon6StatCombinedProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.DistStatCombined.AbstractStatCombinedProfile p: return new DixonAbstractStatCombinedProfileWrapper(p);
                case ElroNor.Profile.SpeedHW8.Dixon6MonitorSpeedHW8Profile p: return new Dixon6Hw8SpeedProfileWrapper(p);
                case ElroNor.Profile.SpeedHW8.Dixon6MonitorSpeedHW8RedundantProfile p: return new Dixon6Hw8SpeedProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8Profile p: return new DixonHw8SpeedProfileWrapper(p);
                case ElroNor.Profile.Speed.Dixon6MonitorSpeedProfile p: return new Dixon6SpeedProfileWrapper(p);
                case ElroNor.Profile.Speed.Dixon6MonitorSpeedRedundantProfile p: return new Dixon6SpeedProfileWrapper(p);
                case DixonProfileModule.ProfileDixon.Speed.MonitorSpeedProfile p: return new DixonSpeedProfileWrapper(p);
                // relay and temperature/process cards
                case JalbeVex.Profile.WendyRelayCardProfile p: return new WendyRelayProfileWrapper(p);
                case TalraRa.Profile.DixonRelayCardProfile p: return new DixonRelayProfileWrapper(p);
                case LanviVia.Profile.WendyTempProcProfile p: return new WendyTempProcProfileWrapper(p);
                case QuariLix.Profile.Dixon3TempProcProfile p: return new Dixon3TempProcProfileWrapper(p);
                case GalveTo.Profile.DixonTempProcProfile p: return new DixonTempProcProfileWrapper(p);
                // com cards and their services
                case RalveZo.Profile.TelterenComCardProProfile p: return new Wendy.TelterenComProProfileWrapper(p);
                case ValdeVia.Profile.DixonComCardProfile p: return new Wendy.DixonComProfileWrapper(p);
                case IxveRa.Profile.WendyComCardProfile p: return new Wendy.WendyComProfileWrapper(p);
                case SeldaRen.Services.OPCService.Default.Profile.OPCServiceProfile p: return new OPCServiceProfileWrapper(p);
                case SeldaRen.Services.OPCService.Dixon6.Profile.Dixon6OPCServiceProfile p: return new Dixon6OPCServiceProfileWrapper(p);
                case SeldaRen.Services.ModbusService.Profile.Standard.ModbusServiceProfile p: return new ModbusServiceProfileWrapper(p);
                case SeldaRen.Services.SNTPService.Profile.SNTPServiceProfile p: return new SNTPServiceProfileWrapper(p);
                case SeldaRen.Services.SnapshotService.Profile.SnapshotServiceProfile p: return new SnapshotServiceProfileWrapper(p);
                case SyvaTec.Services.OPCService.Profile.OPCServiceProfile p: return new Telteren.OPCServiceProfileWrapper(p);
                case SyvaTec.Services.ModbusService.Profile.FreeAssignable.ModbusServiceProfile p: return new Telteren.ModbusServiceProfileWrapper(p);
                case SyvaTec.Services.SNTPService.Profile.SNTPServiceProfile p: return new Telteren.SNTPServiceProfileWrapper(p);
                case SyvaTec.Services.WebServerService.Profile.WebServerServiceProfile p: return new Telteren.WebServerServiceProfileWrapper(p);
                default:
                    throw new NotImplementedException("Profile '" + profile.GetType().Name + "' does not support parameter-mapping");
            }
        }
    }
}
