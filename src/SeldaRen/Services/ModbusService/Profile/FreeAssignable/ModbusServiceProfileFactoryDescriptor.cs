/*
 * A non-shared descriptor that hands profile creation and device support to the imported factory.
 * It also supplies a brush from the global resources and a view for display.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;

namespace SeldaRen.Services.ModbusService.Profile.FreeAssignable
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    public class ModbusServiceProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
    {
        /// <summary>
        /// Filled by composition; Create and SupportsDevice dereference it, so they depend on the
        /// import having been satisfied.
        /// </summary>
        [Import]
        private ModbusServiceProfileFactory factory;

        public ModbusServiceProfileFactoryDescriptor() : base("SeldaRen", "lblModbusFreeAssignableName")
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
            // The cast throws if GlobalRes is not a ResourceDictionary, while "as" yields null if
            // the entry is not a Brush.
            return ((ResourceDictionary)GlobalRes)["brush_table_row_add"] as Brush;
        }

        protected override FrameworkElement CreateView()
        {
            return new ModbusServiceProfileFactoryDescriptorView();
        }
    }
}
