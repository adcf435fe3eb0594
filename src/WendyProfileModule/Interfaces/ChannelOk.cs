/*
 * Plain holder for the five block addresses behind IChannelOk: the channel's ok, not-ok and
 * delayed states and the global card warning. The setters raise no change notifications, and each
 * address stays null until it is assigned.
 */
using DravaRia.AtgCommunication;
using WendyProfileModule.Interfaces;

namespace WendyProfileModule.Interfaces
{
	public class ChannelOk : IChannelOk
	{
		private BlockAddress _channelNotOkSource;
		private BlockAddress _channelDelayedNotOkSource;
		private BlockAddress _channelOkSource;
		private BlockAddress _channelDelayedOkSource;
		private BlockAddress _globalCardWarning;

		public BlockAddress ChannelNotOkSource
		{
			get { return _channelNotOkSource; }
			set { _channelNotOkSource = value; }
		}

		public BlockAddress ChannelDelayedNotOkSource
		{
			get { return _channelDelayedNotOkSource; }
			set { _channelDelayedNotOkSource = value; }
		}

		public BlockAddress ChannelOkSource
		{
			get { return _channelOkSource; }
			set { _channelOkSource = value; }
		}

		public BlockAddress ChannelDelayedOkSource
		{
			get { return _channelDelayedOkSource; }
			set { _channelDelayedOkSource = value; }
		}

		public BlockAddress GlobalCardWarning
		{
			get { return _globalCardWarning; }
			set { _globalCardWarning = value; }
		}
	}

}
