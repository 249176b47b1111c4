/*
 * Stores a player's trail progress per lobby in preferences: each challenge's accumulated score,
 * the unlocked state of each chapter node, and whether the first-time trail and machine screens
 * were seen. Every write flushes the preference writer at once. A static helper reports challenge
 * progress to the server and only logs the outcome.
 */
using UnityEngine;
using PandaPitchAdditions;

namespace MelriRia
{
    public class TrailData
    {
        private const int INITIAL_ACCUMULATED_AMOUNT = 0;
        private const bool INITIAL_COLLECT_STATE = false;

        private static readonly string ACCUMULATION_SUFFIX = "_accumulated";

        public TrailData() {
		
		}

        /// <summary>
        /// Uses the same key format as getTrailChallengeData, so the value set here is the one that
        /// method reads back.
        /// </summary>
        public void setTrailChallengeAccumulatedScore(string challenge_id, string lobbyTag, int newAccumulatedAmount){
            string key = lobbyTag + "_" + challenge_id + ACCUMULATION_SUFFIX;
            PlayerPreferencesWriter.SetInt(key, newAccumulatedAmount);
            PlayerPreferencesWriter.Save();
        }

        public bool getIsTrailNodeUnlocked(string lobbyTag, int chapterID, int nodeID)
        {
            // A missing key reads as locked.
            string nodeUnlockedKeyTag = lobbyTag + "_chapter_" + chapterID + "_node_" + nodeID;
            bool _isTrailNodeUnlocked = PlayerPreferencesWriter.HasKey(nodeUnlockedKeyTag) ? PlayerPreferencesWriter.GetBool(nodeUnlockedKeyTag) : false;
            return _isTrailNodeUnlocked;
        }


        public void setIsTrailNodeUnlocked(string lobbyTag, int chapterID, int nodeID, bool isUnlocked)
        {
                string nodeUnlockedKeyTag = lobbyTag + "_chapter_" + chapterID + "_node_" + nodeID;
                PlayerPreferencesWriter.SetBool(nodeUnlockedKeyTag, isUnlocked);
                PlayerPreferencesWriter.Save();
        }

        public PandaChallengeDataPack getTrailChallengeData(string challenge_id, string lobbyTag){
            var dataPack = new PandaChallengeDataPack();
            string key = lobbyTag + "_" + challenge_id + ACCUMULATION_SUFFIX;
			if (PlayerPreferencesWriter.HasKey(key))
			{
                dataPack.accumulated = PlayerPreferencesWriter.GetInt(key);
			}
			else{
                // A missing key is created at zero and flushed, so the next read takes the stored
                // branch.
                PlayerPreferencesWriter.SetInt(key, INITIAL_ACCUMULATED_AMOUNT);
                PlayerPreferencesWriter.Save();
                dataPack.accumulated = INITIAL_ACCUMULATED_AMOUNT;
            }

			return dataPack;
		}

        /// <summary>
        /// The accumulated score is sent as a decimal string, and the reply is handled in the
        /// callback.
        /// </summary>
        public static void sendUpdatePlayerChallengeDataToServer(IPlayer player, string challengeId, string trailId, int accumulated)
        {
			ServerRequest request = Reporter.getStandardServerRequest(player);
			request.addField("challenge_id", challengeId);
            request.addField("trail_id", trailId);
			request.addField("score", accumulated.ToString());
            request.addField("action", "UPDATE_CHALLENGE_PROGRESSION");

			request.sendRequest("trailplayerinformation.php", delegate(ServerResponse www) {
				LogManager.sharedManager.Log("trailplayerinformation:" + www.text);
				JSONObject jsonResponse = new JSONObject(www.text);
				// success stays false when the field is absent or not a boolean, which also logs
				// the warning; no retry or local change follows.
				bool success = false;
				if (jsonResponse.hasFieldOfType("success", JSONObject.Type.BOOL))
				{
					success = jsonResponse.GetField("success").b;
				}
                if (!success)
                {
                    LogManager.sharedManager.LogWarnning("Failed to update trail player information data!");
                }
			});
		}

		/// <summary>
		/// A missing key counts as not seen.
		/// </summary>
		public bool didPlayerSeeFirstTimeExpTrail(string lobbyTag)
		{
            string key = lobbyTag + "_SeenFirstTimeExpTrail";
			if (PlayerPreferencesWriter.HasKey(key))
			{
                return PlayerPreferencesWriter.GetBool(key);
			}
			return false;
		}

        public bool didPlayerSeeFirstTimeExpMachine(string lobbyTag)
        {
            string key = lobbyTag + "_SeenFirstTimeExpMachine";
            if (PlayerPreferencesWriter.HasKey(key))
            {
                return PlayerPreferencesWriter.GetBool(key);
            }
            return false;
        }

		/// <summary>
		/// Writes the key read by didPlayerSeeFirstTimeExpTrail and flushes at once.
		/// </summary>
		public void setFirstTimeExpTrailSeen(string lobbyTag)
		{
            string key = lobbyTag + "_SeenFirstTimeExpTrail";
            PlayerPreferencesWriter.SetBool(key, true);
            PlayerPreferencesWriter.Save();
		}

        public void setFirstTimeExpMachineSeen(string lobbyTag)
        {
            string key = lobbyTag + "_SeenFirstTimeExpMachine";
            PlayerPreferencesWriter.SetBool(key, true);
            PlayerPreferencesWriter.Save();
        }

	}			
}
