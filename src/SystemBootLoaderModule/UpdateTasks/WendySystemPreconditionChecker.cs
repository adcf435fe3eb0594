/*
 * Checks whether a Wendy system device meets the conditions for a bootloader update and returns
 * them as a list of PreCondition entries. CheckPreconditions builds four top-level entries in
 * order: Ethernet connectivity, an active communication card, password protection off, and valid
 * configurations for the child devices. Each entry is added to the list before its state is
 * settled, so later assignments still show up in the returned list. FitsTarget accepts only the
 * device type that CheckPreconditions handles, and MEF exports the class as an
 * IPreconditionChecker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using SeldaRen;
using System.Diagnostics;
using CommonUIInterface.GlobalApplicationSettings;
using CommonAdministrativeInterface.Settings;
using CommonServiceLocator;

namespace SystemBootLoaderModule.UpdateTasks
{
    [Export(typeof(IPreconditionChecker))]
    public class WendySystemPreconditionChecker : IPreconditionChecker
    {
        /// <summary>
        /// Filled in by MEF composition; it turns each device's received configuration into a
        /// profile.
        /// </summary>
        [Import]
        IConfigProfileManager _configProfileManager;

        /// <summary>
        /// Resolved on first use only, and only when a device is not in Main state, because the
        /// state check below short-circuits.
        /// </summary>
        private readonly Lazy<IFactoryModeManager> _factoryModeManager =
            new Lazy<IFactoryModeManager>(() => ServiceLocator.Current.GetInstance<IFactoryModeManager>());

        public IEnumerable<PreCondition> CheckPreconditions(IDevice targetDev)
        {
            List<PreCondition> preConditionList = new List<PreCondition>();

            WendySystemDevice  system = targetDev as WendySystemDevice;
            // Any other device type yields null instead of a list, after breaking into the
            // debugger if one is attached.
            if (system == null)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                return null;
            }


            #region Check socket is Ethernet
            PreCondition comInfo = new PreCondition(nameof(SystemBootLoaderModule), "lblSystemIsConnectedViaEthernet");
            comInfo.State = ConditionState.NA;
            preConditionList.Add(comInfo);

            // A null Socket makes the comparison false, so a missing socket counts as Failed, as
            // does any quality below full connectivity.
            if (system.Socket?.ConnectionQuality == ConnectionQualityEnum.FullConnectivity)
                comInfo.State = ConditionState.Ok;
            else
                comInfo.State = ConditionState.Failed;
            #endregion


            #region Check com module active
            PreCondition cardInfo = new PreCondition(nameof(SystemBootLoaderModule), "lblConnectedToActiveCommunictationCard");
            cardInfo.State = ConditionState.NA;
            preConditionList.Add(cardInfo);

            try
            {
                if (system.EnhancedDataExechange.GetBlock(0x04, 0x01) is WendyComCardStatus comCardStatus)
                {
                    ComCardStatusConst comCardStatusConst = new ComCardStatusConst();
                    // Masking the flags and comparing the result with the mask requires every bit
                    // of RS485SBUSACTIVE to be set; a single missing bit fails the check.
                    if ((comCardStatus.Statusflags & comCardStatusConst.RS485SBUSACTIVE)
                          == comCardStatusConst.RS485SBUSACTIVE)
                    {
                        cardInfo.State = ConditionState.Ok;
                    }
                    else
                    {
                        cardInfo.State = ConditionState.Failed;
                    }
                }
                else
                {
                    // A block of another type, or null, means the card status could not be read,
                    // so the entry fails.
                    cardInfo.State = ConditionState.Failed;
                }
            }
            catch
            {
                cardInfo.State = ConditionState.Failed;
            }

            #endregion

            #region Check password protection off
            PreCondition passwordInfo = new PreCondition(nameof(SystemBootLoaderModule), "lblPasswordProtectionMustBeDisabled");
            passwordInfo.State = ConditionState.NA;
            preConditionList.Add(passwordInfo);

            AbstractBlock block = null;
            try {
                block = system.EnhancedDataExechange.GetBlock(0x04, 0x01);
            }
            catch
            {
                // When the read throws, block stays null, so the else branch below sets Failed
                // again and the outcome is unchanged.
                passwordInfo.State = ConditionState.Failed;
            }

            if (block is WendyComCardStatus comCardStatus2)
            {
                ComCardStatusConst comCardStatusConst2 = new ComCardStatusConst();
                // Password protection counts as enabled only when all PASSWORD_ENABLED bits are
                // set; if any of them is clear, the entry is Ok.
                if ((comCardStatus2.Statusflags & comCardStatusConst2.PASSWORD_ENABLED)
                      != comCardStatusConst2.PASSWORD_ENABLED)
                {
                    passwordInfo.State = ConditionState.Ok;
                }
                else
                {
                    passwordInfo.State = ConditionState.Failed;
                }
            }
            else
            {
                passwordInfo.State = ConditionState.Failed;
            }

            #endregion

            #region Check config available

            PreCondition configInfo = new PreCondition(nameof(SystemBootLoaderModule), "lblAllConfigsValid");
            configInfo.State = ConditionState.NA;
            // The overall config entry starts as Ok and can only be lowered to Failed, either by a
            // device that fails or by an exception.
            configInfo.State = ConditionState.Ok;
            preConditionList.Add(configInfo);

            try
            {
                // Only children of type WendyBaseDevice are checked; other device types are
                // skipped.
                var deviceList = system.GetAllDevice().OfType<WendyBaseDevice>();
                foreach (WendyBaseDevice dev in deviceList)
                {
                    var preCondition = new PreCondition(dev.DisplayName);
                    
                    try
                    {
                        // A device is checked when it is in Main state, or in bootloader state
                        // while factory mode is on. For example, a BootloaderActive device with
                        // factory mode off goes to the else branch and gets the message In
                        // Bootloader.
                        if (dev.OnlineState == OnlineStateEnum.Main 
                            || (_factoryModeManager.Value.FactoryModeActive && dev.OnlineState == OnlineStateEnum.BootloaderActive))
                        {
                            IDeviceConfig recvConfig = dev.RecvConfig();

                            // An UnknownConfigProfile result means the received configuration
                            // matched no known profile, which fails both this device and the
                            // overall entry.
                            if (_configProfileManager.CreateProfileFromConfig(recvConfig) is UnknownConfigProfile)
                            {
                                configInfo.State = ConditionState.Failed;
                                preCondition.State = ConditionState.Failed;
                                preCondition.Message = dev.DisplayName + ": Invalid configuration";
                            }
                            else
                            {
                                preCondition.State = ConditionState.Ok;
                            }

                        }
                        else
                        {
                            configInfo.State = ConditionState.Failed;
                            preCondition.State = ConditionState.Failed;
                            // NOT OK
                            switch (dev.OnlineState)
                            {
                                case OnlineStateEnum.Offline:
                                case OnlineStateEnum.Online:
                                case OnlineStateEnum.Starter:
                                case OnlineStateEnum.LoadingFirmware:
                                case OnlineStateEnum.SavingConfigData:
                                    preCondition.Message = dev.DisplayName + ": Offline";
                                    break;
                                case OnlineStateEnum.BootloaderActive:
                                    preCondition.Message = dev.DisplayName + ": In Bootloader";
                                    break;
                                default:
                                    preCondition.Message = dev.DisplayName + ": Offline";
                                    break;
                            }
                            
                        }//else
                    }
                    catch
                    {
                        // An exception while reading the configuration or building the profile
                        // fails the device, and no message is set.
                        preCondition.State = ConditionState.Failed;
                        configInfo.State = ConditionState.Failed;
                    }//try

                    // Only failed devices are attached as subconditions, so a fully valid system
                    // shows the config entry with no children.
                    if (preCondition.State == ConditionState.Failed)
                    {
                        configInfo.Subconditions.Add(preCondition);
                    }
                }//foreach
            }
            catch
            {
                // An exception while listing the devices fails the whole config entry.
                configInfo.State = ConditionState.Failed;
            }

            #endregion
            
            return preConditionList;
        }

        /// <summary>
        /// Returns true only for WendySystemDevice, the one type CheckPreconditions works on.
        /// </summary>
        public bool FitsTarget(IDevice targetDev)
        {
            return targetDev is WendySystemDevice;
        }
    }
}
