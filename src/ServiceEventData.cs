/*
 * Maps one event JSON object into its id, start and end times, and an ordered list of phases,
 * where each phase is a pair of its id and its start time; the JSON constructor simply calls Map.
 */
using System.Collections.Generic;
using DorvaDex.Data;
public class ServiceEventData : ServiceData {
	public const int TYPE_BRAWL = 1;
	public const int TYPE_RAID = 2;
	public const int TYPE_CONQUEST = 3;
	public const int TYPE_GUILDWAR = 4;
	
	public ServiceEventData () {}
	public ServiceEventData(JSONObject json):base() {
		Map(json);
	}
	public int EventID{get;private set;}
	public long EventEndTime{get;private set;}
	public long EventStartTime{get;private set;}
	public List<KeyValuePair<int,long>> phases{get;private set;}
	
	public override void Map(JSONObject json) {
		base.Map(json);
		EventID = JSONUtils.ToJSONInt(json,"event_id",-1);
		EventEndTime = JSONUtils.ToJSONLong(json,"end_time",0);
		EventStartTime = JSONUtils.ToJSONLong(json,"start_time",0);
		// A fresh list is made on every Map, so repeated calls don't append to old phases; entries
		// that fail JSONObject's bool test are skipped.
		phases = new List<KeyValuePair<int,long>>();
		if(json.HasField("phase")){
			foreach(JSONObject phase in json.GetField("phase").list){
				if(phase){
					phases.Add(new KeyValuePair<int, long>(JSONUtils.ToJSONInt(phase,"id",0),JSONUtils.ToJSONLong(phase,"start_time",0)));
				}
			}
		}
	}
}
