/*
 * Plain record pairing a register number with whether it is occupied.
 */
namespace SeldaRen.Services.ModbusService.Profile
{
  public class ModbusRegOccupied
  {
    public int RegisterNumber { get; set; }
    public bool Occupied { get; set; }
  }
}
