/*
 * Holds the bit masks of a current-output status word as readonly UInt16 fields, each exposed
 * again through a get-only property. The six output-mode masks 1 through 32 fill bits 0 to 5. The
 * suppress-on, suppressed and breakpoint masks 256, 512 and 1024 fill bits 8 to 10, and bits 6 and
 * 7 have no mask here. Each mask therefore has exactly one bit, and any mix of them can be
 * combined with bitwise OR and tested with bitwise AND. For example, a word of 770 is 2 | 256 |
 * 512: the 4_20MA mode with suppress-on and suppressed both set.
 */
namespace PelraVia.GeneratedCode {
    using System;
    using System.Reflection;
    using System.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    
    
    /// <summary>
    /// DAVWrapper for DialogID  CURRENT_OUT_STATE_CONST 
    /// </summary>
    public class CurrentOutStateConst : Prism.Mvvm.BindableBase {
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_0_20MA
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_MODE_0_20MA = 1;
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_4_20MA
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_MODE_4_20MA = 2;
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_20_0MA
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_MODE_20_0MA = 4;
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_20_4MA
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_MODE_20_4MA = 8;
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_0_21MA
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_MODE_0_21MA = 16;
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_21_0MA
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_MODE_21_0MA = 32;
        
        /// <summary>
        /// GR_ST_CURR_OUT_SUP_ON
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_SUPPRESS_ON = 256;
        
        /// <summary>
        /// GR_ST_CURR_OUT_SUPPED
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_SUPPRESSED = 512;
        
        /// <summary>
        /// GR_ST_CURR_OUT_BPOINT
        /// </summary>
        public readonly System.UInt16 _STATUS_CURR_OUT_BREAKPOINT = 1024;
        
        /// <summary>
        /// Looks up a public parameterless method named InitCustomCode on the runtime type and
        /// calls it if one exists, so a derived class can add its own setup. The field initializers
        /// have already run at this point, so that method sees the mask values. A non-public method
        /// of that name is not found by this lookup. An exception thrown inside it reaches the
        /// caller wrapped by reflection's Invoke.
        /// </summary>
        public CurrentOutStateConst() {
            System.Reflection.MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", new System.Type[0]);
            if ((InitCustomCode != null)) {
                InitCustomCode.Invoke(this, null);
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_0_20MA
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_MODE_0_20MA {
            // Returns the readonly field unchanged. None of these properties calls anything on
            // BindableBase, so none of them raises change notification.
            get {
                return this._STATUS_CURR_OUT_MODE_0_20MA;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_4_20MA
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_MODE_4_20MA {
            get {
                return this._STATUS_CURR_OUT_MODE_4_20MA;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_20_0MA
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_MODE_20_0MA {
            get {
                return this._STATUS_CURR_OUT_MODE_20_0MA;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_20_4MA
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_MODE_20_4MA {
            get {
                return this._STATUS_CURR_OUT_MODE_20_4MA;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_0_21MA
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_MODE_0_21MA {
            get {
                return this._STATUS_CURR_OUT_MODE_0_21MA;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_MODE_21_0MA
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_MODE_21_0MA {
            get {
                return this._STATUS_CURR_OUT_MODE_21_0MA;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_SUP_ON
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_SUPPRESS_ON {
            get {
                // 256 is bit 8, and all the status masks lie above the mode masks. Masking a word
                // with 255 therefore leaves only the mode part, e.g. 770 & 255 = 2.
                return this._STATUS_CURR_OUT_SUPPRESS_ON;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_SUPPED
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_SUPPRESSED {
            get {
                return this._STATUS_CURR_OUT_SUPPRESSED;
            }
        }
        
        /// <summary>
        /// GR_ST_CURR_OUT_BPOINT
        /// </summary>
        public System.UInt16 STATUS_CURR_OUT_BREAKPOINT {
            get {
                // 1024 is bit 10, the highest mask in this class. All nine masks ORed together
                // give 1855.
                return this._STATUS_CURR_OUT_BREAKPOINT;
            }
        }
    }
}
