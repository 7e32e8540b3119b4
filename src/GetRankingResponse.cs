/*
 * Parses one of two shapes. One is a brawl leaderboard, with the current one preferred over the
 * previous. The other is a regular board with ranking types, rankings and my_rank. Brawl replies
 * return early, so the board fields, including Rankings and MyRank, stay null for them.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetRankingResponse : GameServiceResponse {
  public string RankBoard { get; set; }
  public string RankType { get; set; }
	public string RankPeriod { get; set; }
  public List<ServiceRankingTypeData> RankingTypes { get; set; }
  public List<ServiceRankingData> Rankings { get; set; }
  public ServiceRankingData MyRank { get; set; }

	public List<ServicePvpRankData> brawlRankings { get; set; }

  /// <summary>
  /// Only this constructor gives Rankings and MyRank non-null defaults; the JSON constructor does
  /// not call it.
  /// </summary>
  public GetRankingResponse() {
    Rankings = new List<ServiceRankingData>();
    MyRank = new ServiceRankingData();
  }

  public GetRankingResponse(JSONObject json) : base(json) {
		if (json.HasField ("brawl_leaderboard")) {
			brawlRankings = json.ToJSONList<ServicePvpRankData> ("brawl_leaderboard");
			return;
		} else if (json.HasField ("previous_brawl_leaderboard")) {
			brawlRankings = json.ToJSONList<ServicePvpRankData> ("previous_brawl_leaderboard");
			return;
		} else {

			RankBoard = JSONUtils.ToJSONString (json, "rank_board");

			RankType = JSONUtils.ToJSONString (json, "rank_type");
			RankPeriod = JSONUtils.ToJSONString (json, "rank_period");
			RankingTypes = json.ToJSONList<ServiceRankingTypeData> ("ranking_types");
			Rankings = new List<ServiceRankingData> ();
			if (json.HasField ("rankings")) {
				foreach (JSONObject item in json.GetField("rankings").list) {
					// Each ranking needs RankingTypes, so the types must be read before the
					// rankings and my_rank.
					Rankings.Add (new ServiceRankingData (item, RankingTypes));
				}
			}
			MyRank = new ServiceRankingData (json.GetField ("my_rank"), RankingTypes);

		}
  }

  public override string ToString() {
    return string.Format("[GetRankingResponse: RankType={0}, Rankings={1}, MyRank={2}]", RankType, Rankings, MyRank);
  }
}
