/*
 * Keeps a process-wide static list of error records that callers add to, drain and restore, and
 * renders that list as JSON. ReportError appends one record. PopErrors returns a copy and empties
 * the list, and PushErrors appends records back. JSONString only reads the list and never clears
 * it.
 */
using System.Collections.Generic;
using System.Collections;
using DorvaDex.Data;

namespace DorvaDex
{
	public class ErrorReporting 
	{
		private static List<ErrorData> reportedErrors = new List<ErrorData>();

		public class Code
		{
			public const int UNKNOWN = 0;
			public const int ASSET_BUNDLE_ERROR =1;
			public const int NETWORK_ERROR = 2;
		}
		private struct ErrorData
		{
			public int code;
			public int intData;
			public string stringData;
			public override string ToString ()
			{
				// Braces are doubled to escape string.Format; stringData is written as an escaped
				// JSON string.
				return string.Format("{{\"code\":{0},\"intData\":{1},\"stringData\":{2}}}", code, intData, new JSONObject(JSONObject.Type.STRING) { str = stringData });
			}
		}
		public static void ReportError(int code, int intData, string stringData)
		{
			reportedErrors.Add(new ErrorData() { code = code, intData = intData, stringData = stringData});
		}
		public static bool HasErrors
		{
			get
			{
				return reportedErrors.Count>0;
			}
		}
		/// <summary>
		/// The copy comes back as a non-generic IList of the private ErrorData struct, so callers
		/// can only hold it or hand it back to PushErrors.
		/// </summary>
		public static IList PopErrors()
		{
			List<ErrorData> res = new List<ErrorData>();
			res.AddRange(reportedErrors);
			reportedErrors.Clear();
			return res;
		}
		public static void PushErrors(IList errors)
		{
			// The foreach unboxes each element to ErrorData, so any other element type throws
			// InvalidCastException.
			foreach(ErrorData error in errors)
				reportedErrors.Add(error);
		}

		public static string JSONString()
		{
			string[] strings = new string[reportedErrors.Count];
			for(int i=0; i<reportedErrors.Count; i++)
				strings[i] = reportedErrors[i].ToString();
			// Two records give "[{...},{...}]", and an empty list gives "[]".
			string res = string.Format("[{0}]", string.Join(",",strings));
			return res;
		}
	}
}
