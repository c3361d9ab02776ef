/*
 * Fetches three small text files at startup: the published version, the message of the day and a
 * store link. It then derives whether this build is current, out of date or newer than the
 * release, and sets Complete once every field is filled. MainMenu polls Complete before reading
 * the other fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace IXVITOR.FR
{
	public class WebInfo : Singleton<WebInfo>
	{
	    public enum ReleaseStates
	    {
	    	Current,
	    	OutOfDate,
	    	Development
	    }
	    
	    static Uri _baseUrl = new Uri("https://studio.example/foreveracers/");
	    
	    public bool Complete;
	    public ReleaseStates ReleaseState;
		public Version PublishedVersion;
		public string MessageOfTheDay;
	    public bool AvailableOnSteam;
	    public string SteamUrl;

	    Uri _versionUri = new Uri(_baseUrl, "version.txt");
	    Uri _motdUri = new Uri(_baseUrl, "motd.txt");
	    Uri _steamCheckUri = new Uri(_baseUrl, "steam.txt");

	    void Start ()
		{
			StartCoroutine(Request());
	    }

	    public void Init ()
	    {
	    }

	    IEnumerator Request ()
	    {
	    	// All three requests start before the first wait, so they download in parallel; the
	    	// waits then finish in order.
	    	var publishedVersion = new WWW(_versionUri.ToString());
	    	var motd = new WWW(_motdUri.ToString());
	    	var steamUrl = new WWW(_steamCheckUri.ToString());
	    	
	    	yield return publishedVersion;
	    	yield return motd;
	    	yield return steamUrl;

	    	// An unparsable version string falls back to the game's own version, which gives
	    	// Current.
	    	PublishedVersion = GetVersionFromString(publishedVersion.text);
	    	MessageOfTheDay = GetWebText(motd);
	    	SteamUrl = GetWebText(steamUrl);

	    	ReleaseState = GetReleaseState();
	    	AvailableOnSteam = GetSteamAvailability();
	    	Complete = true;
	    }

	    string GetWebText (WWW www)
	    {
	    	if (!IsValidType(www)) {
	    		return string.Empty;
	    	}
	    	return www.text;
	    }

	    bool IsValidType (WWW www)
	    {
	    	string contentType;
	    	if (www.responseHeaders == null || !www.responseHeaders.TryGetValue("Content-Type", out contentType) || contentType == null) {
	    		return false;
	    	}
	   		contentType = contentType.ToLower();
	    	// Anything but plain text (with or without a charset), such as an HTML error page,
	    	// counts as no text; header missing also gives an empty result.
	    	return contentType.Split(';')[0].Trim() == "text/plain";
	    }
	    
	    Version GetVersionFromString (string versionString)
	    {
	    	try {
	    		return new Version(versionString);
	    	}
	    	catch {
	    		return About.GameVersion;
	    	}
	    }
	    
	    ReleaseStates GetReleaseState ()
	    {
	    	// Example: game 1.2 against published 1.3 gives OutOfDate; 1.4 against 1.3 gives
	    	// Development.
	    	if (About.GameVersion > PublishedVersion) {
	    		return ReleaseStates.Development;
	    	}

	    	if (About.GameVersion < PublishedVersion) {
	    		return ReleaseStates.OutOfDate;
	    	}

	    	return ReleaseStates.Current;
	    }

	    bool GetSteamAvailability ()
	    {
	    	// A blank or non-plain-text reply gives an empty string, which is not a well-formed
	    	// absolute URI, so the store is reported unavailable.
	    	return Uri.IsWellFormedUriString(SteamUrl, UriKind.Absolute);
	    }
	}
}
