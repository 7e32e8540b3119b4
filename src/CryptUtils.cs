public static class CryptUtils
{
	/// <summary>
	/// MD5 of input as 32 lowercase hex digits, as FormatUtils computes it.
	/// </summary>
	public static string GetMd5Hash(string input)
	{
		return FormatUtils.CalculateMD5Hash(input);
	}
}
