/*
 * Finds the first view model of type T among profile config groups. It prefers the Model of a
 * WendyDavConfigGroup and otherwise falls back to any group's CreateUIFuncParameter. For a
 * reference type T it returns null when neither matches.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommonDeviceInterface.Profile;

namespace DixonProfileModule.ProfileDixon
{
    public static class BasicViewModelHelper
    {
        public static T GetBasicViewModel<T>(ObservableCollection<ProfileConfigGroup> ConfigGroups)
        {
            T basicViewModel = (T)(object)ConfigGroups.OfType<WendyProfilModule.Groups.WendyDavConfigGroup>()
                .FirstOrDefault(m => m.Model is T)?.Model;
            if (basicViewModel != null)
            {
                return basicViewModel;
            }

            return (T)(object)(ConfigGroups.OfType<ProfileConfigGroup>().FirstOrDefault(m => m.CreateUIFuncParameter is T)?.CreateUIFuncParameter);
        }
    }
}
