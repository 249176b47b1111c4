using UnityEngine;
using System.Collections.Generic;
using MelriRia;
using System;

/// <summary>
/// Counts pause requests from named callers and freezes game time while any request is held. Each
/// ID counts only once, so repeated Pause calls from one caller need a single UnPause. The first
/// pause sets Time.timeScale to 0 and raises OnPause; removing the last ID restores it to 1 and
/// raises OnUnPause.
/// </summary>
public class PauseManager {

    public const string PAUSE_CALLER_UNIRATE = "unirate";
    public const string PAUSE_CALLER_ONEXIT = "exit";
    public const string PAUSE_CALLER_CB = "chartboost";
    public const string PAUSE_CALLER_FB = "FacebookManager";


	static PauseManager instance = new PauseManager();

    public event Action OnPause;
	public event Action OnUnPause;
    public bool isPaused { get; private set; }

    int pauseCount;
    List<string> pausingObjects = new List<string>();

    public static PauseManager sharedManager()
    {
        return instance;
    }

	public void Pause(string pauserID)
	{
		// Locks on the instance so that concurrent Pause and UnPause calls update the list, the
		// count and the flag together.
		lock(this){ 
			// Example: calling Pause with chartboost twice adds one entry, and one UnPause with
			// chartboost then resumes time if no other ID is held.
			if (!pausingObjects.Contains (pauserID)) {
				pausingObjects.Add (pauserID);
				pauseCount++; 
				if (0 < pauseCount && !isPaused) {
					MelriRia.LogManager.sharedManager.Log (pauserID + " has paused the game.");
					Time.timeScale = 0;
					if (OnPause != null)
						OnPause ();
					isPaused = true;
				}
			}
		}
	}

	public void UnPause(string pauserID)
	{ 
        lock (this){
			if (pausingObjects.Contains (pauserID)) {
				pausingObjects.Remove (pauserID);
				pauseCount--;
				if (pauseCount <= 0 && isPaused) {
					pauseCount = 0;
					MelriRia.LogManager.sharedManager.Log (pauserID + " has unpaused the game.");
					Time.timeScale = 1;
					if (OnUnPause != null)
						OnUnPause ();
					isPaused = false;
				}
			}
		}
    }
}
