/*
 * Holds one 1000-byte data page as a bindable, byte-serializable object. The constructor allocates
 * the buffer and then runs an optional InitCustomCode hook. The Data property exposes the buffer
 * and raises PropertyChanged when the buffer is replaced.
 */
using System;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using ByteSerializer;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
[I18N("PelraVia")]

	/// <summary>
	/// Single Page  / Grafikseite
	/// </summary>
	public partial class BobRelayPage : BindableBase, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public byte[] _data;


#endregion



		public BobRelayPage()
		{
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
			// The 1000-element size set here is the only length the class gives itself; Data's
			// setter accepts an array of any length.
			this._data = ArrayHelper.InitArray<byte>(1000);
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		[DisplayName("lblData")]
		[Description("lblData")]
		public byte[] Data
		{
			get
			{
				return this._data;
			}
			set
			{
				this._data = value;
				RaisePropertyChanged("Data");
			}
		}
#endregion
	}
}
