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
		/// Basic mv-vm class for the block AcquisitionPeakVue.
		/// This class should include all relevant information for visualization.
		/// There will also be generated a class in C for this block.
		/// BASIS block description:
		/// ID: 40, Revision: 0; Variant: 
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
		///          BPFilterAC                               | Eingang: 
		///          adcNofSamples                               | Eingang: Max. Anzahl von Samples pro Burst
		///          inputGainAC                               | Eingang: Raw Values are gained by 16Bit Register
		///          inputOffsetAC                               | Eingang: Raw Values are offset by 16Bit Register
		///          cutOffFreq                               | Eingang: 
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
		///          BPFilterAC                               | Eingang: 
		///          adcNofSamples                               | Eingang: Max. Anzahl von Samples pro Burst Kein Effekt in diesem Block, nur für ACQ_VIB_ and ACQ_VIB_DYN Blöcke
		///          inputGainAC                               | Eingang: Die rohen ADC Werte werden mittels des inputGain parameters skaliert, 
		///                              gewöhnlich ist für diesen Block dieser Wert = 1 
		///          inputOffsetAC                               | Eingang: Die rohen ADC Werte werden mittels des inputOffset parameters korrigiert, 
		///                              verwende 0 um keine Korrektur durchzuführen
		///          cutOffFreq                               | Eingang:  DC-Anteil des Eingangssignals (Eingang)  Kein Effekt in diesem Block, nur für den ACQ_STATIC Block
		///                           
		/// 
		/// 
		/// ------------
		/// 
		/// </summary>
		[I18N("PelraVia")]
		public class AcquisitionPeakVue : BindableBase, ByteSerializable     
		{
				/// <summary>
				/// Wire layout follows this field order; keep it matching the block layout of the
				/// device.
				/// </summary>
				[IncludeInStream]
				public BlockAddress _DataSource;
				[IncludeInStream]
				public DigitalFilter _BandpassFilterAC;
				[IncludeInStream]
				public int _NofMaxSamples;
				[IncludeInStream]
				public short _InputGainAC;
				[IncludeInStream]
				public short _InputOffsetAC;
				[IncludeInStream]
				public float _CutOffFrequencyDC;			
				/// <summary>
				/// Defaults are set before InitCustomCode, which may replace them.
				/// </summary>
				public AcquisitionPeakVue()
				{
					initVars();
                    MethodInfo initCustomCode = GetType().GetMethod("InitCustomCode", new Type[] { });
                    if (initCustomCode != null)
                    {
                        initCustomCode.Invoke(this, null);
                    }
				}
				
				/// <summary>
				/// The numeric fields keep the default 0, except the gain, which defaults to 1.
				/// </summary>
				private void initVars()
				{
					_DataSource = new BlockAddress();
					
					_InputGainAC = 1;
					
					_BandpassFilterAC = new DigitalFilter();
					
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
			
				/// <summary>
				/// Setting a value raises PropertyChanged with the exact property name, which
				/// bindings depend on.
				/// </summary>
				public int Nofmaxsamples 
				{ 
					get{
						return  _NofMaxSamples;
					}
					set {
						 _NofMaxSamples = value; 
						 RaisePropertyChanged("Nofmaxsamples");
					}
				}
			
                /// <summary>
                /// The label key comes from the I18N resource set of this module.
                /// </summary>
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
			
                /// <summary>
                /// Unlike AcquisitionStatic, this property carries no validator for the allowed
                /// cut-off values.
                /// </summary>
                [Description("lblCutofffrequencyfordcremovalfilter")]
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
