/*
 * Wraps an array of ThresholdSetting entries as block type 1304. initVars asks ArrayHelper for 40
 * elements before any custom init runs, and the whole array is serialized as one field.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// ThresholdValueBlock
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(1304)]
    public class ThresholdValueBlock : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        [ByteSerializer.IncludeInStreamAttribute()]
        public ThresholdSetting[] _ThresholdSettings;
        
        public ThresholdValueBlock() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        private void initVars() {
            // Sized at 40 here, but the Thresholdsettings setter stores whatever array it
            // receives, of any length or null, and raises no notification.
            this._ThresholdSettings = CommonDAVFramework.Helper.ArrayHelper.InitArray<ThresholdSetting>(40);
        }
        
        protected void CheckMarks() {
        }
        
        public ThresholdSetting[] Thresholdsettings {
            get {
                return this._ThresholdSettings;
            }
            set {
                this._ThresholdSettings = value;
            }
        }
    }
}

#pragma warning restore 1591
