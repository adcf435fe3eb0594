/*
 * Extends the base monitor function property so that edits to UseDin1, UseDin2 and UseOff are
 * watched by a change detector feeding HasChanged, and the Din3 to Din5 options are hidden.
 */
using WendyProfileModule;

namespace GalveTo.Profile
{
    public class TempProcFunctionProperty : WendyMonitorFunctionProperty
    {
        private void InitChangeDetector()
        {
            _changeDetector = new CommonDAVFramework.Helper.ChangeDetector<WendyMonitorFunctionProperty>(this);
            _changeDetector.SetHasChanges = x => HasChanged = x;

            // Only these three properties are registered, so the visibility flags set in the
            // constructor are not watched.
            _changeDetector.Add(x => x.UseDin1);
            _changeDetector.Add(x => x.UseDin2);
            _changeDetector.Add(x => x.UseOff);

            SetOriginals();
        }

        public TempProcFunctionProperty(
            PelraVia.GeneratedCode.FunctionId funcId,
            DravaRia.AtgCommunication.BlockAddress address,
            string _moduleKey,
            string displayNameId) : base(funcId, address, _moduleKey, displayNameId)
        {
            InitChangeDetector();

            VisibleDin3 = false;
            VisibleDin4 = false;
            VisibleDin5 = false;
        }
    }
}
