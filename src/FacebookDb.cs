/*
 * Plain data holders for sign-in and permission flags, the current user, friends and received app
 * requests. They contain no logic, and the only defaults are isVirginDb true and lastRequestMeDt
 * at DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

public class FacebookDb
{
	public int dbSchemaVersion;
	
	public bool isVirginDb = true;
	public bool isAppLoggedIn;
	public bool isGetPublishPermission;
	public bool isGetReadPermission;
	
	public DateTime lastRequestMeDt = DateTime.MinValue;

	public FacebookUser me;
	public List<FacebookUser> friends;
	
	public List<FacebookAppRequest> appRequests;
}

public class FacebookAppRequest
{
	public string id;
	public string data;
	public string fromUserId;
	public string fromUserName;
	public string actionType;
	public string objectTitle;
	public string objectId;
	public bool isWaitForDelete;
}
