/*
 * Copies card and service configurations from one system or rack onto a matching target, pairing
 * devices by their position in the device lists. SystemCopyIsPossible and RackCopyIsPossible check
 * that the target is online and that each source device has the same runtime type, and for cards
 * the same SlotNo, as the device at the same index in the target. PasteSystem and PasteRack queue
 * a busy task. For each target card, that task builds a default config from a clone of the source
 * card's running config, stamps it through SetLastChange and sends it. Cards and services that
 * throw are collected by display name and reported in a localized warning on the UI dispatcher.
 */
using CommonAdministrativeInterface.UserAuthorisation;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendySystem;
using SeldaRen.Services;

namespace SeldaRen
{
    /// <summary>
    /// Every method is static and the constructor does nothing, so callers use the class without
    /// creating an instance.
    /// </summary>
    public class CopySystemHelper : Prism.Mvvm.BindableBase
    {
        private static IBusyIndicator _busyIndicator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IBusyIndicator>();
        private static IMsgProvider _MsgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
        private static Ii18nManager _i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
        /// <summary>
        /// The current user is resolved on the first SetLastChange call, while the other three
        /// services are resolved when the type is initialized.
        /// </summary>
        private static Lazy<ICurrentUser> _CurrentUser = new Lazy<ICurrentUser>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<ICurrentUser>());
        public CopySystemHelper()
        {


        }


