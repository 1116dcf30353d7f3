/*
 * Publishes the virtual remote's state to two vconf keys as strings. One is a JSON record of
 * layout, category and visibility. The other is the function OSD type. SetVirtualRemoteState does
 * its work on a new thread per call, chained through the static vconfSetThread. Category and
 * layout enums map to fixed strings, and unmapped layouts fall back to the enum member name.
 */
using System.Threading;
using System.Text.Json;
using Tizen.TV.System;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
	internal class TizenTVVConfSaver : IVConfSaver
	{
		public class VirtualRemoteState
		{
			public string name { get; set; }
			public string state { get; set; }
			public string type { get; set; }
		}

		private const string VConfKeyVirtualRemoteStates = "db/function-osd/virtualremote_states";
		private const string VConfKeyFunctionOSDType = "memory/function-osd/osd_type";

		private ILogger _logger;

		/// <summary>
		/// Static, so the write ordering in SetVirtualRemoteState holds across all instances, not
		/// just one.
		/// </summary>
		private static Thread vconfSetThread = null;

		public TizenTVVConfSaver(ILogger logger)
		{
			_logger = logger;
		}

		public void SetVirtualRemoteState(CategoryKind category, LayoutKind layout, bool visible)
		{
			// Serialization and the write run on a new thread each call, so the caller is never
			// blocked; each thread waits for the one before it, so writes land in call order.
			Thread previousThread = vconfSetThread;
			vconfSetThread = new Thread(() =>
			{
				previousThread?.Join();
				// Dropping the captured reference after Join keeps each finished thread from
				// holding the whole chain of earlier threads.
				previousThread = null;
				// Properties serialize in declaration order. For example, category NUMBER, layout
				// PIN and visible true give {"name":"NUM_PIN","state":"show","type":"number"}.
				string jsonString = JsonSerializer.Serialize(new VirtualRemoteState
				{
					name = LayoutKindToString(layout),	// name is layout kind
					type = CategoryKindToString(category),
					state = visible ? "show" : "hide"
				});
				_logger.Info($"{jsonString}");
				Vconf.SetString(VConfKeyVirtualRemoteStates, jsonString);
			});
			vconfSetThread?.Start();
		}


		/// <summary>
		/// MBRPLAYER_CONTROL maps to "playback" and SECURITY to "secret". Any category without a
		/// case falls through to "none".
		/// </summary>
		private string CategoryKindToString(CategoryKind category) {
			switch(category) 
			{
				case	CategoryKind.NUMBER:
				case	CategoryKind.MBRNUMBER:
					return "number";
				case	CategoryKind.TTX:
				case	CategoryKind.MBRTTX:
					return "option";
				case	CategoryKind.QTT_ONE_TOUCH:
				case	CategoryKind.QTT_SELECTION:
					return "color";
				case	CategoryKind.MBRPLAYER_CONTROL:
					return "playback";
				case	CategoryKind.SECURITY:
					return "secret";
				case	CategoryKind.NONE:
					return "none";
			}
			return "none";
		}

		private string LayoutKindToString(LayoutKind layout) {
			switch (layout) {
				case	LayoutKind.IP1:
				case	LayoutKind.IP1_1:
					return "NUM_IP";
				case	LayoutKind.ZIP:
				case	LayoutKind.ZIP_1:
					return "NUM_ZIP";
				case	LayoutKind.PIN:
				case	LayoutKind.PIN_1:
					return "NUM_PIN";
				case	LayoutKind.SPIN:
				case	LayoutKind.SPIN_PIP:
				case	LayoutKind.SPIN_PIP_1:
				case	LayoutKind.SPIN_POP:
				case	LayoutKind.SPIN_POP_1:
				case	LayoutKind.SPIN_NOSIGNAL:
					return "NUM_SPIN";
				case	LayoutKind.ZAPPING_MAIN_TV:
				case	LayoutKind.ZAPPING_MAIN_ANTENNA:
					return "TV_ZAPPING";
				case	LayoutKind.TTX_MAIN_TV:
				case	LayoutKind.TTX_MAIN_ANTENNA:
					return "TV_TTX";
				case	LayoutKind.MBRNUM_MAIN_DTV:
				case	LayoutKind.MBRNUM_MAIN_ATV:
					return "MBR_NUM_DEFAULT";
				case	LayoutKind.NUM_MAIN_DTV:
				case	LayoutKind.NUM_MAIN_ATV:
					return "NUM_DEFAULT";
				case	LayoutKind.NUM_MAIN_DTV_TTX:
				case	LayoutKind.NUM_MAIN_ATV_TTX:
					return "NUM_DEFAULT_TTX";
				case	LayoutKind.NUM_TTX_WEBAPP:
				case	LayoutKind.TTX_NUM_WEBAPP:
					return "NUM_WEB";
				default:
					// An unlisted layout is written as its enum member name rather than a fixed
					// string.
					return $"{layout}";
			}
		}

		/// <summary>
		/// Runs synchronously on the caller's thread. Its mapping differs from
		/// CategoryKindToString: SECURITY gives "secure", and MBRPLAYER_CONTROL logs an error and
		/// gives "none".
		/// </summary>
		public void SetFunctionOSDType(CategoryKind category)
		{
			var type = VConfKeyFunctionOSDType;
			string value = "none";
			switch(category) {
				case	CategoryKind.NUMBER:
				case	CategoryKind.MBRNUMBER:
					value = "number";
					break;
				case	CategoryKind.TTX:
				case	CategoryKind.MBRTTX:
					value = "option";
					break;
				case	CategoryKind.QTT_ONE_TOUCH:
				case	CategoryKind.QTT_SELECTION:
					value = "color";
					break;
				case	CategoryKind.SECURITY:
					value = "secure";
					break;
				default:
					_logger.Error($"{category}");
					value = "none";
					break;
			}
			_logger.Info("set " + type + "=" + value);
			Vconf.SetString(type, value);
		}
	}
}
