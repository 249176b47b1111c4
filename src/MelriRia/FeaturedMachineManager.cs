/*
 * Fetches featured machine data from the server and counts down the remaining unlock time of
 * claimed machines. A successful fetch stores the "machines" array in unlockedMachines and turns
 * "claimed_machines" into a map from name to count. It then starts a coroutine on
 * AppEnvironment.instance that lowers each count once per second and drops expired entries. Each
 * tick raises onMachineTimeUpdate, and onMachineTimeOut follows when an entry expired.
 * unlockedClaimedMachines rebuilds its cached name array only after the map has changed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class FeaturedMachineManager
	{
		public string[] unlockedMachines { get; private set; }

		public const string SAVE_STRING_PREFIX = "featured_";

		public event Action onMachineTimeUpdate;
		public event Action onMachineTimeOut;
		public Action onGetFeaturedMachinesSuccess;
		public Action onFailure;

		private Dictionary<string, int> m_UnlockedMachineTimeData = new Dictionary<string, int>();
        /// <summary>
        /// Set whenever the key set of m_UnlockedMachineTimeData changes, through a new fetch or an
        /// expiry; the unlockedClaimedMachines getter clears it after rebuilding.
        /// </summary>
        private bool m_UnlockedClaimedMachinesDirty = false;
        
        private string[] m_UnlockedClaimedMachines = new string[0];
        
        /// <summary>
        /// Non-null while a countdown is running; this stops a second fetch from starting a
        /// parallel countdown.
        /// </summary>
        private Coroutine m_ActiveCountDownRoutine;

		public FeaturedMachineManager ()
		{
			unlockedMachines = new string[0];
		}

		/// <summary>
		/// After a fetch with claimed {a:10, b:3}, the first read copies the keys into ["a","b"]
		/// and clears the flag. Later reads return that same array until an entry expires or a new
		/// fetch arrives.
		/// </summary>
		public string[] unlockedClaimedMachines
		{
			get
			{
				if(m_UnlockedClaimedMachinesDirty)
				{
					m_UnlockedClaimedMachines = new string[m_UnlockedMachineTimeData.Keys.Count];
					m_UnlockedMachineTimeData.Keys.CopyTo(m_UnlockedClaimedMachines, 0);
                    					
					m_UnlockedClaimedMachinesDirty = false;
				}
				
				return m_UnlockedClaimedMachines;
			}
		}

		/// <summary>
		/// Returns the remaining count, or -1 for a machine that was never claimed or has already
		/// expired; a count of 0 is still valid until the next tick removes it.
		/// </summary>
		public int getTimeLeftForMachineUnlock(string stage)
		{
			if(m_UnlockedMachineTimeData.ContainsKey(stage))
			{
				return m_UnlockedMachineTimeData[stage];
			}

			return -1;
		}

		public void getFeaturedMachineFromServer(IPlayer player)
		{			
			ServerRequest request = Reporter.getStandardServerRequest(player);
			
			request.sendRequest("getfeaturedmachine.php", 
			www =>  
			{
				if(www.text != null)
				{
					JSONObject jObject = new JSONObject(www.text);

					bool success = true;
					string[] timedMachines;

					// Each parse step folds into success, so one missing or malformed field marks
					// the whole response failed, while parsing of the other fields still goes on.
					success = jObject.GetStringArraySafe(out timedMachines, "machines") 		? success : false;
					
					JSONObject claimedMachines;
					success = jObject.GetFieldSafe(out claimedMachines, "claimed_machines")		? success : false;

					Dictionary<string, int> dic = new Dictionary<string, int>();
					if(claimedMachines != null && claimedMachines.Count > 0)
					{
						foreach (var machineName in claimedMachines.keys)
						{
							int time;
							success = claimedMachines.GetIntegerSafe(out time, machineName)  ? success : false;

							// A duplicate machine name keeps its first count.
							if(!dic.ContainsKey(machineName))
							{
                                dic.Add(machineName, time);
							}
							
						}
					}

					// State is replaced only when every field parsed; otherwise the previous data
					// stays and onFailure fires.
					if(success)
					{
						unlockedMachines = timedMachines;

						m_UnlockedMachineTimeData = dic;
						m_UnlockedClaimedMachinesDirty = true;
                        

						// A countdown that is already running is not restarted; it reads the field
						// on every tick, so it picks up the new map.
						if(m_ActiveCountDownRoutine == null && m_UnlockedMachineTimeData.Count > 0)
						{
							m_ActiveCountDownRoutine = AppEnvironment.instance.StartCoroutine(machineTimedUnlockCountRoutine());
						}
						
						if(onGetFeaturedMachinesSuccess != null)
						{
							onGetFeaturedMachinesSuccess.Invoke();
						}
					}
					else
					{
						if(onFailure != null)
						{
							onFailure.Invoke();
						}
					}					
				
				}

			},
			www =>  
			{
				if(onFailure != null)
				{
					onFailure.Invoke();
				}
			});

		}
		
		/// <summary>
		/// A count of n lasts n+1 ticks. For 2, the ticks give 1, then 0, then -1, and at -1 the
		/// entry is removed and the timeout fires. When the map is empty the loop clears its handle
		/// and ends, so the next successful fetch can start it again.
		/// </summary>
		IEnumerator machineTimedUnlockCountRoutine()
		{
			while(true)
			{
				yield return new WaitForSeconds(1f);
				
				if(m_UnlockedMachineTimeData.Keys.Count > 0)
				{
					// Keys are copied first because removing entries while enumerating the
					// dictionary's Keys would throw.
					string[] keys = new string[m_UnlockedMachineTimeData.Keys.Count];
					m_UnlockedMachineTimeData.Keys.CopyTo(keys, 0);
					
					bool timeOutOccured = false;
					
					foreach (var key in keys) 
					{
						m_UnlockedMachineTimeData[key]--;
						
						if(m_UnlockedMachineTimeData[key] < 0)
						{
							m_UnlockedMachineTimeData.Remove(key);
							m_UnlockedClaimedMachinesDirty = true;
							
							timeOutOccured = true;
						}
					}
					
					// Fires on every tick while any entry exists, even if nothing expired.
					if(onMachineTimeUpdate != null)
					{
						onMachineTimeUpdate();
					}
					
					if(timeOutOccured && onMachineTimeOut != null)
					{
						onMachineTimeOut();
					}
				}
				else
				{
					m_ActiveCountDownRoutine = null;
					break;
				}
			}
		}
	}
}
