using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The running race of the lobby (the "RaceManager" prefab): whether it is on, the bet range
	/// that counts, what it scores, and the player's score so far. It polls the leaderboard from the
	/// server (sending the player's score); a race the reply names starts when none runs, with the
	/// race-started popup. While the race runs it counts its time down, ranks the player among the
	/// others, and ends the race when the time is up, with the race-ended popup.
	/// </summary>
	public class RaceManager : MonoBehaviour
	{
		/// <summary>
		/// One row of the race leaderboard: the player's id, name and score, and whether it is this player.
		/// </summary>
		public class PlayerInLeaderBoard
		{
			public string playerID;
			public string playerName;
			public long playerScore;
			public bool isThisTheActualPlayer;
		}

		/// <summary>
		/// A leaderboard player's picture and country picture.
		/// </summary>
		public class PlayerPictures
		{
			public Sprite currentSprite;
			public Sprite countrySprite;
		}

		public const string PLAYER_ID = "player";
		private const float POLL_INTERVAL = 10f;

		public bool isRaceEnabled;
		public long minimalRaceBet;
		public long maximalRaceBet;
		public ePandaRaceType raceType;
		public long playerScore;
		public string raceTitle = string.Empty;
		public string raceDescription = string.Empty;
		public long prizePool;
		public long[] prizesArray = new long[0];
		public List<string> raceMachines = new List<string>();
		public float raceTimeLeft;
		public bool isRaceConnected;
		public Dictionary<string, PlayerPictures> IDToSpriteDict = new Dictionary<string, PlayerPictures>();

		private List<PlayerInLeaderBoard> m_OtherPlayers = new List<PlayerInLeaderBoard>();
		private int m_PlayerRank;
		private string m_RaceId;

		// Set when a poll moved the player to another rank, until the leaderboard has refocused.
		public bool playerRankWasUpdated { get; private set; }

		// Raised once a poll's answer is in and the player is ranked.
		public event Action onLeaderboardUpdated;

		public string formattedRaceTime
		{
			get
			{
				int seconds = Mathf.Max(0, Mathf.CeilToInt(raceTimeLeft));
				return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
			}
		}

		private void Start()
		{
			StartCoroutine(pollLeaderboard());
		}

		private void Update()
		{
			if (!isRaceEnabled)
			{
				return;
			}
			raceTimeLeft -= Time.deltaTime;
			if (raceTimeLeft <= 0f)
			{
				raceTimeLeft = 0f;
				isRaceEnabled = false;
				GameObject popupPrefab = ResourceManager.sharedManager.LoadPrefab("RaceEndedPopup");
				if (popupPrefab != null)
				{
					((GameObject)Instantiate(popupPrefab)).GetComponent<RaceEndedPopupScript>().Show(this);
				}
			}
		}

		public void ResetRankForNetPoll()
		{
			playerRankWasUpdated = false;
		}

		// Everyone in the race, the player among them, from the highest score down; on equal
		// scores the player ranks first.
		public List<PlayerInLeaderBoard> getSortedLeaderBoardDesc()
		{
			List<PlayerInLeaderBoard> leaderboard = new List<PlayerInLeaderBoard>(m_OtherPlayers);
			PlayerInLeaderBoard me = new PlayerInLeaderBoard();
			me.playerID = PLAYER_ID;
			me.playerName = PLAYER_ID;
			me.playerScore = playerScore;
			me.isThisTheActualPlayer = true;
			leaderboard.Add(me);
			leaderboard.Sort((a, b) => a.playerScore != b.playerScore ? b.playerScore.CompareTo(a.playerScore) : b.isThisTheActualPlayer.CompareTo(a.isThisTheActualPlayer));
			return leaderboard;
		}

		// Takes a "raceleaderboard" reply ({"success":true,"race":{...},"leaderboard":[{"id","name",
		// "score"}]}): the race it names starts when none runs and it is not the one that ran last;
		// then the others' entries rank the player among them.
		public void setLeaderboard(JSONObject response)
		{
			isRaceConnected = response.hasFieldOfType("success", JSONObject.Type.BOOL) && response.GetField("success").b;
			if (!isRaceConnected)
			{
				return;
			}
			JSONObject race = response.GetField("race");
			if (!isRaceEnabled && race != null && race.GetField("id").str != m_RaceId)
			{
				startRace(race);
			}
			m_OtherPlayers.Clear();
			JSONObject leaderboard = response.GetField("leaderboard");
			if (leaderboard != null && leaderboard.IsArray)
			{
				foreach (JSONObject entry in leaderboard.list)
				{
					PlayerInLeaderBoard other = new PlayerInLeaderBoard();
					other.playerID = entry.GetField("id").str;
					other.playerName = entry.GetField("name").str;
					other.playerScore = (long)entry.GetField("score").n;
					m_OtherPlayers.Add(other);
				}
			}
			int rank = getSortedLeaderBoardDesc().FindIndex(entry => entry.isThisTheActualPlayer) + 1;
			if (rank != m_PlayerRank)
			{
				m_PlayerRank = rank;
				playerRankWasUpdated = true;
			}
			if (onLeaderboardUpdated != null)
			{
				onLeaderboardUpdated();
			}
		}

		// A race of the reply ({"id","title","description","type","min_bet","max_bet","prize_pool",
		// "prizes":[...],"machines":[...],"time_left" in seconds}): the player starts it from nothing.
		private void startRace(JSONObject race)
		{
			m_RaceId = race.GetField("id").str;
			raceTitle = race.GetField("title").str;
			raceDescription = race.GetField("description").str;
			raceType = (ePandaRaceType)Enum.Parse(typeof(ePandaRaceType), race.GetField("type").str);
			minimalRaceBet = (long)race.GetField("min_bet").n;
			maximalRaceBet = (long)race.GetField("max_bet").n;
			prizePool = (long)race.GetField("prize_pool").n;
			prizesArray = race.GetField("prizes").list.Select(prize => (long)prize.n).ToArray();
			raceMachines.Clear();
			raceMachines.AddRange(race.GetField("machines").list.Select(machine => machine.str));
			raceTimeLeft = (float)race.GetField("time_left").n;
			playerScore = 0;
			isRaceEnabled = true;
			GameObject popupPrefab = ResourceManager.sharedManager.LoadPrefab("RaceStartedPopup");
			if (popupPrefab != null)
			{
				((GameObject)Instantiate(popupPrefab)).GetComponent<RaceStartedPopupScript>().Show(this);
			}
		}

		private IEnumerator pollLeaderboard()
		{
			while (true)
			{
				ServerRequest request = ServerRequest.createRequest();
				request.addField("score", playerScore.ToString());
				request.addField("race_type", raceType.ToString());
				request.sendRequest("raceleaderboard.php", delegate(ServerResponse response) {
					setLeaderboard(new JSONObject(response.text));
				}, delegate(ServerResponse response) {
					isRaceConnected = false;
				});
				yield return new WaitForSeconds(POLL_INTERVAL);
			}
		}
	}
}
