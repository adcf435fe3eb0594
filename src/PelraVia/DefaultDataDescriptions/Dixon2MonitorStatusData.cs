/*
 * Registers data sources for two channels' peak status values in a BSON document. For each channel
 * it builds one block address, then sets one element per field under the given prefix, pairing
 * that address with an expression that selects the field from the PeakVue status block.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using DravaRia.AtgCommunication;
using PeakVueStatus = PelraVia.GeneratedCode.StatusDataPeakVue;
using BsonParser;
using PelraVia.GeneratedCode;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

namespace PelraVia.DefaultDataDescriptions
{
	public partial class Dixon2MonitorStatusData
	{
		/// <summary>
		/// pathPrefix is prepended with no separator, so "Root." yields
		/// "Root.Developer.Status.PeakVueChannel1.CurrTime.DS".
		/// </summary>
		public static void AddStatusDataPeakVueCh1AndCh2(BsonDocument doc, string pathPrefix = "")
		{
			// All three channel 1 elements share this address.
			var blockAddress = new BlockAddress(37, 1, 0);
			// CurrTime is selected as int and the other two fields as float; each cast gives the
			// lambda a matching expression-tree type.
			doc.SetElement
				(
					pathPrefix + $"Developer.Status.PeakVueChannel1.CurrTime.DS",
					BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (Expression<Func<PeakVueStatus, int>>)(blk => blk._CurrTime), (ushort?)null, (uint?)null)
				);
			doc.SetElement
				(
					pathPrefix + $"Developer.Status.PeakVueChannel1.Peak2Peak.DS",
					BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (Expression<Func<PeakVueStatus, float>>)(blk => blk._Peak2Peak), (ushort?)null, (uint?)null)
				);
			doc.SetElement
				(
					pathPrefix + $"Developer.Status.PeakVueChannel1.Zero2Peak.DS",
					BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (Expression<Func<PeakVueStatus, float>>)(blk => blk._Zero2Peak), (ushort?)null, (uint?)null)
				);

			// Only the middle value changes, so channel 2 reads the same three fields from a
			// different block.
			blockAddress = new BlockAddress(37, 2, 0);
			doc.SetElement
				(
					pathPrefix + $"Developer.Status.PeakVueChannel2.CurrTime.DS",
					BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (Expression<Func<PeakVueStatus, int>>)(blk => blk._CurrTime), (ushort?)null, (uint?)null)
				);
			doc.SetElement
				(
					pathPrefix + $"Developer.Status.PeakVueChannel2.Peak2Peak.DS",
					BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (Expression<Func<PeakVueStatus, float>>)(blk => blk._Peak2Peak), (ushort?)null, (uint?)null)
				);
			doc.SetElement
				(
					pathPrefix + $"Developer.Status.PeakVueChannel2.Zero2Peak.DS",
					BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (Expression<Func<PeakVueStatus, float>>)(blk => blk._Zero2Peak), (ushort?)null, (uint?)null)
				);

		}

	}
}
