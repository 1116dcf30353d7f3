/*
 * Holds ANSI escape sequences that set the terminal text color; RESET restores the default
 * attributes.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
	public class FontColor
	{
		public const String RESET = "\x1B[0m";
		public const String RED = "\x1B[031m";
		public const String GREEN = "\x1B[032m";
		public const String YELLOW = "\x1B[033m";
		public const String BLUE = "\x1B[034m";
		public const String PURPLE = "\x1B[035m";
		public const String CYAN = "\x1B[036m";
		public const String GRAY = "\x1B[037m";
	}
}
