namespace WendyBaseInterface.WendyProfile {
   /// <summary>
   /// Marks an input of a profile; ISensorInput and IDualSensorInput extend it.
   /// </summary>
   public interface IInput {
   }
}
