/*
 * Stores and loads challenge progress through PlayerPreferencesWriter. The key is the stage tag,
 * then "_Challenge_", then the challenge id. The accumulated count is stored under that key and
 * the completion flag under the same key plus "_complete". For example, an empty tag and id "abc"
 * use "_Challenge_abc" and "_Challenge_abc_complete". A read returns null until the accumulated
 * key has been saved once.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public class ChallengeSavedStateController {
		static readonly string STORAGE_SUFFIX = "_Challenge_";
		private string m_RequestTag;

		[System.Serializable]
		public class ChallengeState {
			public bool complete;
			public int accumulated;
		}

		public ChallengeSavedStateController(string stage) {
			// Null and empty stages both give the empty tag, so they share one key space.
			m_RequestTag = string.IsNullOrEmpty(stage) ? String.Empty : stage;
		}

		public ChallengeState GetChallengeState(string id) {
			// Null until the challenge was saved once, so callers keep their serialized values.
			string key = m_RequestTag + STORAGE_SUFFIX + id;
			// Only the accumulated key is checked for presence.
			if (!PlayerPreferencesWriter.HasKey(key)) {
				return null;
			}
			ChallengeState state = new ChallengeState();
			state.accumulated = PlayerPreferencesWriter.GetInt(key);
			state.complete = PlayerPreferencesWriter.GetBool(key + "_complete");
			return state;
		}

		public void SaveChallengeState(string id, bool complete, int accumulated) {
			ChallengeState state = new ChallengeState();
			state.accumulated = accumulated;
			state.complete = complete;
			// Builds the state object and writes it through the overload below.
			SaveChallengeState(id, state);
		}
		
		public void SaveChallengeState(string id, ChallengeState challenge_state) {
			string key = m_RequestTag + STORAGE_SUFFIX + id;
			PlayerPreferencesWriter.SetInt(key, challenge_state.accumulated);
			PlayerPreferencesWriter.SetBool(key + "_complete", challenge_state.complete);
			// Save runs after both values are set, so they are written together.
			PlayerPreferencesWriter.Save();
		}
	}
}
