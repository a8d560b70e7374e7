using System;

namespace SynoNix
{
	public static class StringHelper
	{
		/// <summary>
		/// string.Format that returns the format unchanged when it does not fit the arguments (a
		/// localization text with a wrong or missing placeholder).
		/// </summary>
		public static string SafeFormat(string format, params object[] args)
		{
			try
			{
				return string.Format(format, args);
			}
			catch (FormatException)
			{
				return format;
			}
		}
	}
}
