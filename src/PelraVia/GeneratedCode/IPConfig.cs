/*
 * Holds two sets of network settings, primary and secondary, each an address, a subnet mask and a
 * gateway stored as UInt32, in a block tagged with block type 18. initVars sets nothing, so all
 * six fields start at 0, and only the optional InitCustomCode hook can change that during
 * construction. The properties store and return the raw numbers with no check and no change
 * notification.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using System;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(18u)]
    public class IPConfig : AbstractBlock, ByteSerializable
    {
        /// <summary>
        /// Each value is kept as a single 32-bit number; no conversion to or from dotted text
        /// happens in this class.
        /// </summary>
        [IncludeInStream] public UInt32 _ipAddrPrimaryMaster;

        [IncludeInStream] public UInt32 _subnetmaskPrimaryMaster;

        [IncludeInStream] public UInt32 _gatewayPrimaryMaster;

        /// <summary>
        /// The secondary set is independent of the primary one; setting one leaves the other
        /// unchanged.
        /// </summary>
        [IncludeInStream] public UInt32 _ipAddrSecondaryMaster;

        [IncludeInStream] public UInt32 _subnetmaskSecondaryMaster;

        [IncludeInStream] public UInt32 _gatewaySecondaryMaster;

        public IPConfig()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
        }

        protected void CheckMarks()
        {
        }

        public UInt32 Ipaddrprimarymaster
        {
            get { return (_ipAddrPrimaryMaster); }
            set { _ipAddrPrimaryMaster = value; }
        }

        public UInt32 Subnetmaskprimarymaster
        {
            get { return (_subnetmaskPrimaryMaster); }
            set { _subnetmaskPrimaryMaster = value; }
        }

        public UInt32 Gatewayprimarymaster
        {
            get { return (_gatewayPrimaryMaster); }
            set { _gatewayPrimaryMaster = value; }
        }

        public UInt32 Ipaddrsecondarymaster
        {
            get { return (_ipAddrSecondaryMaster); }
            set { _ipAddrSecondaryMaster = value; }
        }

        public UInt32 Subnetmasksecondarymaster
        {
            get { return (_subnetmaskSecondaryMaster); }
            set { _subnetmaskSecondaryMaster = value; }
        }

        public UInt32 Gatewaysecondarymaster
        {
            get { return (_gatewaySecondaryMaster); }
            set { _gatewaySecondaryMaster = value; }
        }
    }
}
