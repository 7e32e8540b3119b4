/*
 * Turns second counts into display strings at four levels of detail, hashes strings to lowercase
 * hex MD5, and counts card ids into a brace-wrapped map of quoted ids to quoted counts. Each time
 * formatter splits the value the same way, with floor division and remainder; negative input
 * returns a fixed zero string, checked only after the split.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class FormatUtils
{
	/// <summary>
	/// Pads each part below 10 with one leading zero, and hours above 99 print in full. Example:
	/// 3725 gives hours 1, minutes 2, seconds 5, so "01:02:05"; 125 gives "02:05", or "00:02:05"
	/// with forceHours.
	/// </summary>
	public static string TimeDigital(long time, bool forceHours = false)
	{
		double seconds = (double)time;

		int secondsPerHour = 3600;
		double hours = Math.Floor(seconds / (double)secondsPerHour);
		seconds %= (double)secondsPerHour;

		int secondsPerMinute = 60;
		double minutes = Math.Floor(seconds / (double)secondsPerMinute);
		seconds %= (double)secondsPerMinute;

		string hoursText = (hours >= 10.0) ? (string.Empty + hours) : ("0" + hours);
		string minutesText = (minutes >= 10.0) ? (string.Empty + minutes) : ("0" + minutes);
		string secondsText = (seconds >= 10.0) ? (string.Empty + seconds) : ("0" + seconds);

		if (time < 0L)
		{
			return "00:00";
		}
		if (hours > 0.0 || forceHours)
		{
			return hoursText + ":" + minutesText + ":" + secondsText;
		}
		return minutesText + ":" + secondsText;
	}

	/// <summary>
	/// Leaves out only the leading zero units: 90061 is 1 day, 1 hour, 1 minute and 1 second, so
	/// "1d, 1h, 1m, 1s", while 3600 gives "1h, 0m, 0s".
	/// </summary>
	public static string TimeFull(long time)
	{
		double seconds = (double)time;

		int secondsPerDay = 86400;
		double days = Math.Floor(seconds / (double)secondsPerDay);
		seconds %= (double)secondsPerDay;

		int secondsPerHour = 3600;
		double hours = Math.Floor(seconds / (double)secondsPerHour);
		seconds %= (double)secondsPerHour;

		int secondsPerMinute = 60;
		double minutes = Math.Floor(seconds / (double)secondsPerMinute);
		seconds %= (double)secondsPerMinute;

		if (time < 0L)
		{
			return "0s";
		}
		if (days > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				days,
				"d, ",
				hours,
				"h, ",
				minutes,
				"m, ",
				seconds,
				"s"
			});
		}
		if (hours > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				hours,
				"h, ",
				minutes,
				"m, ",
				seconds,
				"s"
			});
		}
		if (minutes > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				minutes,
				"m, ",
				seconds,
				"s"
			});
		}
		return string.Concat(new object[]
		{
			string.Empty,
			seconds,
			"s"
		});
	}

	/// <summary>
	/// Keeps two units, starting from the largest nonzero one: 90061 gives "1d, 1h", 3725 gives
	/// "1h, 2m" and 125 gives "2m, 5s".
	/// </summary>
	public static string TimeConcise(long time)
	{
		double seconds = (double)time;

		int secondsPerDay = 86400;
		double days = Math.Floor(seconds / (double)secondsPerDay);
		seconds %= (double)secondsPerDay;

		int secondsPerHour = 3600;
		double hours = Math.Floor(seconds / (double)secondsPerHour);
		seconds %= (double)secondsPerHour;

		int secondsPerMinute = 60;
		double minutes = Math.Floor(seconds / (double)secondsPerMinute);
		seconds %= (double)secondsPerMinute;

		if (time < 0L)
		{
			return "0s";
		}
		if (days > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				days,
				"d, ",
				hours,
				"h"
			});
		}
		if (hours > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				hours,
				"h, ",
				minutes,
				"m"
			});
		}
		if (minutes > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				minutes,
				"m, ",
				seconds,
				"s"
			});
		}
		return string.Concat(new object[]
		{
			string.Empty,
			seconds,
			"s"
		});
	}

	/// <summary>
	/// Shows only the largest nonzero unit, rounded down: 7199 gives "1h", and anything under 60
	/// seconds, zero included, gives "under 1m".
	/// </summary>
	public static string TimeBallpark(long time)
	{
		double seconds = (double)time;

		int secondsPerDay = 86400;
		double days = Math.Floor(seconds / (double)secondsPerDay);
		seconds %= (double)secondsPerDay;

		int secondsPerHour = 3600;
		double hours = Math.Floor(seconds / (double)secondsPerHour);
		seconds %= (double)secondsPerHour;

		int secondsPerMinute = 60;
		double minutes = Math.Floor(seconds / (double)secondsPerMinute);
		seconds %= (double)secondsPerMinute;

		if (time < 0L)
		{
			return "0s";
		}
		if (days > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				days,
				"d"
			});
		}
		if (hours > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				hours,
				"h"
			});
		}
		if (minutes > 0.0)
		{
			return string.Concat(new object[]
			{
				string.Empty,
				minutes,
				"m"
			});
		}
		return "under 1m";
	}

	public static string CalculateMD5Hash(string input)
	{
		// step 1, calculate MD5 hash from input
		MD5 md5 = new MD5CryptoServiceProvider();
		// The bytes hashed, and so the hash of non-ASCII input, follow the runtime's default
		// encoding.
		byte[] inputBytes = Encoding.Default.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);

		// step 2, convert byte array to hex string
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// "x2" writes each byte as two lowercase hex digits, so the 16-byte hash becomes 32
			// characters.
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Duplicates are counted rather than repeated: [5, 7, 5] gives {"5":"2","7":"1"}, though
	/// Hashtable enumeration order is not defined, so the entries may come out in another order.
	/// </summary>
	public static string DeckStringFromCardList(List<int> cards)
	{
		Hashtable cardCounts = new Hashtable();

		foreach (int id in cards)
		{
			string idString = "\"" + id + "\"";
			if (!cardCounts.ContainsKey(idString))
			{
				cardCounts.Add(idString, 0);
			}
			cardCounts[idString] = (int)cardCounts[idString] + 1;
		}

		string decklist = "{";
		foreach (DictionaryEntry de in cardCounts)
		{
			decklist += de.Key + ":\"" + de.Value + "\",";
		}

		// Drops the comma after the last entry; an empty list has none, so it yields "{}".
		if (decklist.EndsWith(","))
		{
			decklist = decklist.Substring(0, decklist.Length - 1);
		}

		decklist += "}";
		return decklist;
	}
}
