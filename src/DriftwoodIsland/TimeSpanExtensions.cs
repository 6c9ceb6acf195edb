using System;
using System.Collections.Generic;

namespace DriftwoodIsland
{
	public static class TimeSpanExtensions
	{
		/// <summary>
		/// A countdown from the largest unit that is not zero: three units with detailed (e.g.
		/// "4h 12m 5s"), otherwise two (e.g. "2d 4h"); dropZero leaves out units that are zero. A
		/// span below one second, or a negative one, shows "0s".
		/// </summary>
		public static string ToString(this TimeSpan span, bool detailed, bool dropZero)
		{
			if (span < TimeSpan.Zero)
			{
				span = TimeSpan.Zero;
			}

			int[] values = { span.Days, span.Hours, span.Minutes, span.Seconds };
			string[] units = { "d", "h", "m", "s" };

			int first = 0;
			while (first < values.Length - 1 && values[first] == 0)
			{
				first++;
			}

			int last = Math.Min(values.Length, first + (detailed ? 3 : 2));
			List<string> parts = new List<string>();
			for (int i = first; i < last; i++)
			{
				if (!dropZero || values[i] != 0 || (parts.Count == 0 && i == last - 1))
				{
					parts.Add(values[i] + units[i]);
				}
			}
			return string.Join(" ", parts);
		}
	}
}
