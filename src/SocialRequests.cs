/*
 * Game requests between social friends: asking for an object (a life) or sending one. Each
 * incoming request carries its sender, the mode and the object id as payload. The social network
 * is not part of this build and there is never a session, so no request is pending and sending or
 * deleting requests fails.
 */
using System;
using System.Collections.Generic;

public class SocialRequests
{
	public enum RequestMode
	{
		Ask,
		Send
	}

	/// <summary>
	/// A request as the social network keeps it, known by its id.
	/// </summary>
	public class Request
	{
		public string id;
	}

	public class ObjectRequest
	{
		public SocialFriend friend;
		public Request request;
		public RequestMode mode;
		public string objectId;
	}

	private static SocialRequests _instance = null;

	public void getPendingRequestsWithPayload(Action<List<ObjectRequest>> callback)
	{
		callback(new List<ObjectRequest>());
	}

	public void askForObject(string message, List<string> user_ids, string object_id, CallbackSuccess callback)
	{
		callback(false);
	}

	public void sendObject(string message, List<string> user_ids, string object_id, CallbackSuccess callback)
	{
		callback(false);
	}

	public void deleteRequests(List<Request> requests, CallbackSuccess callback)
	{
		callback(false);
	}

	public static SocialRequests Instance
	{
		get {
			if (_instance == null) {
				_instance = new SocialRequests();
			}
			return _instance;
		}
	}
}
