using System.Collections.Generic;
using System.Globalization;

namespace Tyrant.Utils
{
	public static class DataExtensions
	{
		/// <summary>
		/// Parses an integer (invariant culture, surrounding white space allowed). Null gives 0, as
		/// with Convert.ToInt32; other text that is not an integer throws FormatException, and a value
		/// outside the int range throws OverflowException.
		/// </summary>
		public static int ToInt(this string s)
		{
			if (s == null)
			{
				return 0;
			}
			return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A one-entry parameter set for analytics events, e.g. WithParamVal("cost", 5) gives
		/// { "cost": 5 }.
		/// </summary>
		public static Dictionary<string, object> WithParamVal(string name, int value)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add(name, value);
			return parameters;
		}
	}
}
