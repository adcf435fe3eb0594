namespace WendyBaseInterface.Modbus {
   /// <summary>
   /// Marks a set of Modbus register ranges; WendyModbusMappingSet implements it.
   /// </summary>
   public interface IModbusMappingSet {
   }
}
