using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Key 1 may use only input 1 and is set to it by default; the other inputs are disabled and
    /// hidden. It keeps no function block of its own.
    /// </summary>
    public class MonitorKey1FunctionProperty : DixonMonitorFunctionProperty
    {
        public MonitorKey1FunctionProperty(string moduleKey, string displayNameId, uint uiOrder)
            : base(FunctionId.KEY, null, moduleKey, displayNameId, uiOrder)
        {
            Din2Enabled = false;
            Din3Enabled = false;
            Din4Enabled = false;
            Din5Enabled = false;
            VisibleDin2 = false;
            VisibleDin3 = false;
            VisibleDin4 = false;
            VisibleDin5 = false;
            UseDin1 = true;
            UseOff = false;
        }

        public override string GroupName => "grp[key1]";
    }

    /// <summary>
    /// Key 2 may use only input 2; the other inputs are disabled and hidden.
    /// </summary>
    public class MonitorKey2FunctionProperty : DixonMonitorFunctionProperty
    {
        public MonitorKey2FunctionProperty(string moduleKey, string displayNameId, uint uiOrder)
            : base(FunctionId.KEY, null, moduleKey, displayNameId, uiOrder)
        {
            Din1Enabled = false;
            Din3Enabled = false;
            Din4Enabled = false;
            Din5Enabled = false;
            VisibleDin1 = false;
            VisibleDin3 = false;
            VisibleDin4 = false;
            VisibleDin5 = false;
        }

        public override string GroupName => "grp[key2]";
    }
}
