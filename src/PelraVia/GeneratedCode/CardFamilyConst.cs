/*
 * Exposes two fixed card family codes, 1 and 2, as read-only byte properties on a bindable object.
 * It is not byte-serializable and has no initVars, so construction only runs the optional
 * InitCustomCode hook.
 */
using System;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using ByteSerializer;
using CommonDAVFramework.Helper;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
	public partial class CardFamilyConst : BindableBase
	{
#region Variablendeklarationsblock

		/// <summary>
		/// Readonly fields are set by their initializers before the constructor body runs, and
		/// InitCustomCode, as an ordinary method, cannot reassign them.
		/// </summary>
		public readonly Byte _Legacy = (byte)1;

		public readonly Byte _Bob = (byte)2;


#endregion



		public CardFamilyConst()
		{
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

#endregion

#region Voralloziierung zur Laufzeit

#endregion


#region Properties

		public Byte Legacy
		{
			get
			{
				return this._Legacy;
			}
		}

		public Byte Bob
		{
			get
			{
				return this._Bob;
			}
		}
#endregion
	}
}
