/*
 * Block record of type 0x0452 holding a count, a reserved word and an array of block addresses.
 * The count and the array are separate stored fields. Nothing here ties the count to how many
 * array slots are in use. The properties expose the fields directly. The constructor allocates the
 * array, then runs an optional InitCustomCode hook.
 */
namespace PelraVia.GeneratedCode
{
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x0452u)]
    public class VirtualOut : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.UInt16 _NofDataSources;
        [IncludeInStream]
        public System.UInt16 _Reserved;
        [IncludeInStream]
        public DravaRia.AtgCommunication.BlockAddress[] _DataSource;
        // End members definition
        public VirtualOut()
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
            // Allocates 16 address slots up front. _NofDataSources stays 0 and is not updated from
            // this length.
            _DataSource = ArrayHelper.InitArray<BlockAddress>(16);
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        public ushort Nofdatasources
        {
            get => _NofDataSources;
            set
            {
                _NofDataSources = value;
            }
        }

        public ushort Reserved
        {
            get => _Reserved;
            set
            {
                _Reserved = value;
            }
        }

        public BlockAddress[] Datasource
        {
            get => _DataSource;
            set
            {
                // Stores whatever array is given, of any length or null. The 16-slot allocation
                // above holds only until this setter is used.
                _DataSource = value;
            }
        }
        // End properties
    }
}
