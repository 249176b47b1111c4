/*
 * Collects game events and errors and sends each one to a web endpoint. When isEditor is false it
 * also sends them to Flurry and the Google Analytics bridge, and a few tags go to AppsFlyer. The
 * constructor hooks unhandled exceptions and LogManager output, so crashes and asserts become
 * ERROR_EVENT reports. Public report methods build a parameter dictionary, often wrapped by
 * Reporter with standard player fields, and reportEventToDataBase merges in the shared and
 * persistent parameters held on the instance before posting. The analytics libraries get only the
 * tag and the caller's own parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SlotsCoins;

namespace MelriRia
{
	/// <summary>
	/// Analytics manager.
	/// Handle all events reporting initiated by the client or the framework 
	/// </summary>
	public class AnalyticsManager
	{
		readonly string ERROR_EVENT = "ERROR_EVENT";

		GoogleAnalyticBridge googleAnalytics = new GoogleAnalyticBridge();		
		FlurryAgent flurry;
		
		/// <summary>
		/// Extra fields appended to every database report until ClearSharedParameters empties them.
		/// persistentSharedParmeters works the same way but survives that clear. In both, a key the
		/// event already carries is not overwritten.
		/// </summary>
		Dictionary<string, string> sharedParameters = new Dictionary<string, string>();
		Dictionary<string, string> persistentSharedParmeters = new Dictionary<string, string>();
		
		static AnalyticsManager instance;
		
		bool isEditor;
		
		IPlayer player;
		
		const int maxSharedParamets = 5;
		
		static Dictionary<string, string> flurryEventsTagConveter = new Dictionary<string, string>{
			{"SESSION_START" , "Session Start"},
			{"SCATTER" , "Got Scatter"},
			{"BONUS" , "Got Bonus"},
			{"JACKPOT" , "Got Jackpot"},
			{"BIG_WIN" , "Got Big Win"},
			{"LEVEL_UP" , "Level Up"},
			{"FLYING_SACK" , "Got flying sack"},
			{"NO_MORE_COINS" , "No More Coins"},
			{"MORE_GAMES_OPENED" , "More Games Pressed"},
			{"SLIDING_OFFER_CALLED" , "MelriRia sliding ad was called"},
			{"SLIDING_OFFER_SHOWN" , "MelriRia sliding ad was shown"},
			{"SLIDING_OFFER_CLICKED" , "MelriRia sliding ad was clicked"},
			{"PURCHASE","Purchase" },
			{"HOURLY_COLLECT", "Collect Pressed"},
			{"GAMBLE_PRESSED" , "Gamble Pressed"},
		};
		
		/// <summary>
		/// Replacing an existing key is always allowed. A new key is refused with a warning only
		/// once the count already exceeds maxSharedParamets. With the limit 5, adds at counts 0
		/// through 5 succeed, so six keys fit and a seventh new key is dropped.
		/// </summary>
		public void setSharedParameter(string key, string value) {
			
			if(sharedParameters.ContainsKey(key)==false) {
				if(maxSharedParamets < sharedParameters.Count){
					LogManager.sharedManager.LogWarnning("AnalyticsManager::Tried to insert a Shared Parameter passed max shared parameters using key:" + key);
					return;
				}
				sharedParameters.Add(key, value);
			} else {
				sharedParameters[key]  = value;
			}
			
		}
		
		public void removeSharedParameter(string key , string value) {
			if(sharedParameters.ContainsKey(key)) {
				sharedParameters.Remove(key);
			}
		}
		
		public void setPersistentSharedParameter(string key, string value) {
			if(persistentSharedParmeters.ContainsKey(key)==false) {
				persistentSharedParmeters.Add(key, value);
			} else {
				persistentSharedParmeters[key]  = value;
			}
		}
		
		public void removePersistentSharedParameter(string key) {
			if(persistentSharedParmeters.ContainsKey(key)) {
				persistentSharedParmeters.Remove(key);
			}
		}
		
		// Clear any shared parameters, those that should be kept are unaffected 
		public void ClearSharedParameters() {

			sharedParameters.Clear();
		}
		
		/// <summary>
		/// Creates the instance on the first call and returns the same one afterwards. The
		/// constructor is public, so an instance made with new registers its own error handlers as
		/// well.
		/// </summary>
		public static AnalyticsManager sharedManager() {
			if(instance==null) {
				instance = new AnalyticsManager();
			}
			
			return instance;
		}
		
		public AnalyticsManager ()
		{
			
			Debug.Log ("AnalyticsManager Register to System logs");
            System.AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
			LogManager.sharedManager.RegisterForLogs (LogCallbackHandler);
			
			// Flurry is only created when isEditor is false, and most Flurry calls in the other
			// methods sit behind the same check.
			if(isEditor == false) {
				flurry = new FlurryAgent();	
			}
		}
		
		public void setPlayer(IPlayer player) {
			this.player = player;	
		}
		
		/// <summary>
		/// Ignores events whose object is not an Exception. Any failure while reporting is caught
		/// and written to the console, so it is not rethrown from the handler.
		/// </summary>
		void HandleUnhandledException (object sender, System.UnhandledExceptionEventArgs args)
		{
			if (args == null || args.ExceptionObject == null)
				return;
			
			if (!(args.ExceptionObject is Exception))
				return;
			
			try {
				Exception e = (Exception)args.ExceptionObject;
				
				OnError (e , args.IsTerminating );
			} catch (Exception E) {
				Debug.Log (E.Message);
			}
		}
		
		/// <summary>
		/// Only Assert and Exception log entries are reported; the message and its stack trace
		/// become the error report's parameters.
		/// </summary>
		void LogCallbackHandler (string name, string stack, LogType type)
		{
			if (type != LogType.Assert && type != LogType.Exception)
				return;
			
			try {
				OnError (name , stack);
			} catch (Exception E) {
				Debug.Log (E.Message);
			}
			
		}
		
		void OnError (string name, string stack)
		{
			
			if(isEditor == false) {
				Dictionary<string, string > parameters = new Dictionary<string, string>();
				parameters.Add ("StackTrace" , stack);
				parameters.Add ("Message" , name);
				
				this.reportEventWithStandardParameters ( ERROR_EVENT, parameters);
				

			}
			
		}
		
		/// <summary>
		/// Besides the message and stack trace, this exception version records the exception's
		/// Source and whether the runtime is terminating.
		/// </summary>
		void OnError (Exception e, bool isTerminating)
		{
			if(isEditor == false) {
				Dictionary<string, string >  parameters = new Dictionary<string, string>();
				parameters.Add ("StackTrace" , e.StackTrace);
				parameters.Add ("isTerminating" , isTerminating.ToString());
				parameters.Add ("Message" , e.Message);
				parameters.Add ("Source" , e.Source);
				
				this.reportEventWithStandardParameters ( ERROR_EVENT , parameters );

			}			
		}
		
		/// <summary>
		/// Reports a spin
		/// </summary>
		/// <param name='win_amount'>
		/// Win_amount.
		/// </param>
		/// <param name='lines'>
		/// Lines.
		/// </param>
		/// <param name='total_bet'>
		/// Total_bet.
		/// </param>
		/// <param name='odds_id'>
		/// Odds_id.
		/// </param>
		/// <param name='spin_tag'>
		/// Spin_tag.
		/// </param>
		/// <param name="race_id">
		/// if this is part of a Race this is the ID of that race
		/// </param>
		public void ReportSpin (long winAmount, int lines, long total_bet, string odds_id, string spin_tag, string race_id="N/A", long original_bet = 0)
		{
			// makeSpinReport builds the parameter set. race_id is added only when the caller
			// passed a race, because the default "N/A" marks a spin outside any race. The event
			// then goes out through reportEvent, which adds no further standard fields.
			Dictionary<string,string> parameters = Reporter.makeSpinReport(player, winAmount, lines, total_bet, odds_id, spin_tag, original_bet);
			
			
			if(race_id != "N/A")
				parameters.Add("race_id", race_id);
			
			this.reportEvent ("SPIN", parameters);
		}
		
		public void startSession(){
			if(isEditor == false) {
				flurry.onStartSession(GameConfig.data.FLURRY_API_KEY);	
			}
		}
		
		public void endSession() {
			if(isEditor == false) {
				flurry.onEndSession();
			}
		}
		
		
		
		// Report an event with parameters to the server
		[System.Obsolete]
		public void reportEvent(string event_tag, Dictionary<string, string> parameters = null )
		{	
			
			// With no parameters, the one-argument logEvent also writes the tag to LogManager. An
			// empty dictionary is put in place so the database merge below can iterate it.
			if(parameters == null)
			{
				this.logEvent(event_tag);
				parameters = new Dictionary<string, string>();
			}
			else
			{
				this.logEvent(event_tag , parameters );
			}
				
			reportEventToDataBase(event_tag, parameters);
		}
		
		// Report an event without any parameters to the server
		public void reportEventWithStandardParameters(string event_tag)
		{
			Dictionary<string,string> parameters = Reporter.makeStandardReport(player);
			reportEventToDataBase(event_tag, parameters);
			
			this.logEvent(event_tag);
		}
		
		// Report an event with parameters to the server
		public void reportEventWithStandardParameters(string event_tag, Dictionary<string, string> parameters )
		{	
			
			
			
			// The database gets Reporter's standard fields plus the caller's parameters, while
			// Flurry gets only the caller's original dictionary.
			Dictionary<string,string> reportParameters = Reporter.makeStandardReportWithParameters(player , parameters);
		
			reportEventToDataBase(event_tag, reportParameters);
			
			this.logEvent(event_tag , parameters );
		}
		
		/// <summary>
		/// Builds one ServerRequest in this order: event_tag, then the event parameters, then
		/// shared and persistent parameters whose keys the event does not already use, so event
		/// values win. Example: an event with coins=10 and shared coins=5, level=3 sends coins=10
		/// and level=3. The response callback does nothing.
		/// </summary>
		void reportEventToDataBase(string event_tag, Dictionary<string, string> parameters) {
			try
			{
				ServerRequest request = ServerRequest.createRequest();

				request.addField("event_tag", event_tag );

				// Handle event specific parameters

				foreach(var val in parameters.Keys) {
					request.addField(val, parameters[val] );
				}

				// Append shared parameters
				
				foreach(var val in sharedParameters.Keys) {
					if(parameters.ContainsKey(val) == false)
						request.addField(val, sharedParameters[val] );
				}
				
				foreach(var val in persistentSharedParmeters.Keys) {
					if(parameters.ContainsKey(val) == false)
						request.addField(val, persistentSharedParmeters[val] );
				}


				request.sendRequest("reportevent.php", (www) => {
				});
				
				ReportToAppsflyer(event_tag , parameters);
				
			} catch (Exception E) { 
				
				// On any exception the crash is logged to Flurry, Google Analytics and the Unity
				// console, and then turned into an ERROR_EVENT unless it came from one.
				Dictionary<string, string> flurryParams = new Dictionary<string, string>();
				flurryParams.Add("message", E.Message);
				flurry.logEvent("reportEvent crash AnalyticsManager", flurryParams);
				
				googleAnalytics.logEvent("reportEvent crash AnalyticsManager");
				
				Debug.LogError(E.Message);
				// An error inside ERROR_EVENT reporting is not passed to OnError again.
				if(event_tag != ERROR_EVENT)
					OnError(E, false);
			}
		}
		
		/// <summary>
		/// Forwards four tags to AppsFlyer. Interstitial clicks and seen reward videos also add a
		/// generic "ad_action" event, while the two coin store tags go alone. Each forwarded event
		/// carries an empty dictionary, not the event's parameters, and other tags send nothing.
		/// </summary>
		private void ReportToAppsflyer(string event_tag , Dictionary<string,string> parameters) {

			if(event_tag == "INTERSTITIAL_CLICKED") {
				AppsFlyer.trackRichEvent(event_tag , new Dictionary<string, string>());
				AppsFlyer.trackRichEvent("ad_action" , new Dictionary<string, string>());
			}

			if(event_tag == Reporter.REPORT_FREE_COINS_VIDEO_SEEN) {
				AppsFlyer.trackRichEvent(event_tag , new Dictionary<string, string>());
				AppsFlyer.trackRichEvent("ad_action" , new Dictionary<string, string>());
			}
			
			if(event_tag == "COIN_STORE_OPEN") {
				AppsFlyer.trackRichEvent(event_tag, new Dictionary<string , string>());
			}
			
			if(event_tag == "COIN_STORE_BUY_PRESS") {
				AppsFlyer.trackRichEvent(event_tag, new Dictionary<string, string>());
			}
		}
		
		private void logEvent(string log)
		{
			LogManager.sharedManager.Log (log);
			if(isEditor == false) {
				googleAnalytics.logEvent(log);
                flurry.logEvent(getFlurryEvent(log));
			}
		}
		
		void logEvent(string log, Dictionary<string,string> parameters)
		{
			if(isEditor == false) {
				googleAnalytics.logEvent(log);
				flurry.logEvent(getFlurryEvent(log), parameters);
			}
		}

		/// <summary>
		/// Returns the readable Flurry name for a known tag, else the tag itself: "LEVEL_UP"
		/// becomes "Level Up", while "SPIN" stays "SPIN".
		/// </summary>
		string getFlurryEvent(string eventString)
		{
			string flurryEventName = eventString;
			
			if(flurryEventsTagConveter.ContainsKey(eventString))
			{
				flurryEventName = flurryEventsTagConveter[eventString];
			}
			
			return flurryEventName;
		}
		
		public void LogTimingEvent(string action) {
			googleAnalytics.logTimingEvent (action);
		}
	}
	
	/// <summary>
	/// Every method here has an empty body, so calls routed to this bridge return without side
	/// effects.
	/// </summary>
	public class GoogleAnalyticBridge
	{
		public void logEvent(string eventID){
		}
		
		public void logEvent(string eventID, string label, int value){
		}

		public void logTimingEvent(string action) {
		}
	}
}
