using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GoogleAnalytics : MonoBehaviour
{
	// Singleton instance of this class.
	static GoogleAnalytics instance;
	
	// Tracking property ID. For example: UA-XXXXXX-XX
	public string propertyID;
	
	// Bundle ID
	public string bundleID;
	
	// Application name
	public string appName;
	
	// Application version, optional
	public string appVersion;
	
	// Resolution string
	private string screenRes;

	// Client ID
	private string clientID;
	
	// The GA singleton instance has been instantiated once -- prevent any future instances from being created.
	private void Awake()
	{
		// Only the first instance survives and persists across scene loads; later copies destroy
		// their own game object so each hit is queued by one tracker.
		if (instance)
			DestroyImmediate(gameObject);
		else
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		
		// Store off the res string
		screenRes = Screen.width + "x" + Screen.height;
		
		// Get the device's unique ID
		clientID = SystemInfo.deviceUniqueIdentifier;
		
		// Store off the version string
		if (appVersion == string.Empty)
			appVersion = VersionState.VersionString;
	}
	
	// Send an event to the tracker that the application is quitting.
	private void OnApplicationQuit()
	{
		LogSessionEnd();
	}

	// Log a screen view
	public static void LogScreen(string title, bool startSession=false)
	{
		// Hits are dropped silently when no tracker exists.
		if (instance == null)
			return;
		
		// Title is URL-escaped so spaces or ampersands can't break the query string.
		string hitString = "&t=screenview&cd=" + WWW.EscapeURL(title);
		
		// If this is the initial log screen, start the session
		if (startSession)
			hitString += "&sc=start";
		
		// Insert into the analytics queue
		instance.InsertIntoQueue(hitString);
	}
	
	// Log a session end
	public static void LogSessionEnd()
	{
		if (instance == null)
			return;
		
		instance.InsertIntoQueue("&t=screenview&cd=Quit&sc=end");
	}
	
	// Log an event
	public static void LogEvent(string category, string action, string label="", int value=0)
	{
		if (instance == null)
			return;
		
		string eventString = "&t=event&ec=" + WWW.EscapeURL(category) + "&ea=" + WWW.EscapeURL(action) + "&el=" + WWW.EscapeURL(label) + "&ev=" + value;
		
		instance.InsertIntoQueue(eventString);
	}
	
	// Log an in-app purchase
	public static void LogPurchase(string receipt, PurchasableItem item)
	{
		if (instance == null)
			return;
		
		// The billing platform name is sent as the transaction affiliation.
		string appInfo = WWW.EscapeURL((Unibiller.BillingPlatform).ToString());
		receipt = WWW.EscapeURL(receipt);
		
		// Log the transaction
		string hitString = "&t=transaction&ti=" + receipt + "&ta=" + appInfo + "&cu=" + item.isoCurrencySymbol + "&tr=" + item.priceInLocalCurrency;
		// Both hits carry the same escaped receipt as transaction id, which ties the item hit to
		// its transaction.
		instance.InsertIntoQueue(hitString);
		
		// Log the item
		hitString = "&t=item&ti=" + receipt + "&cu=" + item.isoCurrencySymbol + "&in=" + WWW.EscapeURL(item.name) + "&ip=" + item.priceInLocalCurrency + "&iq=1&ic=gems&ic=" + item.Id;
		instance.InsertIntoQueue(hitString);
	}
	
	// Returns a URL string base for this application, not including
	// any parameters.
	private string URLBase
	{
		get
		{
			// Rebuilt for every hit, so language and other fields are read at send time.
			string lang = PreHelpers.GetLanguageCode();
			
			string newUrl = "http://www.google-analytics.com/collect?v=1&ul=" + lang + "&sr=" + screenRes + "&an=" + WWW.EscapeURL(appName) + "&tid=" + propertyID + "&aid=" + bundleID + "&cid=" + WWW.EscapeURL(clientID) + "&av=" + WWW.EscapeURL(appVersion);
			
			return newUrl;
		}
	}
	
	// Generates a URL parameter to prevent cache hits
	private string CacheBuster()
	{
		// Unity's integer Range excludes the upper bound, giving 1 to 999998.
		int buster = UnityEngine.Random.Range(1, 999999);
		return "&z=" + buster;
	}
	
	// Tracker hit stuff
	private Queue<AnalyticsHit> analyticsQueue;

	/// <summary>
	/// Stops a second sender coroutine from starting while one is draining the queue.
	/// </summary>
	private bool queueRunning;
	
	// Adds a string of hit fields to the queue, and instantiates the queue if needed.
	private void InsertIntoQueue(string fields)
	{
		// Initialize the queue
		if (analyticsQueue == null)
			analyticsQueue = new Queue<AnalyticsHit>();
		
		// Insert a hit
		AnalyticsHit hit = new AnalyticsHit(fields);
		analyticsQueue.Enqueue(hit);
		
		// Start the queue if it's not running
		if (!queueRunning)
			StartCoroutine(ProcessQueue());
	}

	// Queue tracker item
	private class AnalyticsHit
	{
		// Hit fields string
		public string hitFields;
		
		// Time that this hit was created
		private DateTime created;
		
		// Constructor
		public AnalyticsHit(string fields)
		{
			hitFields = fields;
			// Kept in UTC so ToString can report queue time, e.g. a hit created 1500 ms before
			// sending gets "&qt=1500".
			created = DateTime.UtcNow;
		}
		
		// Return the hit string
		public override string ToString()
		{
			// Get the time elapsed
			int hitTime = (int)(DateTime.UtcNow - created).TotalMilliseconds;
			
			// Return the fields string
			return hitFields + "&qt=" + hitTime;
		}
	}
	
	// Processes the queue and sends analytics hits
	private IEnumerator ProcessQueue()
	{
		// Sends hits one at a time in enqueue order; each request completes before the next is
		// dequeued.
		queueRunning = true;
		
		while (true)
		{
			// Break at the end of the queue
			AnalyticsHit hit;
			try
			{
				// Dequeue throws on an empty queue, which ends the loop; hits added while a
				// request is pending are sent by this same loop.
				hit = analyticsQueue.Dequeue();
			}
			catch (System.InvalidOperationException)
			{
				break;
			}
			
			// Form the request URL
			string url = URLBase + hit.ToString() + CacheBuster();
			
			// Send the request
			WWW req = new WWW(url);
			
			// Wait for the request
			yield return req;
		}
		
		queueRunning = false;
	}
}
