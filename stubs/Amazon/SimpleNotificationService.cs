// Stand-in for the AWS Mobile SDK for Unity's SNS client, answering from the in-memory leaderboard server.
using System;
using System.Collections.Generic;
using System.Net;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.SimpleNotificationService.Model;
using UnityEngine;

namespace Amazon.SimpleNotificationService {
	public class AmazonSimpleNotificationServiceConfig {
		public RegionEndpoint RegionEndpoint { get; set; }
		public TimeSpan Timeout { get; set; }
		public TimeSpan ReadWriteTimeout { get; set; }
		public int MaxErrorRetry { get; set; }
	}

	public class AmazonSimpleNotificationServiceClient {
		/// <summary>
		/// Credentials, timeouts and retries are ignored, and answers arrive on a later frame.
		/// </summary>
		public AmazonSimpleNotificationServiceClient (CognitoAWSCredentials credentials, AmazonSimpleNotificationServiceConfig config) {
		}

		public void ListTopicsAsync (ListTopicsRequest request, AmazonServiceCallback<ListTopicsRequest, ListTopicsResponse> callback) {
			UnityInitializer.Deliver (() => {
				ListTopicsResponse response = new ListTopicsResponse ();
				// Always exactly the save topic; NextToken is ignored and never set.
				response.Topics.Add (new Topic { TopicArn = LeaderboardServer.SaveTopicArn });
				Debug.Log ("[SNS] lists " + response.Topics.Count + " topic(s)");
				callback (new AmazonServiceResult<ListTopicsRequest, ListTopicsResponse> (request, response, null));
			});
		}

		// The save topic runs the save function; any other topic is an error.
		public void PublishAsync (PublishRequest request, AmazonServiceCallback<PublishRequest, PublishResponse> callback) {
			UnityInitializer.Deliver (() => {
				if (request.TopicArn != LeaderboardServer.SaveTopicArn) {
					Debug.Log ("[SNS] no topic " + request.TopicArn);
					AmazonServiceException error = new AmazonServiceException ("Topic does not exist", "NotFound", HttpStatusCode.NotFound);
					callback (new AmazonServiceResult<PublishRequest, PublishResponse> (request, null, error));
					return;
				}
				// The message is always read as JSON with a "default" entry, whatever
				// MessageStructure says; other messages make Save throw instead of the callback
				// getting an error.
				LeaderboardServer.Save (request.Message);
				PublishResponse response = new PublishResponse { HttpStatusCode = HttpStatusCode.OK, MessageId = Guid.NewGuid ().ToString () };
				callback (new AmazonServiceResult<PublishRequest, PublishResponse> (request, response, null));
			});
		}
	}
}

namespace Amazon.SimpleNotificationService.Model {
	public class Topic {
		public string TopicArn { get; set; }
	}

	public class ListTopicsRequest {
		public string NextToken { get; set; }
	}

	public class ListTopicsResponse {
		public List<Topic> Topics { get; set; } = new List<Topic> ();
		public string NextToken { get; set; }
	}

	public class PublishRequest {
		public string TopicArn { get; set; }
		public string Message { get; set; }
		public string MessageStructure { get; set; }
	}

	public class PublishResponse {
		public HttpStatusCode HttpStatusCode { get; set; }
		public string MessageId { get; set; }
	}
}
