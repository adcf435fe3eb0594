/*
 * A pin's name, label ID, direction state and group label ID.
 */
namespace WendyBaseInterface.WendyRack {
   public interface IPinInfo {
      string Pin { get; set; }
      string LabelId { get; set; }
      PinStateEnum PinState { get; set; }
      string GroupLabelId { get; set; }
   }
}
