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
		/// Basic mv-vm class for the block AcquisitionStatic.
		/// This class should include all relevant information for visualization.
		/// There will also be generated a class in C for this block.
		/// BASIS block description:
		/// ID: 36, Revision: 0; Variant: 
		/// 
		/// @~english
		/// 
		/// 
		///   This block acquires the raw values from the ADC. It also performs some checks on the ADC status flags and validates 
		///   the buffer lengths. In addition generated interrupts can be utilized.
		/// 
		/// 
		///         Variable                       | Description
		/// ------------                               | -------------
		///          acqSrc                              | Eingang: Adressiert einen Eingangspuffer der einen 16 Bit Eingangsstrom enthält
		///          LPFilterDC                               | Eingang: Low pass filter (Eingang) 
		///          cutOffFreq                               | Eingang: 
		///          LPdecFreq                               | Eingang: 
		///          inputGainDC                               | Eingang: Raw Values are gained by 16Bit Register
		///          inputOffsetDC                               | Eingang: Raw Values are offset by 16Bit Register
		///                          Determines if the advanced checks (AFE, buffer length) are to be performed.
		///                          If advanced checks are disabled there is virtually no functional difference to the normal HAL.
		///                          The main advantage of disabling advanced checks is a faster execution of the block.
		///                          This can be useful as this block is likely the time-critical instance if a DSP core is utilized.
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
		///   Dieser Block greift auf den Analog-Digital Wandler (ADC) zu. Zu den durchgeführten Prüfungen zählen sowohl der 
		///   Zustand des Analog Frontend Bausteins (AFE) als auch die Länge des Puffers.
		/// 
		/// 
		///         Variable                       | Description
		/// ------------                               | -------------
		///          acqSrc                              | Eingang: Adressiert einen Eingangspuffer der einen 16 Bit Eingangsstrom enthält
		///          LPFilterDC                               | Eingang:  DC-Anteil des Eingangssignals (Eingang)  
		///          cutOffFreq                               | Eingang: Optionale Grenzfrequenz zur Unterdrückung von Störspitzen im DC-Wert 
		///             ohne direkten Einfluss des wirklich zu messenden DC-Signals (Eingang).
		///             0.1 : 0.1 / sec
		///             1 : 1 / sec
		///             10 : 10 / sec
		///             100 : 100 / sec
		///          LPdecFreq                               | Eingang: Decimierungsfrequenz des DC-Signals (Ergebnis hat weniger 
		///                                  Überabtastfehler)
		///          inputGainDC                               | Eingang: Die rohen ADC Werte werden mittels des inputGain parameters skaliert, 
		///                              gewöhnlich ist für diesen Block dieser Wert = 1  
		///          inputOffsetDC                               | Eingang: Die rohen ADC Werte werden mittels des inputOffset parameters korrigiert, 
		///                              verwende 0 um keine Korrektur durchzuführen
		///                           
		/// 
		/// 
		/// ------------
		/// </summary>
		[I18N("PelraVia")]
		public class AcquisitionStatic : BindableBase, ByteSerializable     
		{
				/// <summary>
				/// Field order defines the serialized layout, which differs from the order of the
				/// properties below.
				/// </summary>
				[IncludeInStream]
				public BlockAddress _DataSource;
				[IncludeInStream]
				public float _CutOffFrequencyDC;
				[IncludeInStream]
				public DigitalFilter _LowPassFilterDC;
				[IncludeInStream]
				public Decimation _DecimationRateDC;
				[IncludeInStream]
				public VoltageRange _ValidVoltageRangeDC;
				[IncludeInStream]
				public short _InputGainDC;
				[IncludeInStream]
				public short _InputOffsetDC;			
				/// <summary>
				/// Defaults first, then optional InitCustomCode, so custom code wins.
				/// </summary>
				public AcquisitionStatic()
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
					_DataSource = new BlockAddress();
					
					_LowPassFilterDC = new DigitalFilter();
					
					// Default decimation 100 Hz, gain 1 and offset 0 give an unscaled, uncorrected
					// signal until changed.
					_DecimationRateDC = Decimation.FREQ_100HZ;
					
					_ValidVoltageRangeDC = new VoltageRange();
					
					_InputGainDC = 1;
					
					_InputOffsetDC = 0;
					
				}
                
                protected void CheckMarks()
                {
                }
                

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
			
                /// <summary>
                /// The validator allows only 0.1, 1, 10 or 100, matching the values listed in the
                /// block description above.
                /// </summary>
                [Description("lblCutofffrequencyfordcremovalfilter")]
				[ValidValueValidator(TheRegex = "(^0.1$|^1$|^10$|^100$){1}")]
				public float Cutofffrequencydc 
				{ 
					get{
						return  _CutOffFrequencyDC;
					}
					set {
						 _CutOffFrequencyDC = value; 
						 RaisePropertyChanged("Cutofffrequencydc");
					}
				}
			
				public DigitalFilter Lowpassfilterdc 
				{ 
					get{
						return  _LowPassFilterDC;
					}
					set {
						 _LowPassFilterDC = value; 
						 RaisePropertyChanged("Lowpassfilterdc");
					}
				}
				            
				public Decimation Decimationratedc 
				{ 
					get{
						return  _DecimationRateDC;
					}
					set {
						 _DecimationRateDC = value; 
						 RaisePropertyChanged("Decimationratedc");
					}
				}
			
				public VoltageRange Validvoltagerangedc 
				{ 
					get{
						return  _ValidVoltageRangeDC;
					}
					set {
						 _ValidVoltageRangeDC = value; 
						 RaisePropertyChanged("Validvoltagerangedc");
					}
				}
			
                [Description("lblGainamplifierfordc")]
				public short Inputgaindc 
				{ 
					get{
						return  _InputGainDC;
					}
					set {
						 _InputGainDC = value; 
						 RaisePropertyChanged("Inputgaindc");
					}
				}
			
				public short Inputoffsetdc 
				{ 
					get{
						return  _InputOffsetDC;
					}
					set {
						 _InputOffsetDC = value; 
						 RaisePropertyChanged("Inputoffsetdc");
					}
				}
			
		}
}
