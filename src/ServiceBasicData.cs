/*
 * Parses the common envelope of a server response: timestamp, version, result flag, result
 * messages and warnings. Map also pushes the daily bonus day count and bonus time into
 * Managers.Reward instead of keeping them here. The two string properties join the messages or the
 * warning texts into one string each.
 */
using System;
using System.Text;
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceBasicData : ServiceData {

	public ServiceBasicData() {}

	public ServiceBasicData(JSONObject json)
	{
		Map(json);
	}

	public string TimeStamp { get; set; }
	public string Version { get; set; }
	public bool Result { get; set; }
	public List<string> ResultMessages { get; set; }
	public List<ServiceWarningData> Warnings { get; set; }
	public bool DailyBonus { get; set; }
	public int DailyBonusConsecutiveDays { get; set; }
	public long DailyBonusTime { get; set; }

	/// <summary>
	/// Messages are joined with no separator, so ["Not", "enough"] reads as "Notenough"; a null or
	/// empty list gives an empty string.
	/// </summary>
	public string ResultMessage {
		get {
			if (ResultMessages == null || ResultMessages.Count == 0) return string.Empty;
			var sb = new StringBuilder();
			foreach(var item in ResultMessages) sb.Append(item);
			return sb.ToString();
		}
	}

	public string AllWarnings { 
		get { 
			if (Warnings == null || Warnings.Count == 0) return string.Empty;
			var sb = new StringBuilder();
			foreach(var item in Warnings) sb.Append(item.Message);
			return sb.ToString();
		}
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);
		TimeStamp = json.ToJSONString ("time");
		Version = json.ToJSONString ("version");
		// A response without a result key counts as success.
		Result = json.ToJSONBool("result", true);
		ResultMessages = json.ToJSONStringList ("result_message");
	
		if(json.HasField("daily_bonus"))
		{
			Managers.Reward.DailyBonusConsecutiveDays = json.ToJSONInt ("daily_bonus");
		}

		if(json.HasField("daily_bonus_time"))
		{
			Managers.Reward.setBonusTime(json.ToJSONLong("daily_bonus_time"));
		}


		// A response carrying invalid_credentials overwrites Version with a marker string, so that
		// flag is seen through Version.
		if(json.HasField("invalid_credentials")){
			this.Version = "INVALID CREDENTIALS";
		}

		// Warnings is rebuilt on every Map, so after Map it is an empty list, not null, when the
		// warnings key is absent.
		Warnings = new List<ServiceWarningData> ();
		if (json.HasField ("warnings")) {
			foreach(var jsonWarn in json.GetField("warnings").list) {
				Warnings.Add (new ServiceWarningData (jsonWarn));
			}
		}
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceBasicData: TimeStamp={0}, Version={1}, Result={2}, ResultMessages={3}, Warnings={4}, DailyBonus={5}, AllWarnings={6}, ResultMessage={7}]", TimeStamp, Version, Result, ResultMessages, Warnings, DailyBonus, AllWarnings, ResultMessage);
	}
}
