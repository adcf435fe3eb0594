/*
 * Describes the standard Modbus profile to the configuration UI. Each import gets a fresh,
 * non-shared instance, and MEF injects the exported factory into it. Profile creation and device
 * support checks are forwarded to that factory, while the descriptor supplies its own brush and
 * view. CanCreate is set so that new profiles may be created from it.
 */
using CommonDeviceInterface.Profile;
using System.Windows.Media;
using System.ComponentModel.Composition;
using System.Windows;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using SeldaRen.Services.ModbusService.Profile.Common;

namespace SeldaRen.Services.ModbusService.Profile.Standard
{


  [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
  [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
  public class ModbusServiceProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
  {
    [Import]
    private ModbusServiceProfileFactory factory;

    public ModbusServiceProfileFactoryDescriptor()
      : base("SeldaRen", "lblModbusStandardName")
    {
      CanCreate = true;
    }

    public override AbstractConfigProfile Create()
    {
      return factory.CreateNew();
    }

    public override void RefreshFilter(IDevice device)
    {
    }

    public override bool SupportsDevice(IDevice device)
    {
      return factory.SupportsDevice(device);
    }

    protected override Brush CreateBrush()
    {
      // The as cast gives null when the resource is not a Brush.
      return GlobalRes["brush_table_merge"] as Brush ;
    }

    protected override FrameworkElement CreateView()
    {
      return new ModbusServiceProfileFactoryDescriptorView();
    }
  }
}
