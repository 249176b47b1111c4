/*
 * Keeps three lists of machine tags in player preferences: recently played, popular and favorite.
 * Each list is stored as a JSON string shaped {"machines":[...]}. Every change reads the whole
 * list through getMachines, edits the copy and rewrites it through setMachines. No Save is called
 * in this class, so writing to disk relies on a later Save elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class LobbyPlayerPreferencesData
	{
		private const string RECENT_MACHINES_PLAYED = "recentMachinesPlayed";
		private const string POPULAR_MACHINES = "popularMachines";
		private const string FAVORITE_MACHINES = "favoriteMachines";
		/// <summary>
		/// This cap applies only to the recently played list.
		/// </summary>
		private int MAX_RECENT_MACHINES = 12;
		
		public LobbyPlayerPreferencesData(){}
		
		/// <summary>
		/// Keeps the list in most-recent-first order without duplicates. For example, adding B to
		/// [A,B,C] gives [B,A,C]. When the list holds 12 tags and a new one arrives, the oldest
		/// (last) tag is dropped before the insert.
		/// </summary>
		public void addMachineToRecent(string machineTag)
		{
			List<string> recentMachinesPlayed = getRecentMachinesPlayed();
			if(recentMachinesPlayed.Contains(machineTag))
			{
				recentMachinesPlayed.Remove(machineTag);
			}
			else if(recentMachinesPlayed.Count == MAX_RECENT_MACHINES)
			{
				//need to remove the last one 
				recentMachinesPlayed.RemoveAt(recentMachinesPlayed.Count - 1);
			}
			
			recentMachinesPlayed.Insert(0, machineTag);
			setMachines(recentMachinesPlayed, RECENT_MACHINES_PLAYED);
		}
		
		public void addMachineToFavorites(string machineTag)
		{
			List<string> favoriteMachines = getFavoriteMachines();
			// New favorites go to the front, and a tag that is already present keeps its place.
			// The list is rewritten in either case.
			if(!favoriteMachines.Contains(machineTag))
			{
				favoriteMachines.Insert(0, machineTag);
			}
			
			setMachines(favoriteMachines, FAVORITE_MACHINES);
		}
		
		public void removeMachineFromFavorites(string machineTag)
		{
			List<string> favoriteMachines = getFavoriteMachines();
			if(favoriteMachines.Contains(machineTag))
			{
				favoriteMachines.Remove(machineTag);
			}
			
			setMachines(favoriteMachines, FAVORITE_MACHINES);
		}
		
		/// <summary>
		/// Replaces the stored popular list wholesale with the given order.
		/// </summary>
		public void setPopularMachines(List<string> popularMachines)
		{
			setMachines(popularMachines, POPULAR_MACHINES);
		}
		
		private void setMachines(List<string> machinesList, string machinesKey)
		{
			// Builds a JSON array of tag strings and wraps it under the "machines" field, which is
			// the field getMachines reads back.
			JSONObject machines = new JSONObject();
			foreach(string machineTag in machinesList)
			{
				machines.Add(machineTag);
			}
			
			JSONObject machinesJSON = new JSONObject();
			machinesJSON.AddField("machines", machines);
			
			PlayerPreferencesWriter.SetString(machinesKey, machinesJSON.ToString());
		}
		
		public List<string> getRecentMachinesPlayed()
		{
			return getMachines(RECENT_MACHINES_PLAYED);
		}
		
		public List<string> getPopularMachines()
		{
			return getMachines(POPULAR_MACHINES);
		}
		
		public List<string> getFavoriteMachines()
		{
			return getMachines(FAVORITE_MACHINES);
		}
		
		
		/// <summary>
		/// Returns an empty list when the key is missing, when the "machines" field is absent, or
		/// when that field is JSON null.
		/// </summary>
		public List<string> getMachines(string machinesKey)
		{
			List<string> machinesList = new List<string>();
			if(PlayerPreferencesWriter.HasKey(machinesKey))
			{
				string machinesString = PlayerPreferencesWriter.GetString(machinesKey);
				JSONObject machinesJSON = new JSONObject(machinesString);
				if(machinesJSON.HasField("machines"))
				{
					JSONObject machinesArray = machinesJSON.GetField("machines");
					// A JSON null field can come back as an object that prints "null", so the
					// string check is needed as well as the reference check.
					if(machinesArray != null && machinesArray.ToString() != "null")
					{
						foreach(JSONObject machine in machinesArray.list)
						{
							machinesList.Add(machine.str);
						}
					}
				}
			}
			return machinesList;
		}
	}
}
