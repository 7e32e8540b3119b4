/*
 * Turns one event-banner JSON object into read-only timing, picture, screen and store fields. The
 * JSON constructor and any later Map call go through the same override, which runs base.Map first
 * and then reads each key, passing 0 or an empty string as the fallback.
 */
using DorvaDex.Data;

public class ServiceEventBannerData : ServiceData{
	public ServiceEventBannerData(){

	}
	public ServiceEventBannerData(JSONObject json):base(){
		Map(json);
	}
	public long EventEndTime{get;private set;}
	public long EventStartTime{get;private set;}
	public string EventBanner{get;private set;}
	public string LocalPicture{get;private set;}
	public int EventScreen{get;private set;}
	public int StoreItemID{get;private set;}
	public string StoreBundle{get;private set;}
	public string WebPictureURL{get;private set;}
	public string StoreBannerURL{get;private set;}
	
	public override void Map(JSONObject json){
		base.Map(json);
		EventEndTime = JSONUtils.ToJSONLong(json,"end_time",0);
		EventStartTime = JSONUtils.ToJSONLong(json,"start_time",0);
		// EventBanner takes the web_picture key, whereas WebPictureURL below reads the separate
		// web_picture_url key.
		EventBanner = JSONUtils.ToJSONString(json,"web_picture",string.Empty);
		LocalPicture = JSONUtils.ToJSONString(json,"picture",string.Empty);
		EventScreen = JSONUtils.ToJSONInt(json,"screen",0);
		StoreItemID = JSONUtils.ToJSONInt(json,"item_id",0);
		StoreBundle = JSONUtils.ToJSONString(json,"bundle_id",string.Empty);
		WebPictureURL = JSONUtils.ToJSONString(json,"web_picture_url",string.Empty);
		StoreBannerURL = JSONUtils.ToJSONString(json,"store_banner_url",string.Empty);
	}
}
