/*
 * Pairs one RudHeader with a list of RudSample records as block type 54, and both parts are marked
 * for the byte stream. initVars builds the header and asks ArrayHelper for 300 sample slots before
 * any InitCustomCode runs.
 */
using System;
using System.Reflection;
using DravaRia;
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;


namespace PelraVia.GeneratedCode {
	[I18N("PelraVia")]
	[BlockType(54)]
	public partial class RudData : AbstractBlock, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public RudHeader _Header;
		
		[IncludeInStream()]public RudSample[] _RudSample;

		/// <summary>
		/// PelraVia.GeneratedCode.RudData. 
		/// </summary>
		public RudData()
		{
			initVars();
			var m = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (m != null)
			{
				m.Invoke(this, null);
			}
		}
        void initVars()
        {
			_Header = new RudHeader();
			// The count of 300 is fixed here and does not depend on the header's Nofdata field;
			// assigning a new array through Rudsample changes that length.
			_RudSample = ArrayHelper.InitArray<RudSample>(300);
        }
		protected void CheckMarks() { }



		/// <summary>
		/// Rudheader_
		/// </summary>
		public RudHeader Header
		{
			get { return _Header; }
			set { _Header = value; }
		}
		/// <summary>
		/// List_
		/// </summary>
		public RudSample[] Rudsample
		{
			get { return _RudSample; }
			set { _RudSample = value; }
		}


	}
}
