using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
  public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
  {
  }
}