        /// <summary>
        /// Does nothing when targetSystem is null; racks and slots are located by the target's
        /// indexes and then read from copySystem at those same indexes.
        /// </summary>
        public static void PasteSystem(IWendySystem copySystem, IWendySystem targetSystem)
        {
            // The profile manager is fetched on each call rather than cached in a static field
            // like the other services.
            IConfigProfileManager _configProfileManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>();
            if (targetSystem != null)
            {
                // Both lists are filled inside the busy task and read only at its end to build the
                // warnings.
                var errorCards = new List<string>();
                var errorService = new List<string>();
                _busyIndicator.QueueBusyTask((ITaskInfo x) =>
                {
                    foreach (var rack in targetSystem.Devices.OfType<IRackDevice>())
                    {
                        foreach (var card in rack.Devices)
                        {
                            try
                            {
                                // rackIndex counts every entry in Devices, not just racks, so the
                                // card at target Devices[2], slot 3 takes its config from
                                // copySystem.Devices[2], slot 3.
                                int rackIndex = targetSystem.Devices.IndexOf(rack);
                                int slotIndex = (targetSystem.Devices[rackIndex] as IRackDevice).Devices.IndexOf(card);
                                IConfigurableDevice copyCardConfig = (copySystem.Devices[rackIndex] as IRackDevice).Devices[slotIndex] as IConfigurableDevice;
                                // When the source card has no running config, the clone is null
                                // and this card is left unchanged without being reported.
                                var copyCardConfigClone = copyCardConfig.RunningConfigGen?.Clone();
                                if (copyCardConfigClone != null)
                                {
                                    var profile = _configProfileManager.CreateProfileFromConfig(copyCardConfigClone);
                                    var newConfig = profile.CreateNewDefaultConfig();
                                    SetLastChange(newConfig);
                                    // WriteToContainer runs on the UI thread, while the
                                    // ReadFromContainer after it runs on the busy task's thread.
                                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        profile.WriteToContainer(newConfig);
                                    });

                                    profile.ReadFromContainer(newConfig);

                                    var config = card as IConfigurableDevice;
                                    // If the card rejects the config, its own profile manager's
                                    // Transfer converts it and acceptance is checked again; a
                                    // second rejection sends nothing and records no error.
                                    if (config.AcceptsConfig(newConfig))
                                    {
                                        config.SendConfig(newConfig);
                                    }
                                    else
                                    {
                                        var dev = card as WendyBaseDevice;
                                        newConfig = dev.ConfigProfileManager.Transfer(newConfig, dev);
                                        if (config.AcceptsConfig(newConfig))
                                        {
                                            config.SendConfig(newConfig);
                                        }


                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Any exception for a card, including one from a failed cast,
                                // records the card's name, and the loop goes on with the next
                                // card.
                                errorCards.Add(card.DisplayName);
                            }
                        }



                    }

                    // Services come from the first ServiceListViewModel extension; with no such
                    // extension the service step is skipped.
                    var wendyServices = ((targetSystem.SystemExtensions.OfType<ServiceListViewModel>())?.FirstOrDefault()?.Services);
                    if (wendyServices != null)
                    {
                        for (int i = 0; i < wendyServices.Count; i++)
                        {
                            // Services that are not of this base type give a null ser and are
                            // skipped by the check below.
                            var ser = wendyServices[i] as WendyBaseInterface.WendyServices.AbstractServiceBase<AbstractServiceConfig>;
                            // The source service is matched by exact runtime type rather than by
                            // position, and the first match is used.
                            var copyService = (copySystem.SystemExtensions.OfType<ServiceListViewModel>())?.FirstOrDefault()?.Services.FirstOrDefault(service => service.GetType() == ser?.GetType())
                                as IConfigurableDevice;

                            var serviceConfigClone = (copyService?.RunningConfigGen?.Clone() as AbstractServiceConfig);
                            if (serviceConfigClone != null && ser != null)
                            {
                                try
                                {
                                    var serviceProfile = _configProfileManager.CreateProfileFromConfig(serviceConfigClone);
                                    var serviceConfig = serviceProfile.CreateNewDefaultConfig();
                                    SetLastChange(serviceConfig);
                                    // Write, read and send all run on the UI thread, and failures
                                    // there are recorded by the inner catch; the outer catch
                                    // records failures from creating the profile or default
                                    // config.
                                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            serviceProfile.WriteToContainer(serviceConfig);
                                            serviceProfile.ReadFromContainer(serviceConfig);
                                            ser.SendConfig(serviceConfig);
                                        }
                                        catch (Exception)
                                        {
                                            errorService.Add(ser.DisplayName);
                                        }
                                    });


                                }
                                catch (Exception)
                                {
                                    errorService.Add(ser.DisplayName);
                                }


                            }

                        }
                    }

                    // Cards and services are reported in separate warnings that use the same
                    // localized text, with its placeholder filled by the joined names, for example
                    // "Card A, Card B".
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (errorCards.Count > 0)
                        {
                            _MsgProvider.ShowMsg(string.Format(PropertyHelper.GetLocalizedString("lblConfigure0manually", "SeldaRen"), string.Join(", ", errorCards)), ErrorLevelEnum.Warning);

                        }
                        if (errorService.Count > 0)
                        {
                            _MsgProvider.ShowMsg(string.Format(PropertyHelper.GetLocalizedString("lblConfigure0manually", "SeldaRen"), string.Join(", ", errorService)), ErrorLevelEnum.Warning);

                        }
                    });

                    // The work runs synchronously, so a completed task is returned; the error
                    // callback is empty and the busy title comes from the shared dictionary.
                    return Task.CompletedTask;
                }, (ex, t) => { }, _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblCopySystem"] as string, false, false);


            }
        }



        /// <summary>
        /// Stamps the config with the current user's names and the UTC time before it is written
        /// and sent.
        /// </summary>
        private static void SetLastChange(IDeviceConfig config)
        {
            var user = _CurrentUser.Value.NamesOnly;
            config.LastChangeDate = DateTime.UtcNow;
            config.LastChangeBy = user;
        }

        /// <summary>
        /// Returns true only if both systems are non-null, the target is online, both device lists
        /// have equal length with matching runtime types at each index, and every card in each
        /// source rack matches the target card at the same slot index by type and SlotNo. For
        /// example, source cards of types A, B against target cards A, C give false.
        /// </summary>
        public static bool SystemCopyIsPossible(IWendySystem copySystem, IWendySystem targetSystem)
        {
            if (copySystem != null && targetSystem != null && targetSystem.OnlineState == OnlineStateEnum.Online)
            {
                if (copySystem.Devices.Count == targetSystem.Devices.Count &&
                    copySystem.Devices.All(rack => rack.GetType() == targetSystem.Devices[copySystem.Devices.IndexOf(rack)].GetType()))
                {
                    foreach (var copyRack in copySystem.Devices.OfType<IRackDevice>())
                    {
                        if (!copyRack.Devices.All(copyCard =>
                        {
                            int rackIndex = copySystem.Devices.IndexOf(copyRack);
                            int slotIndex = copyRack.Devices.IndexOf(copyCard);

                            var targetRack = targetSystem.Devices[rackIndex] as IRackDevice;

                            if (copyRack.Devices[slotIndex].GetType() == targetRack.Devices[slotIndex]?.GetType() &&
                                (copyRack.Devices[slotIndex] as WendyBaseDevice).SlotNo == (targetRack.Devices[slotIndex] as WendyBaseDevice).SlotNo)
                                return true;
                            return false;

                        }))
                        {
                            return false;
                        }
                    }
                    return true;


                }

            }
            return false;
        }


        /// <summary>
        /// Follows the same per-card flow as PasteSystem for a single rack, pairing cards by slot
        /// index; neither rack is null-checked and no services are copied.
        /// </summary>
        public static void PasteRack(WendySystemDevice copyRack, WendySystemDevice targetRack)
        {
            IConfigProfileManager _configProfileManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>();

            var errorCards = new List<string>();
            _busyIndicator.QueueBusyTask((ITaskInfo x) =>
            {
                foreach (var card in targetRack.Devices)
                {
                    try
                    {
                        int slotIndex = targetRack.Devices.IndexOf(card);

                        IConfigurableDevice copyCardConfig = (copyRack.Devices[slotIndex] as IConfigurableDevice);
                        var copyCardConfigClone = copyCardConfig.RunningConfigGen?.Clone();
                        if (copyCardConfigClone != null)
                        {
                            var profile = _configProfileManager.CreateProfileFromConfig(copyCardConfigClone);
                            var newConfig = profile.CreateNewDefaultConfig();
                            SetLastChange(newConfig);
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                profile.WriteToContainer(newConfig);
                            });




                            profile.ReadFromContainer(newConfig);
                            var config = card as IConfigurableDevice;
                            if (config.AcceptsConfig(newConfig))
                            {
                                config.SendConfig(newConfig);
                            }
                            else
                            {
                                var dev = card as WendyBaseDevice;
                                newConfig = dev.ConfigProfileManager.Transfer(newConfig, dev);
                                if (config.AcceptsConfig(newConfig))
                                {
                                    config.SendConfig(newConfig);
                                }


                            }


                        }
                    }
                    catch (Exception)
                    {
                        errorCards.Add(card.DisplayName);
                    }



                }
                // The warning is shown on the UI thread after all cards have been processed, and
                // only if at least one card failed.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (errorCards.Count > 0)
                    {
                        _MsgProvider.ShowMsg(string.Format(PropertyHelper.GetLocalizedString("lblConfigure0manually", "SeldaRen"), string.Join(", ", errorCards)), ErrorLevelEnum.Warning);

                    }
                });
                return Task.CompletedTask;
            }, (ex, t) => { }, _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblCopySystem"] as string, false, false);


        }
        /// <summary>
        /// Applies the same slot-by-slot type and SlotNo check as SystemCopyIsPossible to one rack,
        /// after requiring both racks to be non-null and the target to be online.
        /// </summary>
        public static bool RackCopyIsPossible(IRackDevice copyRack, IRackDevice targetRack)
        {
            if (copyRack != null && targetRack != null && targetRack.OnlineState == OnlineStateEnum.Online)
            {

                if (!copyRack.Devices.All(copyCard =>
                {
                    int slotIndex = copyRack.Devices.IndexOf(copyCard);
                    if (copyRack.Devices[slotIndex].GetType() == targetRack.Devices[slotIndex]?.GetType() &&
                            (copyRack.Devices[slotIndex] as WendyBaseDevice).SlotNo == (targetRack.Devices[slotIndex] as WendyBaseDevice).SlotNo)
                    {
                        return true;
                    }
                    return false;




                }))
                {
                    return false;
                }
                return true;




            }




            return false;
        }






    }
}
