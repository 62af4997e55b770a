// Stand-in for the AWS Mobile SDK for Unity's DynamoDB client, answering from the in-memory leaderboard server.
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.DynamoDBv2 {
	public class AmazonDynamoDBClient {
		/// <summary>
		/// Credentials and region are ignored; unlike the real client, nothing goes over the
		/// network.
		/// </summary>
		public AmazonDynamoDBClient (CognitoAWSCredentials credentials, RegionEndpoint region) {
		}

		// The games table: the game's item holds its leaderboard families.
		public void GetItemAsync (GetItemRequest request, AmazonServiceCallback<GetItemRequest, GetItemResponse> callback) {
			// Any table and key get an item with the asked game_id and the server's families; real
			// DynamoDB leaves Item unset for a missing key.
			UnityInitializer.Deliver (() => {
				Debug.Log ("[DynamoDB] get item from " + request.TableName);
				GetItemResponse response = new GetItemResponse ();
				response.Item = new Dictionary<string, AttributeValue> {
					{ "game_id", request.Key ["game_id"] },
					{ "families", new AttributeValue { S = LeaderboardServer.Families } }
				};
				callback (new AmazonServiceResult<GetItemRequest, GetItemResponse> (request, response, null));
			});
		}

		public void QueryAsync (QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback) {
			UnityInitializer.Deliver (() => {
				// Only ":v_cid" and the ":val" values are read; KeyConditionExpression,
				// FilterExpression and IndexName are ignored rather than evaluated.
				QueryResponse response = LeaderboardServer.Query (request);
				Debug.Log ("[DynamoDB] query " + request.ExpressionAttributeValues [":v_cid"].S + " answers " + response.Items.Count + " items" + (response.LastEvaluatedKey != null ? ", more follow" : ""));
				callback (new AmazonServiceResult<QueryRequest, QueryResponse> (request, response, null));
			});
		}
	}
}

namespace Amazon.DynamoDBv2.Model {
	public class AttributeValue {
		public string S { get; set; }
		public string N { get; set; }
	}

	public class GetItemRequest {
		public string TableName { get; set; }
		public Dictionary<string, AttributeValue> Key { get; set; }
	}

	public class GetItemResponse {
		public Dictionary<string, AttributeValue> Item { get; set; }

		public bool IsItemSet {
			get { return Item != null; }
		}
	}

	public class QueryRequest {
		public string TableName { get; set; }
		public string IndexName { get; set; }
		public string KeyConditionExpression { get; set; }
		public bool ScanIndexForward { get; set; }
		public string FilterExpression { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
		public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; }
	}

	public class QueryResponse {
		public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>> ();
		public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; }
	}
}
