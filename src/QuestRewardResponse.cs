/*
 * Holds the quest message returned by a quest-reward call; Map fills it from JSON and can be
 * called again to overwrite it.
 */
using DorvaDex.Data;


public class QuestRewardResponse : APIResponse {
    public QuestRewardResponse() {
        this.QuestMessage = string.Empty;
    }

    public QuestRewardResponse(JSONObject json)
        : base(json) {
        this.Map(json);
    }

    public string QuestMessage { get; private set; }

    public void Map(JSONObject json) {
        this.QuestMessage = json.ToJSONString("quest_message");
    }

    public override string ToString() {
        return string.Format("[QuestRewardResponse: Message={0}]",
                             this.QuestMessage);
    }
}
