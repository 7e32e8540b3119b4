/*
 * Probes a URL with a HEAD request and a five-second timeout, and returns true only if a response
 * comes back; any exception from GetResponse yields false.
 */
using System.Net;
using System.Security.Cryptography;

namespace Tyrant.Utils
{
	public static class NetworkingUtil  {
		
		public static bool IsConnectionToServerOk(string testUrl)
		{
            WebRequest request = WebRequest.Create(testUrl);
			request.Method = "HEAD";
			request.Timeout = 5000;

			WebResponse response = null;
			try
			{
				response = request.GetResponse();
			}
			catch
			{
				response = null;
			}

			if (response != null)
			{
				response.Close();
				return true;
			}
			return false;
		}
	}
}
