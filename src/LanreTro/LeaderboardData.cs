/*
 * Maps a leaderboard JSON reply onto typed objects with LitJson and returns its entries, each
 * holding a name, a score and a rank.
 */
using LitJson;

namespace LanreTro
{
	public class LeaderboardData 
	{
		class LeaderboardDataJson{
			public string action;
			public BodyElement body;

			/// <summary>
			/// Returns the same array as LeaderboardData.GetEntries, read from the parsed body.
			/// </summary>
			public LeaderboardDataItem[] GetEntries(){
				return body.entries;
			}
		}
		class BodyElement{
			public bool isOK;
			public string screenId;
			public string message;
			public LeaderboardDataItem[] entries;
		}

		private LeaderboardDataJson existingCollection;

		public LeaderboardData (string jsonString)
		{
			existingCollection = JsonMapper.ToObject <LeaderboardDataJson> (jsonString);
		}
		
		public LeaderboardDataItem[] GetEntries(){
			return existingCollection.body.entries;
		}
	}

	public class LeaderboardDataItem
	{
		public string name;
		public int score;
		public int rank;
	}
}
