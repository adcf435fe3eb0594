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
		/// Basic mv-vm class for the block AcquisitionVibDyn.
		/// This class should include all relevant information for visualization.
		/// There will also be generated a class in C for this block.
		/// BASIS block description:
		/// ID: 42, Revision: 0; Variant: 
		/// 
		/// @~english
		/// 
		/// 
		///   This version of the acquisition block provides AC and DC values, while the cut off frequency for the DC part is static.
		/// 
		/// 
		///         Variable                       | Description
		/// ------------                               | -------------
		///          acqSrc                              | Eingang: Adressiert einen Eingangspuffer der einen 16 Bit Eingangsstrom enthält
		///          VIBFilterAC                               | Eingang: 
		///          adcDecFreqAC                               | Eingang: Decimierungsrate eingestellt für den Offset Compensation path 
		///                              ( Kein Effekt in diesem Block )
		///          adcNofSamples                               | Eingang: Max. Anzahl an Samples pro Burst ( Kein Effekt in diesem Block )
		///          inputGainAC                               | Eingang: Die rohen ADC Werte werden mittels des inputGain parameters skaliert, 
		///                              gewöhnlich ist für diesen Block dieser Wert = 1  
		///          inputOffsetAC                               | Eingang: Die rohen ADC Werte werden mittels des inputOffset parameters korrigiert, 
		///                              verwende 0 um keine Korrektur durchzuführen
		///          LPFilterDC                               | Eingang: 
		///          LPdecFreq                               | Eingang: 
		///          inputGainDC                               | Eingang: Die rohen ADC Werte werden mittels des inputGain parameters skaliert, 
		///                              gewöhnlich ist für diesen Block dieser Wert = 1  
		///          inputOffsetDC                               | Eingang: Die rohen ADC Werte werden mittels des inputOffset parameters korrigiert, 
		///                              verwende 0 um keine Korrektur durchzuführen
		///          cutOffFreq                               | Eingang: 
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
		///   Mit dieser Version des Acquisition Blocks wird es möglich sowohl AC (Vibrationswert) als auch DC Werte zu messen. 
		///   Die Grenzfrequenz für den DC-Filter ist statisch (0.1Hz).
		/// 
		/// 
		///         Variable                       | Description
		/// ------------                               | -------------
		///          acqSrc                              | Eingang: Adressiert einen Eingangspuffer der einen 16 Bit Eingangsstrom enthält
		///          VIBFilterAC                               | Eingang: VIB-Filter vor AC RMS Signal- und Offset Compensation Path (Eingang)
		///          adcDecFreqAC                               | Eingang:  Kein Effekt in diesem Block
		///          adcNofSamples                               | Eingang:  Kein Effekt in diesem Block
		///          inputGainAC                               | Eingang: Die rohen ADC Werte werden mittels des inputGain parameters skaliert, 
		///                              gewöhnlich ist für diesen Block dieser Wert = 1 
		///          inputOffsetAC                               | Eingang: Die rohen ADC Werte werden mittels des inputOffset parameters korrigiert, 
		///                              verwende 0 um keine Korrektur durchzuführen
		///          LPFilterDC                               | Eingang: Low pass filter (Eingang)
		///          LPdecFreq                               | Eingang: 
		///          inputGainDC                               | Eingang: Die rohen ADC Werte werden mittels des inputGain parameters skaliert, 
		///                              gewöhnlich ist für diesen Block dieser Wert = 1 oder falsch eingestellt.
		///          inputOffsetDC                               | Eingang: Die rohen ADC Werte werden mittels des inputOffset parameters korrigiert, 
		///                              verwende 0 um keine Korrektur durchzuführen
		///          cutOffFreq                               | Eingang: Kein Effekt in diesem Block
		///                           
		/// 
		/// 
		/// ------------
		/// </summary>
		[I18N("PelraVia")]
		public class AcquisitionVibDyn : BindableBase, ByteSerializable     
		{
				/// <summary>
				/// Twelve fields serialized in this order; AC and DC groups must stay in this
				/// sequence to match the device layout.
				/// </summary>
				[IncludeInStream]
				public BlockAddress _DataSource;
				[IncludeInStream]
				public DigitalFilter _BandpassFilterAC;
				[IncludeInStream]
				public Decimation _DecimationRateAC;
				[IncludeInStream]
				public VoltageRange _ValidVoltageRangeAC;
				[IncludeInStream]
				public short _InputGainAC;
				[IncludeInStream]
				public short _InputOffsetAC;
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
				[IncludeInStream]
				public float _CutOffFrequencyDC;			
				/// <summary>
				/// initVars sets defaults, then InitCustomCode may adjust them.
				/// </summary>
				public AcquisitionVibDyn()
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
					
					_BandpassFilterAC = new DigitalFilter();
					
					// Both AC and DC decimation start at 48000 Hz, with gain 1 and offset 0 for
					// both paths.
					_DecimationRateAC = Decimation.FREQ_48000HZ;
					
					_ValidVoltageRangeAC = new VoltageRange();
					
					_InputGainAC = 1;
					
					_InputOffsetAC = 0;
					
					_LowPassFilterDC = new DigitalFilter();
					
					_DecimationRateDC = Decimation.FREQ_48000HZ;
					
					_ValidVoltageRangeDC = new VoltageRange();
					
					_InputGainDC = 1;
					
					// _CutOffFrequencyDC is left at 0, which is outside the values the validator
					// below accepts until a value is entered.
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
			
				public DigitalFilter Bandpassfilterac 
				{ 
					get{
						return  _BandpassFilterAC;
					}
					set {
						 _BandpassFilterAC = value; 
						 RaisePropertyChanged("Bandpassfilterac");
					}
				}
			
				public Decimation Decimationrateac 
				{ 
					get{
						return  _DecimationRateAC;
					}
					set {
						 _DecimationRateAC = value; 
						 RaisePropertyChanged("Decimationrateac");
					}
				}
			
				public VoltageRange Validvoltagerangeac 
				{ 
					get{
						return  _ValidVoltageRangeAC;
					}
					set {
						 _ValidVoltageRangeAC = value; 
						 RaisePropertyChanged("Validvoltagerangeac");
					}
				}
			
                [Description("lblGainamplifierforac")]
				public short Inputgainac 
				{ 
					get{
						return  _InputGainAC;
					}
					set {
						 _InputGainAC = value; 
						 RaisePropertyChanged("Inputgainac");
					}
				}
			
				public short Inputoffsetac 
				{ 
					get{
						return  _InputOffsetAC;
					}
					set {
						 _InputOffsetAC = value; 
						 RaisePropertyChanged("Inputoffsetac");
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
			
                /// <summary>
                /// The validator accepts only 0.1, 1, 10 or 100 as entered text.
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
			
		}
}
