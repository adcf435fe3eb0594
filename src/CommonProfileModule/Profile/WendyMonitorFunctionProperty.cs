/*
 * Two key-function properties built on WendyMonitorFunctionProperty with FunctionId.KEY. Each one
 * limits its choice to a single digital input by disabling and hiding the other four, and reports
 * its own group name.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace CommonProfileModule.Profile
{
    public class WendyMonitorKey1FunctionProperty : WendyMonitorFunctionProperty
    {
        /// <summary>
        /// Input 1 is the only one left enabled and visible, and it is preselected through UseDin1.
        /// </summary>
        public WendyMonitorKey1FunctionProperty(string _moduleKey,string displayNameId) : base(PelraVia.GeneratedCode.FunctionId.KEY, null, _moduleKey, displayNameId)
        {
            base.Din2Enabled = false;
            base.Din3Enabled = false;
            base.Din4Enabled = false;
            base.Din5Enabled = false;
            base.VisibleDin2 = false;
            base.VisibleDin3 = false;
            base.VisibleDin4 = false;
            base.VisibleDin5 = false;
            base.UseDin1 = true;
            // Keys can't be Off
            base.UseOff = false;
        }

        public override string GroupName
        {
            get { return "grp[key1]"; }
        }
    }

    public class WendyMonitorKey2FunctionProperty : WendyMonitorFunctionProperty
    {
        /// <summary>
        /// Input 2 is the only one left enabled and visible. Unlike key 1, neither UseDin2 nor
        /// UseOff is set, so both keep the values the base gives them.
        /// </summary>
        public WendyMonitorKey2FunctionProperty(string _moduleKey ,string displayNameId) : base(PelraVia.GeneratedCode.FunctionId.KEY, null, _moduleKey, displayNameId)
        {
            base.Din1Enabled = false;
            base.Din3Enabled = false;
            base.Din4Enabled = false;
            base.Din5Enabled = false;
            base.VisibleDin1 = false;
            base.VisibleDin3 = false;
            base.VisibleDin4 = false;
            base.VisibleDin5 = false;
        }

        public override string GroupName
        {
            get { return "grp[key2]"; }
        }
    }
}
