using UnityEngine;

/// <summary>
/// This is a utility class to indicate whether or not the applicatin is running in quit mode.
/// 
/// Intended to give certain game objects a flag that tells them that they are shutting down, 
/// so they should not access singletons that might be gone etc.
/// 
/// General intent would be if you are shutting down and want to avoid an error message from Unity
/// indicating that you are accessing an object that has been destroyed. 
/// </summary>
public class AppStateManager : MonoBehaviour {

    public static bool IsApplicationQuiting;
    public System.Action onApplicationQuit;

    static AppStateManager m_Instance = null;

    /// <summary>
    /// The first call creates a persistent GameObject. Access it only from the main thread, since
    /// Unity objects can't be created anywhere else.
    /// </summary>
    public static AppStateManager sharedManager() 
    {
		if( m_Instance == null )
		{
        	m_Instance = Create();
		}
        return m_Instance;
    }

    static AppStateManager Create() 
    {
        GameObject aqmObject = new GameObject( "AppQuitManager" );
        AppStateManager sna = aqmObject.AddComponent<AppStateManager>();
        return sna;
    }

    
    /// <summary>
    /// Subscribers run before the flag is set, so during the callback IsApplicationQuiting still
    /// reads false.
    /// </summary>
    void OnApplicationQuit()
    {
		if( onApplicationQuit != null )
			onApplicationQuit();
        IsApplicationQuiting = true;
    }
}
