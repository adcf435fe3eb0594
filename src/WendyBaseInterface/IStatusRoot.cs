/*
 * Exposes a root status element along with property change notifications.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel;

namespace WendyBaseInterface {
   public interface IStatusRoot : INotifyPropertyChanged {
		AbstractStatusElement StatusRoot { get; }
   }
}
