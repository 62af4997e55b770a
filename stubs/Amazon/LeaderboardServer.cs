// Stand-in for the game's leaderboard server: the save function and its DynamoDB tables, in memory, cleared for each test.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Amazon.DynamoDBv2.Model;
using UnityEngine;
using Item = System.Collections.Generic.Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>;

namespace Amazon {
	internal static class LeaderboardServer {
		internal const string SaveTopicArn = "arn:aws:sns:us-east-1:000000000000:leaderboards_lambda_save";
		// Records read per query answer, as DynamoDB's page limit.
		private const int PageSize = 4;

		internal static readonly string Families = new StreamReader (typeof(LeaderboardServer).Assembly.GetManifestResourceStream ("families.json")).ReadToEnd ();

		// Combined id (family-leaderboard) to user id to record.
		private static Dictionary<string, Dictionary<string, Item>> boards = new Dictionary<string, Dictionary<string, Item>> ();

		static LeaderboardServer () {
			EngineLoop.resetting += () => boards.Clear ();
		}

		// The save function: the record is the JSON under "default"; one record a user, the new score replacing the old.
		internal static void Save (string message) {
			JsonElement record = JsonDocument.Parse (JsonDocument.Parse (message).RootElement.GetProperty ("default").GetString ()).RootElement;
			string combinedId = record.GetProperty ("leaderboard_family").GetString () + "-" + record.GetProperty ("leaderboard_id").GetString ();
			string userId = record.GetProperty ("user_id").GetString ();
			string score = record.GetProperty ("score").GetInt32 ().ToString ();
			if (!boards.ContainsKey (combinedId)) {
				boards [combinedId] = new Dictionary<string, Item> ();
			}
			boards [combinedId] [userId] = new Item {
				{ "leaderboard_family_combined_id", new AttributeValue { S = combinedId } },
				{ "user_id", new AttributeValue { S = userId } },
				{ "user_name", new AttributeValue { S = record.GetProperty ("user_name").GetString () } },
				{ "provider", new AttributeValue { S = record.GetProperty ("provider").GetString () } },
				{ "score", new AttributeValue { N = score } },
				{ "is_deleted", new AttributeValue { N = "0" } }
			};
			Debug.Log ("[SNS] published: " + userId + " scores " + score + " on " + combinedId);
		}

		// One page of the combined id's records by score (ties by user id), after ExclusiveStartKey; the filter leaves out deleted
		// records and, where it lists user ids (:val1, :val2, ...), all others.
		internal static QueryResponse Query (QueryRequest request) {
			List<Item> records = new List<Item> ();
			Dictionary<string, Item> board;
			if (boards.TryGetValue (request.ExpressionAttributeValues [":v_cid"].S, out board)) {
				records.AddRange (board.Values);
			}
			records.Sort ((a, b) => {
				int byScore = int.Parse (a ["score"].N).CompareTo (int.Parse (b ["score"].N));
				return byScore != 0 ? (request.ScanIndexForward ? byScore : -byScore) : string.CompareOrdinal (a ["user_id"].S, b ["user_id"].S);
			});
			HashSet<string> users = new HashSet<string> ();
			foreach (KeyValuePair<string, AttributeValue> value in request.ExpressionAttributeValues) {
				if (value.Key.StartsWith (":val")) {
					users.Add (value.Value.S);
				}
			}
			int start = request.ExclusiveStartKey == null ? 0 : records.FindIndex (r => r ["user_id"].S == request.ExclusiveStartKey ["user_id"].S) + 1;
			int end = System.Math.Min (start + PageSize, records.Count);
			QueryResponse response = new QueryResponse ();
			for (int i = start; i < end; ++i) {
				if (records [i] ["is_deleted"].N != "1" && (users.Count == 0 || users.Contains (records [i] ["user_id"].S))) {
					response.Items.Add (records [i]);
				}
			}
			if (end < records.Count) {
				response.LastEvaluatedKey = new Item {
					{ "user_id", records [end - 1] ["user_id"] },
					{ "leaderboard_family_combined_id", records [end - 1] ["leaderboard_family_combined_id"] },
					{ "score", records [end - 1] ["score"] }
				};
			}
			return response;
		}
	}
}
