/*
 * Block record of type 0x0453 that holds only an array of 16-bit status values. The constructor
 * sizes the array, then runs an optional InitCustomCode hook found by reflection. The property
 * returns and replaces the array itself.
 */
namespace PelraVia.GeneratedCode
{
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x0453u)]
    public class VirtualOutStatus : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.UInt16[] _Status;
        // End members definition
        public VirtualOutStatus()
        {
            initVars();

        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        void initVars()
        {
            // Sized to 32 entries. The setter below can swap in an array of another length.
            _Status = ArrayHelper.InitArray<System.UInt16>(32);
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        public ushort[] Status
        {
            get => _Status;
            set
            {
                _Status = value;
            }
        }
        // End properties
    }
}
