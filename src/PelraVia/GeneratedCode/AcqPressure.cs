using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
		/// <summary>
		/// Basic mv-vm class for the block AcqPressure.
		/// This class should include all relevant information for visualization.
		/// There will also be generated a class in C for this block.
		/// BASIS block description:
		/// ID: 29, Revision: 0; Variant: 
		/// 
		/// @~english
		/// 
		/// 
		/// 
		/// 
		///       @image html InputChainCurrent.png
		///    
		/// 
		/// 
		/// 
		///         Variable                       | Description
		/// ------------                               | -------------
		///          acqSrc                              | input: Pointer to array containing the 16-bit input signal 
		///          afltr_cfg                               | input: The filter configuration. This block allows different filter bandwidths: 
		///                           
		///           0 ->  2 kHz
		///           
		///           1 ->  4 kHz
		///           
		///           2 -> 16 kHz
		/// 
		///           3 -> 20 kHz
		/// 
		///                               
		///          navgMinValid                               | input: Acquired signal is considered as valid when at least a given period in time is available.  
		///                               Definition for this period in time [in µs]
		///          corrSens                               | input: This parameter is correction factor to calculate the history buffer entry from raw value.  
		///                               The correction factor is a combination of the sensor sensitivity and the resistor used together with the sensor
		///          Reserved1                               | <b>Not in use: Reserved. </b>
		///          rawOffset                               | input: The raw values (ADC values) have to be adapted to the measuring range of the specific sensor to be used.  
		///                               This parameter is required to correct the zero offset.
		///          hist                               | output: Pointer to result buffer of block to be used by other blocks as an input buffer
		///          validity                               | output: Indicates whether the measured value is valid or not
		/// 
		/// 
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
		///       @image html InputChainCurrent.png
		///    
		/// 
		/// 
		/// 
		///         Variable                       | Description
		/// ------------                               | -------------
		///          acqSrc                              | Eingang: Adressiert einen Eingangspuffer der einen 16 Bit Eingangsstrom enthält 
		///          afltr_cfg                               | Eingang: Die Filter Konfiguration. Dieser Block erlaubt verschiedene Filterbandbreiten: 
		///                           
		///           0 ->  2 kHz
		///           
		///           1 ->  4 kHz
		///           
		///           2 -> 16 kHz
		/// 
		///           3 -> 20 kHz
		/// 
		///                               
		///          navgMinValid                               | Eingang: Ein Messwert (der Signalverläufe) wird als gültig betrachtet, wenn mindestens 
		///                               für eine Mindestzeit (Dieser Mindestzeitraum wird in µs definiert) die Messwerte verfügbar sind
		///          corrSens                               | input: Dieser Parameter stellt eine Korrekturmöglichkeit dar, wenn der Sensor 
		///                               eine andere Charakteristik hat, als im Sensorhistory im BAR65 Modul
		///          Reserved1                               | <b>Nicht benutzt: Reserviert.</b>
		///          rawOffset                               | Eingang: Der rohe ADC Wert muss an die tatsächlich zu Messende Druckänderung angepasst werden, daher ist es erforderlich 
		///                               seinen Nullpunkt mittels des rawOffset-Parameters zu korrigieren.
		///          hist                               | Ausgang: Adressiert einen Puffer dem Ergebnisse dieses Blocks enthält, um sie anderen Blöcken als Eingangsgrößen zur Verfügung zu stellen.
		///          validity                               | Ausgang: Zeigt an, ob der gemessene Wert gültig ist, oder nicht
		/// 
		/// 
		/// 
		/// ------------
		/// </summary>
		[I18N("PelraVia")]
		public class AcqPressure : BindableBase, ByteSerializable     
		{
				/// <summary>
				/// Fields marked IncludeInStream are serialized in declaration order, so
				/// reordering, adding or retyping them changes the wire layout of this block.
				/// </summary>
				[IncludeInStream]
				public BlockAddress _DataSource;
				[IncludeInStream]
				public DigitalFilter _AntiAliasingFilter;
				[IncludeInStream]
				public VoltageRange _ValidVoltageRange;
				[IncludeInStream]
				public float _SensitivityFactorVoltToSi;
				[IncludeInStream]
				public float _VoltageOffset;			
				/// <summary>
				/// initVars runs first so an InitCustomCode method can override the defaults it
				/// sets.
				/// </summary>
				public AcqPressure()
				{
					initVars();
                    // InitCustomCode is looked up by name at run time, so a partial or derived
                    // class can add startup code; only a public parameterless overload is found.
                    MethodInfo initCustomCode = GetType().GetMethod("InitCustomCode", new Type[] { });
                    if (initCustomCode != null)
                    {
                        initCustomCode.Invoke(this, null);
                    }
				}
				
				/// <summary>
				/// Object fields get fresh instances so serialization never meets a null reference.
				/// </summary>
				private void initVars()
				{
					_DataSource = new BlockAddress();
					
					_AntiAliasingFilter = new DigitalFilter();
					
					_ValidVoltageRange = new VoltageRange();
					
				}
                
                protected void CheckMarks()
                {
                }
                

				/// <summary>
				/// Each property writes its backing field and raises a change event under its own
				/// name so bound views refresh.
				/// </summary>
				public BlockAddress Datasource 
				{ 
					get{
						return  _DataSource;
					}
					set {
						 _DataSource = value; 
						 RaisePropertyChanged("Datasource");
					}
				}
			
				public DigitalFilter Antialiasingfilter 
				{ 
					get{
						return  _AntiAliasingFilter;
					}
					set {
						 _AntiAliasingFilter = value; 
						 RaisePropertyChanged("Antialiasingfilter");
					}
				}
			
				public VoltageRange Validvoltagerange 
				{ 
					get{
						return  _ValidVoltageRange;
					}
					set {
						 _ValidVoltageRange = value; 
						 RaisePropertyChanged("Validvoltagerange");
					}
				}
				            
                [Description("lblSensitivityvalue")]
				public float Sensitivityfactorvolttosi 
				{ 
					get{
						return  _SensitivityFactorVoltToSi;
					}
					set {
						 _SensitivityFactorVoltToSi = value; 
						 RaisePropertyChanged("Sensitivityfactorvolttosi");
					}
				}
			
				public float Voltageoffset 
				{ 
					get{
						return  _VoltageOffset;
					}
					set {
						 _VoltageOffset = value; 
						 RaisePropertyChanged("Voltageoffset");
					}
				}
			
		}
}
