/*
 * Holds tracking filter settings as a bindable, byte-serializable object: a float center frequency
 * and two 32-bit integers for gain and bandwidth. initVars sets nothing, so all three start at
 * zero until the stream or a caller fills them. Each setter raises PropertyChanged with the
 * matching property name.
 */
using System;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using ByteSerializer;
using CommonDAVFramework.Helper;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
[I18N("PelraVia")]

	public partial class CfgTrackingFilter : BindableBase, ByteSerializable
	{
#region Variablendeklarationsblock

		/// <summary>
		/// One four-byte float and two four-byte integers make the three fields 12 bytes of data.
		/// </summary>
		[IncludeInStream]
		public float _CenterFrequency;

		[IncludeInStream]
		public Int32 _GainDB;

		[IncludeInStream]
		public Int32 _BandWidth;


#endregion



		public CfgTrackingFilter()
		{
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		public float Centerfrequency
		{
			get
			{
				return this._CenterFrequency;
			}
			set
			{
				this._CenterFrequency = value;
				RaisePropertyChanged("Centerfrequency");
			}
		}

		public Int32 Gaindb
		{
			get
			{
				return this._GainDB;
			}
			set
			{
				this._GainDB = value;
				RaisePropertyChanged("Gaindb");
			}
		}

		public Int32 Bandwidth
		{
			get
			{
				return this._BandWidth;
			}
			set
			{
				this._BandWidth = value;
				RaisePropertyChanged("Bandwidth");
			}
		}
#endregion
	}
}
