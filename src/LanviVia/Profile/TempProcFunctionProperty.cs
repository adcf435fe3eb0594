/*
 * Specializes WendyMonitorFunctionProperty so that only edits to UseDin1, UseDin2 and UseOff drive
 * HasChanged, and so that Din3 to Din5 start hidden.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using WendyProfileModule;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace LanviVia.Profile
{
    public class TempProcFunctionProperty : WendyMonitorFunctionProperty
    {
        #region ChangeDetector

        private void InitChangeDetector()
        {
            // The SetHasChanges callback writes straight into HasChanged, so that flag follows
            // whatever the detector reports.
            _changeDetector = new ChangeDetector<WendyMonitorFunctionProperty>
                (this) { SetHasChanges = (x) => { HasChanged = x; } };
            _changeDetector.Add(x => x.UseDin1);
            _changeDetector.Add(x => x.UseDin2);
            _changeDetector.Add(x => x.UseOff);
            // Called only after all three Add calls, so it covers every tracked property.
            SetOriginals();
        }

        #endregion

        #region Constructor
        public TempProcFunctionProperty(FunctionId funcId, BlockAddress address, string _moduleKey, string displayNameId) : base(funcId, address, _moduleKey, displayNameId)
        {
            InitChangeDetector();
            // Runs after InitChangeDetector, and the visibility flags are not among the tracked
            // properties.
            VisibleDin3 = false;
            VisibleDin4 = false;
            VisibleDin5 = false;
        }
        #endregion
    }
}
