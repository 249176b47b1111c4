/*
 * Asks the server whether the app may continue, then either replaces itself with a configured
 * stage or shows an exit dialog. setPlayer stores the player and calls connect, which shows
 * progress and sends a request to the login endpoint. A successful reply is parsed as JSON and
 * passed to onResponse. A failed request goes to onErrorResponse, whose retry button calls connect
 * again, so each retry sends a new request. If setPlayer runs before Awake, m_Text is still null
 * and the progress text is skipped.
 */
using UnityEngine;

using System;

namespace MelriRia
{
	public class ConnectionStage : AbstractStage {
		public string STAGE_NAME = "connectionstage";

		private static readonly string URL = "login.php";

		/// <summary>
		/// Must be a valid index into ASSET_BUNDLE_CONFIGURATIONS. It is read only when the server
		/// reports isvalid as true.
		/// </summary>
		[Header ("Index in GameConfig.AssetBundles of the Stage to open on valid connection:")]
		public int					m_AssetBundleIndex = 1;

		[Space(10)]
		public GameObject			m_TextObject;
		public GameObject			m_BufferObject;

		ITextComponent				m_Text;

		Player						m_Player;
		int						m_ConnectionTries;

		private void onResponse(JSONObject response) {
			// isvalid may arrive as a JSON boolean or as a string such as "true". TryParse leaves
			// it false on unparsable text, which leads to the exit dialog, not the retry path.
			bool isvalid = false;

			if (response.hasFieldOfType("isvalid", JSONObject.Type.BOOL)) {
				isvalid = response.GetField("isvalid").b;
			}else if(response.hasFieldOfType("isvalid", JSONObject.Type.STRING)){
				bool.TryParse(response.GetField("isvalid").str, out isvalid);
			}else{
				// A reply with no isvalid field is handled like a network failure, so the user is
				// offered a retry.
				onErrorResponse(string.Empty);
				return;
			}

			if (isvalid) {
				AppEnvironment.instance.ReplaceStage(GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS[m_AssetBundleIndex].name, StageOpenTriggerType.OnApplicationLaunch);
			} else {

				// The progress UI is hidden before the dialog appears. The server may send its own
				// message and button label, and each stays empty if absent.
				showScreenText(false);
				showBufferIndication(false);

				string buttonText = string.Empty;
				string text = string.Empty;

				if(response.hasFieldOfType("buttontext", JSONObject.Type.STRING)){
					buttonText = response.GetField("buttontext").str;
				}
				if(response.hasFieldOfType("text", JSONObject.Type.STRING)){
					text = response.GetField("text").str;
				}

				Dialog d = DialogManager.sharedManager().displayAlert(DialogManager.EXIT_DIALOG_NAME, text, buttonText, GameConfig.data.FIRST_STAGE);
				if(d!=null){
					// The dialog's only button ends the analytics session before the app quits.
					d.onButton1Press = delegate () {
						LogManager.sharedManager.Log("Exit");

						AnalyticsManager.sharedManager().reportEvent("Application Quit", null);
						AnalyticsManager.sharedManager().endSession();

						Application.Quit();
					};
				}
			}
		}

		private void onErrorResponse(string error_response) {
			// Button 1 ("No") quits and button 2 ("Yes") retries, and both handlers are attached
			// only if the dialog was created.
			Dialog d = DialogManager.sharedManager().displayDialog(DialogManager.EXIT_DIALOG_NAME, "An error with the network\nhas occured, try again?", "No", "Yes", GameConfig.data.FIRST_STAGE, false);
			if (d != null) {
				d.onButton1Press = delegate () {
					LogManager.sharedManager.Log("Exit");

					AnalyticsManager.sharedManager().reportEvent("Application Quit", null);
					AnalyticsManager.sharedManager().endSession();

					Application.Quit();
				};

				d.onButton2Press = delegate () {
					connect();
				};
			}
		}

		private void connect(){

			updateScreenText("Connecting...");
			showBufferIndication(true);

			ServerRequest request = Reporter.getStandardServerRequest(m_Player);
			request.sendRequest(
				URL, 
				(ServerResponse raw_response) => {

					JSONObject response = new JSONObject(raw_response.text, false);

					onResponse(response);
				},
				(ServerResponse raw_error_response) => {
					onErrorResponse(raw_error_response.error);
				}
			);
			
		}

		public override void open(Action onCompletion) {

		}

		public override void close(Action onCompletion) {

		}

		void Awake(){
			m_Text = m_TextObject.GetComponent<ITextComponent>();
		}
				
		void Start(){
			
		}
		
		private void showBufferIndication(bool show) {
			if (m_BufferObject != null) {
				m_BufferObject.SetActive(show);
			}
		}

		private void showScreenText(bool show) {
			if (m_TextObject != null) {
				m_TextObject.SetActive(show);
			}
		}

		private void updateScreenText(string text) {
			if (m_Text != null) {
				m_Text.text = text;
			}
		}

		/// <summary>
		/// Each call starts a new connection attempt at once.
		/// </summary>
		public override void setPlayer (Player player) {
			m_Player = player;

			connect();
		}

		public override string getStageName() {
			return STAGE_NAME;
		}

	}
}
