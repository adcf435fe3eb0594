using System;
using System.ComponentModel;
using System.Reflection;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
		/// <summary>
		/// Basic mv-vm class for the block AlertSetting.
		/// This class should include all relevant information for visualization.
		/// There will also be generated a class in C for this block.
		/// BASIS block description:
		/// ID: 38, Revision: 0; Variant: 
		/// 
		/// @~english
		/// 
		/// 
		/// 
		/// 
		///       @image html SetAlertLevels.png
		///    
		/// 
		/// 
		/// For its execution, two arrays of values are required. One of those will store the limit values. The other will store the behaviour of the sensor (in this case, the history value).
		/// 
		/// ------------
		/// 
		/// 
		/// ------------
		/// 
		/// @~german
		/// 
		/// 
		/// 
		/// 
		///       @image html SetAlertLevels.png
		///    
		/// 
		/// 
		/// Für seine Ausführung werden zwei Wertefelder benötigt. Das erste der Wertefelder dient als Speicher der Grenzwerte. Das zweite Feld verwaltet das Verhalten des Sensors (in diesem Fall der History Wert).
		/// 
		/// ------------
		/// </summary>
		[I18N("PelraVia")]
		public class AlertSetting : BindableBase, ByteSerializable     
		{
				/// <summary>
				/// These five values are serialized in declaration order as the alert block body.
				/// </summary>
				[IncludeInStream]
				public int _ProcessValueMax;
				[IncludeInStream]
				public float _LowerLimitValue;
				[IncludeInStream]
				public float _UpperLimitValue;
				[IncludeInStream]
				public float _LowerHysteresisValue;
				[IncludeInStream]
				public float _UpperHysteresisValue;			
				/// <summary>
				/// All limits start at 0, then InitCustomCode, if present, may set other values.
				/// </summary>
				public AlertSetting()
				{
					initVars();
                    MethodInfo initCustomCode = GetType().GetMethod("InitCustomCode", new Type[] { });
                    if (initCustomCode != null)
                    {
                        initCustomCode.Invoke(this, null);
                    }
				}

				private void initVars()
				{
					_ProcessValueMax = 0;
					
					_LowerLimitValue = 0;
					
					_UpperLimitValue = 0;
					
					_LowerHysteresisValue = 0;
					
					_UpperHysteresisValue = 0;
					
				}
                
                protected void CheckMarks()
                {
                }
                
                [Description("lblProcessvalueupperlimit")]
				public int Processvaluemax 
				{ 
					get{
						return  _ProcessValueMax;
					}
					set {
						 _ProcessValueMax = value; 
						 RaisePropertyChanged("Processvaluemax");
					}
				}
			
                /// <summary>
                /// Limits are checked only in the editor to 0 to 1000 micrometers; the setter
                /// itself accepts any value and no check ties the lower limit to stay below the
                /// upper one.
                /// </summary>
                [DisplayName("lblLowerlimit")]
				[Unit("unit_micrometer", "false")]
				[RangeValidator(Min = "0", Max = "1000")]
				public float Lowerlimitvalue 
				{ 
					get{
						return  _LowerLimitValue;
					}
					set {
						 _LowerLimitValue = value; 
						 RaisePropertyChanged("Lowerlimitvalue");
					}
				}
			
                [DisplayName("lblUpperlimit")]
				[Unit("unit_micrometer", "false")]
				[RangeValidator(Min = "0", Max = "1000")]
				public float Upperlimitvalue 
				{ 
					get{
						return  _UpperLimitValue;
					}
					set {
						 _UpperLimitValue = value; 
						 RaisePropertyChanged("Upperlimitvalue");
					}
				}
			
                /// <summary>
                /// Hysteresis is limited in the editor to 0 to 20 micrometers.
                /// </summary>
                [Description("lblAbsolutelowerboundaryhysteresisvalue")]
				[DisplayName("lblLowerlimithysteresis")]
				[Unit("unit_micrometer", "false")]
				[RangeValidator(Min = "0", Max = "20")]
				public float Lowerhysteresisvalue 
				{ 
					get{
						return  _LowerHysteresisValue;
					}
					set {
						 _LowerHysteresisValue = value; 
						 RaisePropertyChanged("Lowerhysteresisvalue");
					}
				}
			
                [Description("lblAbsoluteupperboundaryhysteresisvalue")]
				[DisplayName("lblUpperlimithysteresis")]
				[Unit("unit_micrometer", "false")]
				[RangeValidator(Min = "0", Max = "20")]
				public float Upperhysteresisvalue 
				{ 
					get{
						return  _UpperHysteresisValue;
					}
					set {
						 _UpperHysteresisValue = value; 
						 RaisePropertyChanged("Upperhysteresisvalue");
					}
				}
			
		}
}
