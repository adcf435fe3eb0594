/*
 * Base for factories that take a module id and a display name id and create a new profile through
 * CreateNew, which takes no arguments.
 */
using CommonDeviceInterfaces.Device;
using log4net;

namespace CommonDeviceInterface.Profile
{
  public abstract class AbstractSimpleConfigProfileFactory : AbstractConfigProfileFactory
  {
    public AbstractSimpleConfigProfileFactory(string moduleId, string displayNameId) : base(moduleId, displayNameId) {}

    public abstract AbstractConfigProfile CreateNew();
  }
}
