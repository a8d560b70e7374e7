using System;

namespace SynoNix
{
	public static class EnumHelper
	{
		/// <summary>
		/// The member of that name, or the enum's default (0) for an unknown name.
		/// </summary>
		public static T ParseEnum<T>(string value) where T : struct
		{
			T result;
			if (Enum.TryParse<T>(value, out result))
			{
				return result;
			}
			return default(T);
		}
	}
}
