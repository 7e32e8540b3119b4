using System;
using System.Collections.Generic;

namespace DorvaDex
{
	public partial class LogHelper
	{
		/// <summary>
		/// The level last set for each channel type.
		/// </summary>
		public static Dictionary<Type, LogLevel> ChannelLevels = new Dictionary<Type, LogLevel>();

		public static void ChannelLogLevel(Type channel, LogLevel level)
		{
			ChannelLevels[channel] = level;
		}
	}
}
