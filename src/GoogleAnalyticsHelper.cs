/*
 * Sends page views and events to Google Analytics as a GET request for the __utm.gif tracking
 * image, started as a WWW download. Settings must be called first to store the account and domain
 * that every later call reads; without a domain, LogEvent only logs a warning. LogPage is LogEvent
 * with no category, so it sends a plain page view.
 */
using UnityEngine;

using System;
using System.Security.Cryptography; 
 

using System.Collections;


public sealed class GoogleAnalyticsHelper
{
private static string accountid;
private static string domain;

static readonly GoogleAnalyticsHelper instance = new GoogleAnalyticsHelper();

static Hashtable requestParams = new Hashtable();								

public static void Settings (string p_accountid, string p_domain) {
	
	domain = p_domain;
	accountid = p_accountid;
	
}


public static void LogPage (string page) {
	
	
	LogEvent(page, "", "", "", 0);

	
}



public static void LogEvent (string page, string category, string action,string opt_label,int opt_value) {
	
		
	if(string.IsNullOrEmpty(domain)) {
		
		Debug.Log("GoogleAnalytics settings not set!");
		return;
		
	}
	
	// Random ids reused below: part_1 in the cookie strings, part_2 as both utmn and utmhid.
	Int64 part_1= UnityEngine.Random.Range( 10000000, 99999999 );
	Int64 part_2 = UnityEngine.Random.Range( 1000000000, 2000000000 );
	Int64 unix_epoch_secs = GetEpochTime();
	
	// Percent-encoded '=' and '|' keep the cookie value in utmcc intact inside the query string.
	string eq = "%3D";
	string pipe = "%7C";
	
	string utma = part_1+"."+part_2+"."+unix_epoch_secs+"."+unix_epoch_secs+"."+unix_epoch_secs+".2"+WWW.EscapeURL(";")+WWW.EscapeURL("+");
	string utmz= "utmcsr"+eq+"(direct)"+pipe+"utmccn"+eq+"(direct)"+pipe+"utmcmd"+eq+"(none)"+WWW.EscapeURL(";");
	string utmv = part_1+"."+unix_epoch_secs+"2.2.2."+utmz;
	
	// An empty page name falls back to the loaded scene's name.
	if(page.Length == 0) {
		
		page = Application.loadedLevelName;
	}
	                                                                                       
	// The table is static and shared by every call, so it is emptied first; Add would throw on a
	// key left over from the last call.
	requestParams.Clear();
	requestParams.Add("utmwv", "4.6.5");	
	requestParams.Add("utmn", part_2.ToString());	
	requestParams.Add("utmhn", WWW.EscapeURL(domain));	
	requestParams.Add("utmcs", "ISO-8859-1");	
	requestParams.Add("utmsr", Screen.currentResolution.width.ToString()+"x"+Screen.currentResolution.height.ToString()); // screen resolution
	requestParams.Add("utmsc", "24-bit");	
	requestParams.Add("utmul", "nl");	
	requestParams.Add("utmje", "0");	
	requestParams.Add("utmfl", "-");	
	requestParams.Add("utmdt", WWW.EscapeURL(page));
	requestParams.Add("utmhid", part_2.ToString());		
	requestParams.Add("utmr", "-");	
	requestParams.Add("utmp", page);	
	requestParams.Add("utmac", accountid);
	requestParams.Add("utmcc", "__utma"+eq+utma+"__utmz"+eq+utmv);	
	
	// Only with both category and action is this an event: Menu, Open, Start, 3 gives
	// 5(Menu*Open*Start)(3), while an empty label also drops the value, giving 5(Menu*Open).
	if(category.Length > 0 && action.Length > 0) {
		
		string utme = "5("+category+"*"+action;
		if(opt_label.Length > 0) {
			utme += "*"+opt_label+")("+opt_value+")";
		}
		else
			utme += ")";
		
		requestParams.Add("utme", utme);
		
		requestParams.Add("utmt", "event");
		
	}
	
		
	ArrayList request = new ArrayList();
	// Pairs are joined in the Hashtable's enumeration order, not the order they were added.
	foreach (string key in requestParams.Keys) {
		request.Add(key+"="+requestParams[key]);
	}	
	
	string url = "http://www.google-analytics.com/__utm.gif?"+String.Join("&",(string[])request.ToArray(typeof(string)));
	
	Debug.Log("[Google URL]"+url);	
		
	WWW www = new WWW(url);
	
}




static long GetEpochTime(){
        DateTime date1 = System.DateTime.UtcNow;
        DateTime date2 = System.Convert.ToDateTime("1/1/1970 0:00:00 AM");
        TimeSpan ts = date1.Subtract(date2);
        // Seconds since 1970 in UTC, e.g. 1 day 2 h 3 min 4 s gives 93784.
        long ret = ((ts.Days*24 + ts.Hours)*60 + ts.Minutes)*60 + ts.Seconds;
        return ret;
    }
	
}
