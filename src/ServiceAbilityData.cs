/*
 * Maps an ability's JSON record into privately set properties. The JSON constructor delegates to
 * Map, which runs the base ServiceData mapping first and then reads id, name, desc, picture,
 * asset_bundle and cost.
 */
using DorvaDex.Data;

public class ServiceAbilityData : ServiceData {
    public ServiceAbilityData() {
    }

    public ServiceAbilityData(JSONObject json) {
        this.Map(json);
    }

    public int id { get; private set; }

    public string name { get; private set; }

    public string desc { get; private set; }

    public string picture { get; private set; }

    public int bundleID { get; private set; }

    public int cost { get; private set; }

    public override void Map(JSONObject json) {
        base.Map(json);
        this.id = json.ToJSONInt("id");
        this.name = json.ToJSONString("name");
        this.desc = json.ToJSONString("desc");
        this.picture = json.ToJSONString("picture");
        this.bundleID = json.ToJSONInt("asset_bundle");
        this.cost = json.ToJSONInt("cost");
    }
}
