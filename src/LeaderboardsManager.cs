/*
 * Manages a game's online leaderboards from a Unity object, working through Cognito credentials in
 * us-east-1. Scores are submitted by publishing to an SNS topic, and ranked pages are read from
 * DynamoDB. On start and on each resume it pages through the account's SNS topics to find the save
 * topic, and SubmitScore refuses to run until that search has succeeded. A successful publish is
 * passed back to the assigned localHighscoreManager. GetLeaderboard runs one read at a time as a
 * chain of async callbacks (game settings item, then query pages, then friend batches) that share
 * the fields at the end of its region; a newer request cancels the running one, and only the
 * newest waiting request is replayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderboardsManager : MonoBehaviour
{
    #region Unity Methods

    /// <summary>
    /// Fails fast when ClientId or GameId is empty, since both are built into the table names and
    /// the publish payload. The delayed-request list is created here, so GetLeaderboard can queue
    /// into it only after Awake has run.
    /// </summary>
    void Awake()
    {
        if (ClientId.Length == 0)
            throw new LeaderboardsManagerException("Client ID has not been specified for the Leaderboards Manager.");
        if (GameId.Length == 0)
            throw new LeaderboardsManagerException("Game ID has not been specified for the Leaderboards Manager.");

        WriteDebug("Initializing Unity...");
        // Runs before OnApplicationPause(false) below, which is the first code to build an SDK
        // client.
        Amazon.UnityInitializer.AttachToGameObject(gameObject);
        delayedleaderboardRequests = new List<DelayedLeaderboardRequestInfo>();

        WriteDebug("Finding topics...");
        // Reuses the resume handler so the topic search runs once at startup as well as after each
        // unpause.
        OnApplicationPause(false);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity passes false when the app resumes. Each resume restarts the topic search, which
        // sets _topicArnsLoaded to false, so SubmitScore throws until that search completes again.
        if (!pauseStatus)
            LoadTopicArns();
    }

    void Update()
    {

    }

    #endregion // Unity Methods

    #region Try it now

    public void TestSubmit()
    {
        // Submits a random score from 1 to 799 (Random.Next excludes its upper bound) for a fixed
        // test user. Only LeaderboardsManagerException is caught, which covers SubmitScore being
        // called before the topic search has finished.
        WriteDebug("TestSubmit called!");

        try
        {
            SubmitScore("board123", "low_score", "testuser54", "Test User 54", "iOS", new System.Random().Next(1, 800));
        }
        catch (LeaderboardsManagerException ex)
        {
            WriteDebug("TestSubmit call failed to submit due to an error: " + ex.Message);
        }
    }

    public void TestGet()
    {
        // Reads positions 1 to 5 of board123 in the low_score family and logs each record. Records
        // holds LeaderboardRecord objects in an untyped ArrayList, hence the cast.
        WriteDebug("TestGet called!");

        // basic get
        GetLeaderboard("board123", "low_score", 1, 5, "ALL", null, (results) =>
            {
                WriteDebug("GetLeaderboard callback called!");

                bool success = results.Success;
                string message = results.Message;
                System.Collections.ArrayList lb_list = results.Records;

                WriteDebug((success ? "Success received" : "Failed!") + " with message: " + message);
                int records = 0;
                foreach (var lb_record in lb_list)
                {
                    records++;
                    LeaderboardRecord record = (LeaderboardRecord)lb_record;
                    WriteDebug("Record " + records.ToString() + ": " + record.UserName + " - " + record.Score.ToString());
                }
            }
        );
    }

    public void FriendsTest()
    {
        // Same read limited to four user IDs. Four is under the 50-ID batch size, so one filtered
        // query serves it, and the ranking comes from the index order, not from the local sort
        // used for larger friend lists.
        WriteDebug("FriendsTest called!");
        
        // basic get
        string[] friends = { "testuser55", "testuser54", "testuser56", "testuser000" };
        GetLeaderboard("board123", "low_score", 1, 5, "ALL", friends, (results) =>
        {
            WriteDebug("GetLeaderboard callback called!");

            bool success = results.Success;
            string message = results.Message;
            System.Collections.ArrayList lb_list = results.Records;

            WriteDebug((success ? "Success received" : "Failed!") + " with message: " + message);
            int records = 0;
            foreach (var lb_record in lb_list)
            {
                records++;
                LeaderboardRecord record = (LeaderboardRecord)lb_record;
                WriteDebug("Record " + records.ToString() + ": " + record.UserName + " - " + record.Score.ToString());
            }
        }
        );
    }

    #endregion // Try it now

    #region Submit Score

    /// <summary>
    /// Initiates the process of publishing a user's score to the Leaderboards system.
    /// </summary>
    /// <param name="leaderboard">The ID of the leaderboard to submit the score to (such as facebook_high_score).</param>
    /// <param name="userId">The ID for the user whose score is being submitted.</param>
    /// <param name="userName">The name for the user whose score is being submitted.</param>
    /// <param name="provider">The login type for the user (such as Facebook or Guest).</param>
    /// <param name="score">The score being submitted.</param>
	public void SubmitScore(string leaderboard, string leaderboard_family, string userId,  string userName, 
                                                                            string provider,  int score)
    {
        // Every string argument must be non-empty, and the save topic must already have been found
        // by the startup search. Both are checked synchronously, so these failures throw to the
        // caller instead of arriving later through a callback.
        if (string.IsNullOrEmpty(leaderboard))
            throw new LeaderboardsManagerException("Leaderboard ID was not passed to LeaderboardsManager::SubmitScore.");
        if (string.IsNullOrEmpty(leaderboard_family))
            throw new LeaderboardsManagerException("Leaderboard Family was not passed to LeaderboardsManager::SubmitScore.");
        if (string.IsNullOrEmpty(userId))
            throw new LeaderboardsManagerException("User ID was not passed to LeaderboardsManager::SubmitScore.");
        if (string.IsNullOrEmpty(userName))
            throw new LeaderboardsManagerException("User Name was not passed to LeaderboardsManager::SubmitScore.");
        if (string.IsNullOrEmpty(provider))
            throw new LeaderboardsManagerException("User Type was not passed to LeaderboardsManager::SubmitScore.");
        if (_topicArnsLoaded == false)
            throw new LeaderboardsManagerException("Topic ARNs not loaded in the LeaderboardsManager.");

        WriteDebug("Preparing to publish...");
        LeaderboardRecord record = new LeaderboardRecord(userId, userName, score, provider);
        // Returns as soon as the publish is started; the outcome is handled later by
        // FinishPublishScore.
        PublishScore(leaderboard, leaderboard_family, record);
    }

    #endregion // Submit Score

    #region Credentials and AWS Clients

    private Amazon.CognitoIdentity.CognitoAWSCredentials Credentials
    {
        get
        {
            // The credentials object is created once for the identity pool, but Clear() runs on
            // every read of this property. It is read only by the SNS and DynamoDB client getters,
            // each once when its client is first built.
            WriteDebug("Credentials/get called for identity pool ID: " + IdentityPoolId);
            if (_credentials == null)
                _credentials = new Amazon.CognitoIdentity.CognitoAWSCredentials(IdentityPoolId, Amazon.RegionEndpoint.USEast1);

            _credentials.Clear();

            WriteDebug("Credentials received.");

            return _credentials;
        }
    }
    private Amazon.CognitoIdentity.CognitoAWSCredentials _credentials = null;

    private Amazon.SimpleNotificationService.AmazonSimpleNotificationServiceClient SNSClient
    {
        get
        {
            if (_snsClient == null) {
                // MaxErrorRetry 0 means a failed publish or topic listing is reported at once
                // instead of being retried by the SDK. The client is built once and reused for
                // every later call.
                _snsClient = new Amazon.SimpleNotificationService.AmazonSimpleNotificationServiceClient(Credentials, new Amazon.SimpleNotificationService.AmazonSimpleNotificationServiceConfig
                {
                    RegionEndpoint = Amazon.RegionEndpoint.USEast1, // required for SNS
                    Timeout = TimeSpan.FromSeconds(30),
                    ReadWriteTimeout = TimeSpan.FromSeconds(10),
                    MaxErrorRetry = 0, 
                });

                WriteDebug("SNS Client Created.");
            }

            return _snsClient;
        }
    }
    private Amazon.SimpleNotificationService.AmazonSimpleNotificationServiceClient _snsClient = null;

    private Amazon.DynamoDBv2.AmazonDynamoDBClient DynDBClient
    {
        get
        {
            if (_dyndbClient == null) {
                // Built lazily on the first leaderboard read and reused for every GetItem and
                // Query after that.
                _dyndbClient = new Amazon.DynamoDBv2.AmazonDynamoDBClient(Credentials, Amazon.RegionEndpoint.USEast1);
            
                WriteDebug("Dynamo DB Client Created.");
            }

            return _dyndbClient;
        }
    }
    private Amazon.DynamoDBv2.AmazonDynamoDBClient _dyndbClient = null;

    #endregion // Credentials and AWS Clients

    #region Publish

    /// <summary>
    /// Most recent WriteDebug text, mirrored into StatusField.
    /// </summary>
    private string _lastMessage = string.Empty;

    void SendCallBackSuccessfulMessage(string message) {
        // Recovers the submitted fields from the published SNS message text by stripping JSON
        // punctuation and splitting on commas and colons, without parsing the JSON. Example: {
        // "default": "{\"leaderboard_id\":\"board123\",...,\"score\":42}" } becomes
        // leaderboard_id:board123,...,score:42 after the replacements. Each pair whose key is one
        // of the four checked fills the matching ScoreValidationObject field; other keys are
        // ignored.
        message = message.Replace("\\",string.Empty);
        message = message.Replace("\"",string.Empty);
        message = message.Replace("}",string.Empty);
        message = message.Replace("{",string.Empty);
        message = message.Replace(" ",string.Empty);
        // Must come after the quote removal, because until then the wrapper key reads "default":
        // with a quote before the colon and would not match.
        message = message.Replace("default:",string.Empty);
        ScoreValidationObject ourScoreObject = new ScoreValidationObject();
        string[] messageArray = message.Split(',');
        foreach(string kvString in messageArray) {
            string[] kvArray = kvString.Split(':');
            if (kvArray[0] == "leaderboard_id") {
              ourScoreObject.leaderboard_id = kvArray[1];  
            } else if (kvArray[0] == "leaderboard_family") {
               ourScoreObject.leaderboard_family = kvArray[1];  
            } else if (kvArray[0] == "user_id") {
                ourScoreObject.user_id = kvArray[1];
            } else if (kvArray[0] == "score") {
               // The score is a bare JSON number in the payload, so after stripping it is plain
               // digits such as 42.
               ourScoreObject.score = Convert.ToInt32(kvArray[1]);
            }
        }
        // localHighscoreManager is an optional inspector reference; when none is assigned, the
        // confirmation is only logged.
        if ( localHighscoreManager != null ) {
            Debug.Log("alerting successful posting");
            localHighscoreManager.scoreSuccessfullySubmitted(ourScoreObject);
        } else {
            Debug.Log("no local highscorelist to alert successful posting to");
        }
    }

    /// <summary>
    /// Builds the payload as JSON and then nests it as an escaped string under the default key.
    /// With a MessageStructure of json, SNS expects an object whose default value is the message to
    /// deliver. Example: {"score":42} becomes { "default": "{\"score\":42}" }.
    /// </summary>
    private void PublishScore(string leaderboardId, string leaderboardFamily, LeaderboardRecord record)
    {
        // Create a generic JSON string with properties that match the parameters of the PublishLambda_save function

        string JsonString = ThirdParty.Json.LitJson.JsonMapper.ToJson( new {
                                                                                client_id = ClientId,
                                                                                game_id = GameId,
                                                                                leaderboard_id = leaderboardId,
                                                                                leaderboard_family = leaderboardFamily,
																				user_id = record.UserId,
                                                                                user_name = record.UserName,
                                                                                provider = record.Provider,
                                                                                score = record.Score
                                                                            });

        // Convert JSON string to use escape characters for " => \"

        string JsonMessage = JsonString.Replace("\"", "\\\"");

        // Create SNS save message for PublishLambda_save

        string SNSMessage = "{ \"default\": \"" + JsonMessage + "\" }";
        WriteDebug("Publish Message = " + SNSMessage);

        // publish leaderboard
        var req = new Amazon.SimpleNotificationService.Model.PublishRequest() {
            TopicArn = _lbSaveTopicArn,
            Message = SNSMessage,
            MessageStructure = "json",
        };

        WriteDebug("Before Publish Call...");
        // Returns immediately; FinishPublishScore receives the result through the SDK callback.
        SNSClient.PublishAsync(req, FinishPublishScore);
        WriteDebug("Publish Call Initiated.");
    }
    /// <summary>
    /// Turns a failed publish into a LeaderboardsManagerException. An exception that is not an
    /// AmazonServiceException is wrapped as undetermined. An inner exception whose exact type is
    /// WebException becomes a network error; subclasses do not match the GetType comparison.
    /// Anything else becomes a general error. These exceptions are thrown inside the SDK callback,
    /// not to SubmitScore's caller.
    /// </summary>
    void FinishPublishScore(Amazon.Runtime.AmazonServiceResult<
                                                Amazon.SimpleNotificationService.Model.PublishRequest,
                                                Amazon.SimpleNotificationService.Model.PublishResponse> result)
    {
        // check for exception
        if (result.Exception != null) {
            // write debug
            WriteDebug("PublishAsync call encountered an exception!");
		
            // convert exception to AmazonServiceException
            Amazon.Runtime.AmazonServiceException ase = null;
            try
            {
                ase = (Amazon.Runtime.AmazonServiceException)result.Exception;
                WriteDebug("PublishAsync call failed due to an error: " + ase.ErrorCode + " - " + ase.Message + " - " + ase.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                WriteDebug("Failed to cast AmazonServiceException due to an error: " + ex.Message);
                throw new LeaderboardsManagerException("Unable to determine exception from PublishAsync call.", ex);
            }

            // sub-exception for web
            Exception ie = ase.InnerException;
            if (ie != null && ie.GetType() == typeof(System.Net.WebException) ) {
                throw new LeaderboardsManagerException("PublishAsync failed due to a network error.", ie);
            }

            // throw general exception
            throw new LeaderboardsManagerException("Unable to publish score to leaderboards system due to an error.", ase);
        }

        // write debug
        Amazon.SimpleNotificationService.Model.PublishResponse response = result.Response;
        // The response is used only for logging; the submitted fields are read back from the
        // request's own Message text.
        WriteDebug("Publisher call completed: " + response.HttpStatusCode.ToString() + " - " + response.MessageId);

		Amazon.SimpleNotificationService.Model.PublishRequest submittedRequest = result.Request;
		SendCallBackSuccessfulMessage(submittedRequest.Message);
    }

    #endregion // Publish

    #region Load Topics

    /// <summary>
    /// Kept across searches. On a resume, if it is already set, the first page of results ends the
    /// search even when the topic sits on a later page.
    /// </summary>
    private string _lbSaveTopicArn = string.Empty;
    /// <summary>
    /// Paging token from ListTopics; an empty value means no further page is requested.
    /// </summary>
    private string _lbSaveListToken = string.Empty;
    /// <summary>
    /// Matched as a substring of each topic ARN, not as an exact topic name.
    /// </summary>
    private const string _LEADERBOARD_SAVE_TOPIC = "leaderboards_lambda_save";
    private const string _LEADERBOARD_DYNDB_PREFIX = "evveria_stfj_leaderboards_";
    /// <summary>
    /// Set to true only when a search ends with a save ARN. It gates SubmitScore and is what
    /// loggedIn reports.
    /// </summary>
    private bool _topicArnsLoaded = false;

    private void LoadTopicArns()
    {
        // Starts a paged ListTopics search. FinishLoadTopicArns re-issues the request with each
        // NextToken until the save topic is found or the pages run out.
        WriteDebug("Starting ListTopics process...");

        // Cleared first so submissions are refused while the search is in flight.
        _topicArnsLoaded = false;
        SNSClient.ListTopicsAsync(new Amazon.SimpleNotificationService.Model.ListTopicsRequest(), FinishLoadTopicArns);
    }

    void FinishLoadTopicArns(Amazon.Runtime.AmazonServiceResult<Amazon.SimpleNotificationService.Model.ListTopicsRequest, 
																Amazon.SimpleNotificationService.Model.ListTopicsResponse> result)
    {
        // check for exception
        if (result.Exception != null) {
            // write debug
            WriteDebug("ListTopicsAsync call encountered an exception!");
				
            // convert exception to AmazonServiceException
            Amazon.Runtime.AmazonServiceException ase = null;
            try
            {
                ase = (Amazon.Runtime.AmazonServiceException)result.Exception;
                WriteDebug("ListTopicsAsync call failed due to an error: " + ase.ErrorCode + " - " + ase.Message + " - " + ase.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                WriteDebug("Failed to cast AmazonServiceException due to an error: " + ex.Message);
                throw new LeaderboardsManagerException("Unable to determine exception from ListTopicsAsync call.", ex);
            }

            // sub-exception for web
            Exception ie = ase.InnerException;
            if (ie != null && ie.GetType() == typeof(System.Net.WebException) ) {
                throw new LeaderboardsManagerException("ListTopicsAsync failed due to a network error.", ie);
            }

            // throw general exception
            throw new LeaderboardsManagerException("Unable to access leaderboards system due to an error.", ase);
        }

        WriteDebug("Received list of topics to process...");
        Amazon.SimpleNotificationService.Model.ListTopicsResponse response = result.Response;
        // The loop continues after a match, so a later matching topic on the same page overwrites
        // an earlier one.
        foreach (Amazon.SimpleNotificationService.Model.Topic t in response.Topics) {
            WriteDebug("Searching for Topic ARNS: " + t.TopicArn);
            if (String.IsNullOrEmpty(t.TopicArn)) {
                continue;
            }
            if (t.TopicArn.Contains(_LEADERBOARD_SAVE_TOPIC))
            {
                _lbSaveTopicArn = t.TopicArn;
                continue;
            }
        }

        if (!String.IsNullOrEmpty(response.NextToken)) {
            _lbSaveListToken = response.NextToken;
        } else {
            _lbSaveListToken = String.Empty;
        }
       
        // Finding the topic on this page ends the search even if more pages exist. Example: page
        // one has no match but has a NextToken, so a second request is issued; if page two
        // matches, the token is dropped and initialization completes.
        if (_lbSaveTopicArn.Length > 0) {
            _lbSaveListToken = String.Empty;
        }

        if (_lbSaveListToken.Length > 0) {
            // continue...
            SNSClient.ListTopicsAsync(new Amazon.SimpleNotificationService.Model.ListTopicsRequest() { NextToken = _lbSaveListToken }, FinishLoadTopicArns);
        }
        else {
            // No match after the last page is fatal. _topicArnsLoaded stays false, so SubmitScore
            // keeps refusing until a later resume search succeeds.
            if (_lbSaveTopicArn.Length == 0)
                throw new LeaderboardsManagerException("Unable to find leaderboard system endpoints.");

            WriteDebug("Found topic ARN: " + _lbSaveTopicArn);
            _topicArnsLoaded = true;
            WriteDebug("Leaderboards initialization complete.");
        }
    }

    #endregion // Load Topics

    #region Get Leaderboard

    /// <summary>
	/// Gets whether the leaderboards system is ready to accept scores.
	/// </summary>
	public bool loggedIn() {
		// True only after the topic search has succeeded; GetLeaderboard does not depend on it.
		Debug.Log ("loggedIn: " + _topicArnsLoaded);
		return _topicArnsLoaded;	
	}

    /// <summary>
    /// Initiates the process of retrieving a leaderboard.
    /// </summary>
    /// <param name="leaderboard">The ID of the leaderboard to retrieve (such as facebook_high_score).</param>
    /// <param name="starting_index">The starting index position to retreive within the leaderboard (eg: #1 would be position 1).</param>
    /// <param name="records_to_return">The number of records to retrieve from the leaderboard.</param>
    /// <param name="provider">The login type by which to filter the leaderboard (such as Facebook or Guest).</param>
    /// <param name="friends">An array of user IDs to filter the leaderboard.</param>
    /// <param name="callback">The function to call when the process has completed.</param>
    public void GetLeaderboard(string leaderboard_id, string leaderboard_family, int starting_index = 1, int records_to_return = 20, 
                                                                                string provider = "ALL", string []friends = null,
                                                                                GetLeaderboardCallback callback = null)
    {
        // Runs at most one read at a time. While one is in flight (callback set), a new request is
        // queued and the running read is flagged to cancel; once the flag is set, later requests
        // are only queued. The cancelled read's callback is never called, because
        // ResetGetLeaderboard drops it and replays just the newest queued request. Otherwise the
        // defaults are applied and the game's settings item is fetched from the _games table for
        // ClientId, keyed by GameId.
        if (string.IsNullOrEmpty(leaderboard_id))
            throw new LeaderboardsManagerException("Leaderboard ID was not passed to LeaderboardsManager::GetLeaderboard.");
        if (string.IsNullOrEmpty(leaderboard_family))
            throw new LeaderboardsManagerException("Leaderboard Family was not passed to LeaderboardsManager::GetLeaderboard.");
        if (callback == null)
            throw new LeaderboardsManagerException("GetLeaderboard requires a callback.");

        // check if already processing a request
        if (_lbGetLeaderboardCallback != null) {
            // add this delayed leaderboard request to a stack
            DelayedLeaderboardRequestInfo newDelayedRequest = new DelayedLeaderboardRequestInfo();
            newDelayedRequest.leaderboard_id = leaderboard_id;
            newDelayedRequest.leaderboard_family = leaderboard_family;
            newDelayedRequest.starting_index = starting_index;
            newDelayedRequest.records_to_return = records_to_return;
            newDelayedRequest.provider = provider;
            newDelayedRequest.friends = friends;
            newDelayedRequest.callback = callback;
            delayedleaderboardRequests.Add(newDelayedRequest);
            // Only sets the flag. The running chain sees it at its next checkpoint and resets,
            // which starts the newest queued request.
            CancelGetLeaderboard();
        }
        else if (_lbGetLeaderboardCancelRequest) {
            // add this delayed leaderboard request to a stack
            DelayedLeaderboardRequestInfo newDelayedRequest = new DelayedLeaderboardRequestInfo();
            newDelayedRequest.leaderboard_id = leaderboard_id;
            newDelayedRequest.leaderboard_family = leaderboard_family;
            newDelayedRequest.starting_index = starting_index;
            newDelayedRequest.records_to_return = records_to_return;
            newDelayedRequest.provider = provider;
            newDelayedRequest.friends = friends;
            newDelayedRequest.callback = callback;
            delayedleaderboardRequests.Add(newDelayedRequest);
        }
        else {
            // Queued requests keep their raw arguments and are normalized here when replayed.
            // Example: a starting_index of 0 becomes 1, a records_to_return of -3 becomes 20, and
            // an empty provider becomes ALL.
            if (starting_index < 1)
                starting_index = 1;
            if (records_to_return <= 0)
                records_to_return = 20;
            if (string.IsNullOrEmpty(provider))
                provider = "ALL";

            // first get leaderboard details from dynamoDB since SNS only passes ID
            Amazon.DynamoDBv2.Model.GetItemRequest detailsRequest = new Amazon.DynamoDBv2.Model.GetItemRequest
            {
                TableName = _LEADERBOARD_DYNDB_PREFIX + ClientId + "_games",
                Key = new Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>() { { "game_id", new Amazon.DynamoDBv2.Model.AttributeValue { S = GameId } } }
            };

            // Both are set before the async call, so a GetLeaderboard that arrives meanwhile takes
            // the queueing path.
            _lbGetLeaderboardCallback = callback;
            _lbGetLeaderboardCancelRequest = false;
            DynDBClient.GetItemAsync(detailsRequest, (Amazon.Runtime.AmazonServiceResult<Amazon.DynamoDBv2.Model.GetItemRequest,
                                                                                          Amazon.DynamoDBv2.Model.GetItemResponse> get_result) =>
            {
                // Any failure, including a missing settings item or family raised deeper in the
                // chain, reaches FailGetLeaderboard. That reports it to the callback and frees the
                // manager, and the exception is then rethrown from the SDK callback.
                try
                {
                    if (get_result.Exception != null)
                        throw new LeaderboardsManagerException("Failed to retrieve leaderboard details due to a data error.", get_result.Exception);

                    // Get the response from the service
                    Amazon.DynamoDBv2.Model.GetItemResponse get_response = get_result.Response;
                    StartReadLeaderboards(leaderboard_id, leaderboard_family, starting_index, records_to_return, provider, friends, get_response);
                }
                catch (Exception ex)
                {
                    FailGetLeaderboard(ex);
                    throw;
                }
            }
            );
        }
    }

    private void StartReadLeaderboards(string leaderboard_id, string leaderboard_family, int starting_index, int records_to_return, 
                                                                                        string provider, string[] friends = null,
                                                                                        Amazon.DynamoDBv2.Model.GetItemResponse get_response = null)
    {
        // Second stage: picks the family's settings out of the games item, queues any friend IDs
        // and starts the first query. The cancel flag is checked on entry and again just before
        // querying; a cancelled read resets without calling back.
        if (string.IsNullOrEmpty(leaderboard_id))
            throw new LeaderboardsManagerException("Leaderboard ID was not passed to StartReadLeaderboards.");
        if (string.IsNullOrEmpty(leaderboard_family))
            throw new LeaderboardsManagerException("Leaderboard Family was not passed to StartReadLeaderboards.");
        if (_lbGetLeaderboardCallback == null)
            throw new LeaderboardsManagerException("GetLeaderboard callback was not found in StartReadLeaderboards.");
        if (_lbGetLeaderboardCancelRequest) {
            ResetGetLeaderboard();
            return;
        }
        if (starting_index < 1)
            starting_index = 1;
        // Example: a records_to_return of 250000 is clamped to 100000. A value of 0 cannot arrive
        // from GetLeaderboard, which has already turned it into 20.
        if (records_to_return < 1)
            records_to_return = 1;
        else if (records_to_return > 100000)
            records_to_return = 100000;
        if (string.IsNullOrEmpty(provider))
            provider = "ALL";

        // process all previous response data
        if (get_response == null)
            throw new LeaderboardsManagerException("Null response received by StartReadLeaderboards.");

        // The shared result list is emptied at the start of every read, so records from an earlier
        // request do not carry over.
        _lbGetLeaderboardResultsList.Clear();

        // Check the response
        if (get_response.IsItemSet) {
            Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> attributes = get_response.Item;

            // extract families JSON from game_table
            string families = (attributes.ContainsKey("families")) ? attributes["families"].S : string.Empty;
            // families is a JSON array string stored in the games item; the first entry whose
            // family_id equals leaderboard_family is used.
            List<LeaderboardConfig> result_families = ThirdParty.Json.LitJson.JsonMapper.ToObject<List<LeaderboardConfig>>(families);
            LeaderboardConfig config = null;
            foreach (LeaderboardConfig lbc in result_families) {
                if (lbc.family_id == leaderboard_family) {
                    config = lbc;
                    break;
                }
            }
            if (config == null)
                throw new LeaderboardsManagerException("Settings do not exist for that leaderboard family.");

            WriteDebug("Leaderboard ID = " + leaderboard_id);
            // BuildQueryRequest needs both the family and the leaderboard ID. This config was
            // parsed from this response, so the change is not seen outside this read.
            config.leaderboard_id = leaderboard_id;
            WriteDebug("score_descending = " + config.score_descending.ToString());

            // debug friends
            _lbGetLeaderboardFriendsQueue.Clear();
            if (friends != null && friends.Length > 0) {
                WriteDebug("Friends list found...queuing list of " + friends.Length.ToString() + " friend(s).");
                foreach (string F in friends) 
                    _lbGetLeaderboardFriendsQueue.Enqueue(F);
            }

            // setup initial query parameters
            Amazon.DynamoDBv2.Model.QueryRequest request = BuildQueryRequest(config);

            if (_lbGetLeaderboardCancelRequest) {
                ResetGetLeaderboard();
                return;
            }

            // read records
            DynDBClient.QueryAsync(request, (Amazon.Runtime.AmazonServiceResult<Amazon.DynamoDBv2.Model.QueryRequest, Amazon.DynamoDBv2.Model.QueryResponse> result) =>
            {
                try
                {
                    if (result.Exception != null) 
                        throw new LeaderboardsManagerException("Read leaderboards query failed due to a data error.", result.Exception);

                    // Get the response from the service
                    Amazon.DynamoDBv2.Model.QueryResponse response = result.Response;

                    WriteDebug("ReadLeaderboards being called for the first time!");
                    // current_index starts at 0. It counts the items read so far across pages,
                    // which gives 1-based leaderboard positions.
                    ReadLeaderboards(request, starting_index, records_to_return, 0, config, friends, response);
                }
                catch (Exception ex)
                {
                    FailGetLeaderboard(ex);
                    throw;
                }
            }
            );
        }
        else
            throw new LeaderboardsManagerException("Invalid object received for leaderboard details pull.");
    }

    /// <summary>
    /// Queries the users table's leaderboard-family-score-index for one leaderboard, whose key
    /// value joins the family and leaderboard IDs; low_score and board123 give low_score-board123.
    /// ScanIndexForward is false only when score_descending is 1, so DynamoDB returns the highest
    /// sort keys first. Rows whose is_deleted equals 1 are filtered out. Each call dequeues up to
    /// 50 friend IDs, so repeated calls walk through successive batches.
    /// </summary>
    private Amazon.DynamoDBv2.Model.QueryRequest BuildQueryRequest(LeaderboardConfig config) {
        // create request
        Amazon.DynamoDBv2.Model.QueryRequest request = new Amazon.DynamoDBv2.Model.QueryRequest
        {
            TableName = _LEADERBOARD_DYNDB_PREFIX + ClientId + "_" + GameId + "_users",
            IndexName = "leaderboard-family-score-index",
            KeyConditionExpression = "leaderboard_family_combined_id = :v_cid",
            ScanIndexForward = config.score_descending != 1,
            FilterExpression = "is_deleted <> :one",
            ExpressionAttributeValues = new Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>
                                                {
                                                    { ":one", new Amazon.DynamoDBv2.Model.AttributeValue { N = "1" } },
                                                    { ":v_cid", new Amazon.DynamoDBv2.Model.AttributeValue { S = config.family_id + "-" + config.leaderboard_id } }
                                                }
        };

        // add user_id list filter if needed
        if (_lbGetLeaderboardFriendsQueue.Count > 0) {
            // Example with three queued IDs: the filter becomes is_deleted <> :one AND user_id IN
            // (:val1, :val2, :val3 ), with each placeholder bound to one ID.
            request.FilterExpression += " AND user_id IN (";
            int count = (_lbGetLeaderboardFriendsQueue.Count > _lbGetLeaderboardFriendBatchSize) ? _lbGetLeaderboardFriendBatchSize : _lbGetLeaderboardFriendsQueue.Count;
            for (int i = 1; i <= count; ++i) {
                string f = _lbGetLeaderboardFriendsQueue.Dequeue();
                string val = ":val" + i.ToString();
                request.FilterExpression += ((i > 1) ? ", " : string.Empty) + val;
                request.ExpressionAttributeValues.Add(val, new Amazon.DynamoDBv2.Model.AttributeValue { S = f });
            }
            request.FilterExpression += " )";
            WriteDebug("BuildQueryRequest: " + request.FilterExpression);
        }
        
        return request;
    }

    /// <summary>
    /// Handles one query page. It then either requests the next page or friend batch, recursing
    /// through the async callback, or finishes by calling back with the collected records and
    /// resetting. With no friends, or with at most one batch, results arrive already ranked, so
    /// positions are counted in read order. With more friends than one batch, every batch is read
    /// in full and ranked locally at the end.
    /// </summary>
    private void ReadLeaderboards( Amazon.DynamoDBv2.Model.QueryRequest request, int starting_index = 1, int records_to_return = 20, int current_index = 0, 
                                                                                    LeaderboardConfig config = null, string[] friends = null,
                                                                                    Amazon.DynamoDBv2.Model.QueryResponse response = null)
    {
        // process all previous response data
        if (response == null)
            throw new LeaderboardsManagerException("Null response received by ReadLeaderboards.");
        if (_lbGetLeaderboardCallback == null)
            throw new LeaderboardsManagerException("GetLeaderboard callback was not found in StartReadLeaderboards.");
        if (_lbGetLeaderboardCancelRequest) {
            ResetGetLeaderboard();
            return;
        }

        // friends in more than one batch come back one batch at a time: all are read, then ranked together below
        bool batched = friends != null && friends.Length > _lbGetLeaderboardFriendBatchSize;
        // An empty LastEvaluatedKey is treated like a missing one, meaning this query has no
        // further pages.
        Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> lastKey = (response.LastEvaluatedKey != null && response.LastEvaluatedKey.Count > 0) ? response.LastEvaluatedKey : null;

        WriteDebug("ReadLeaderboards called - current index = " + current_index.ToString() + " | Response items = " + response.Items.Count.ToString() );

        // Check the response.
        foreach ( Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> attributes in response.Items ) {
            current_index++;
            WriteDebug("Current Index = " + current_index.ToString() + " : " + starting_index.ToString() + " + " + records_to_return.ToString());
            // Example: starting_index 6 with records_to_return 5 keeps positions 6 to 10. Position
            // 11 satisfies 11 >= 6 + 5 and ends the loop.
            if (!batched && current_index < starting_index)
                continue;
            if (!batched && current_index >= starting_index + records_to_return)
                break;

            LeaderboardRecord record = new LeaderboardRecord();
            record.UserId = (attributes.ContainsKey("user_id")) ? attributes["user_id"].S : string.Empty;
            record.UserName = (attributes.ContainsKey("user_name")) ? attributes["user_name"].S : string.Empty;
            // Missing attributes become empty strings or a score of 0. The score is stored as a
            // DynamoDB number string and parsed with int.Parse.
            record.Score = (attributes.ContainsKey("score")) ? int.Parse(attributes["score"].N) : 0;
            record.Provider = (attributes.ContainsKey("provider")) ? attributes["provider"].S : string.Empty;

            _lbGetLeaderboardResultsList.Add(record);
        }

        // need to get more records??
        if (batched || current_index < starting_index + records_to_return - 1) {
            bool need_more_records = false;

            // true if there are additional records to query by the LastEvaluatedKey
            if (lastKey != null) {
                // Reuses the same request with its start key moved, so the next page continues the
                // same batch. A batch's pages are used up before the else branch builds the next
                // friend batch, whose fresh request has no start key.
                request.ExclusiveStartKey = lastKey;
                if (_lbGetLeaderboardCancelRequest) {
                ResetGetLeaderboard();
                    return;
                }
                need_more_records = true;
            }
            // true if there are additional batches of friends to query by, once this batch is read
            else if (_lbGetLeaderboardFriendsQueue.Count > 0) {
                // rebuild query
                request = BuildQueryRequest(config);
                need_more_records = true;
            }

            // need to get more records...
            if (need_more_records) {
                DynDBClient.QueryAsync(request, (Amazon.Runtime.AmazonServiceResult<Amazon.DynamoDBv2.Model.QueryRequest, Amazon.DynamoDBv2.Model.QueryResponse> result) =>
                {
                    try
                    {
                        if (result.Exception != null) 
                            throw new LeaderboardsManagerException("Query failed due to a data error.", result.Exception);

                        // Get the response from the service
                        Amazon.DynamoDBv2.Model.QueryResponse response2 = result.Response;
                        // The lambda captures request, so the next call pages from whichever
                        // request was just sent; current_index carries the running count.
                        ReadLeaderboards(request, starting_index, records_to_return, current_index, config, friends, response2);
                    }
                    catch (Exception ex)
                    {
                        FailGetLeaderboard(ex);
                        throw;
                    }
                }
                );
                // The rest of this call is skipped; the callback for the next page finishes the
                // read.
                return;
            }
        }

        // Example: 120 friends are queried in batches of 50, 50 and 20. All matching rows are
        // gathered and sorted by score (negated when score_descending is 1, so the highest comes
        // first), then the positions from starting_index onward are taken, such as 1 to 5. OrderBy
        // is stable, so equal scores keep their read order.
        if (batched)
            _lbGetLeaderboardResultsList = new System.Collections.ArrayList(_lbGetLeaderboardResultsList.Cast<LeaderboardRecord>()
                .OrderBy(r => (config.score_descending == 1) ? -r.Score : r.Score).Skip(starting_index - 1).Take(records_to_return).ToList());

        WriteDebug("ReadLeaderboards: Results count = " + _lbGetLeaderboardResultsList.Count.ToString());

        // callback
        if (_lbGetLeaderboardCallback != null)
            _lbGetLeaderboardCallback(new LeaderboardResults(true, string.Empty, _lbGetLeaderboardResultsList));

		// Clears the in-flight state and starts the newest queued request, if there is one.
		ResetGetLeaderboard(); 
    }

    // Answers the pending request with the failure and frees the manager for the next one.
    private void FailGetLeaderboard(Exception ex)
    {
        // The failure result carries an empty list rather than null, so callers can iterate
        // Records in either case.
        if (_lbGetLeaderboardCallback != null)
            _lbGetLeaderboardCallback(new LeaderboardResults(false, ex.Message, new System.Collections.ArrayList()));

        ResetGetLeaderboard();
    }

    public void CancelGetLeaderboard()
    {
        // Takes effect only at the in-flight read's next checkpoint. The flag is cleared only by
        // ResetGetLeaderboard, and while it is set GetLeaderboard queues requests instead of
        // starting them.
        _lbGetLeaderboardCancelRequest = true;
    }

    public void ResetGetLeaderboard()
    {
        // Of all queued requests, only the last one added is replayed; earlier ones are discarded
        // without their callbacks being called. The replayed GetLeaderboard sees no callback and
        // no cancel flag, so it starts at once. The list is cleared only after that call has read
        // its entry.
        _lbGetLeaderboardCancelRequest = false;
        _lbGetLeaderboardCallback = null;

        if (delayedleaderboardRequests.Count > 0) {
            // do the most recent requested one only...
            int j = delayedleaderboardRequests.Count - 1;
            GetLeaderboard(delayedleaderboardRequests[j].leaderboard_id, delayedleaderboardRequests[j].leaderboard_family,
                           delayedleaderboardRequests[j].starting_index, delayedleaderboardRequests[j].records_to_return, 
                           delayedleaderboardRequests[j].provider, 
                           delayedleaderboardRequests[j].friends,
                           delayedleaderboardRequests[j].callback);

            // now clear flagged requests...
            delayedleaderboardRequests.Clear();
        }
    }

    /// <summary>
    /// Misc Information used for execution of leaderboards methods...
    /// </summary>
    public struct DelayedLeaderboardRequestInfo 
	{
		/// <summary>
		/// Holds GetLeaderboard's arguments exactly as passed; the defaults are applied only when
		/// ResetGetLeaderboard replays them.
		/// </summary>
		public string leaderboard_id;
        public string leaderboard_family;
		public int starting_index;
		public int records_to_return;
		public string provider;
		public string[] friends;
		public GetLeaderboardCallback callback;
	}

    /// <summary>
    /// Created in Awake, appended to by GetLeaderboard, and emptied by ResetGetLeaderboard.
    /// </summary>
    private List<DelayedLeaderboardRequestInfo> delayedleaderboardRequests = null;

    /// <summary>
    /// Non-null exactly while a read is in flight; it doubles as the busy flag that GetLeaderboard
    /// checks.
    /// </summary>
    private GetLeaderboardCallback _lbGetLeaderboardCallback = null;
    private bool _lbGetLeaderboardCancelRequest = false;
    /// <summary>
    /// Largest number of user IDs in one IN filter, and the friend count above which results are
    /// ranked locally.
    /// </summary>
    private int _lbGetLeaderboardFriendBatchSize = 50;
    /// <summary>
    /// Friend IDs not yet placed in a query; BuildQueryRequest consumes them batch by batch.
    /// </summary>
    private Queue<string> _lbGetLeaderboardFriendsQueue = new Queue<string>();
    /// <summary>
    /// Handed to the callback itself as Records. StartReadLeaderboards clears this same object at
    /// the next read unless the batched path has replaced it.
    /// </summary>
    private System.Collections.ArrayList _lbGetLeaderboardResultsList = new System.Collections.ArrayList();

    #endregion // Get Leaderboard

    #region UI

    private void WriteDebug(string message)
    {
        Debug.Log(message);
        _lastMessage = message;
        // Unity's object truth test is false when StatusField is unassigned or destroyed, so the
        // label update is skipped in those cases.
        if (StatusField)
            StatusField.text = "DEBUG: " + _lastMessage;
    }

    #endregion // UI

    #region Inspector

    /// <summary>
    /// Cognito identity pool used to build the credentials for both AWS clients.
    /// </summary>
    [SerializeField] private string IdentityPoolId = string.Empty;
    /// <summary>
    /// ClientId and GameId must be set in the inspector, or Awake throws. They name the DynamoDB
    /// tables and are sent with each published score.
    /// </summary>
    [SerializeField] private string ClientId = string.Empty;
    [SerializeField] private string GameId = string.Empty;
    [SerializeField] private UnityEngine.UI.Text StatusField;
	/// <summary>
	/// Optional; receives a ScoreValidationObject after each successful publish.
	/// </summary>
	public ScoreValidatorClass localHighscoreManager;

    #endregion // Inspector
}
