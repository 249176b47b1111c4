/*
 * Finds prefabs, audio clips and text assets by name under a request tag, and keeps the
 * localization language in line with the device language. Prefab and sound loads share one search
 * order: the loaded bundle registered under the tag, Resources at tag/name, then each other tag in
 * that stage's requirements as a loaded bundle and as a Resources folder, and finally Resources at
 * the bare name. When every step misses, an error is logged and null is returned. The static
 * instance is set in Awake, so sharedManager callers need Awake to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using MelriRia;

public class ResourceManager : MonoBehaviour
{
	
	public string debugLocal;
	
	
	/// <summary>
	/// Maps the English language name reported by the device to the code passed to
	/// LocalizationManager; the constructor fills it with ten entries.
	/// </summary>
	private Dictionary<string,string> languageDictionary;
	/// <summary>
	/// Holds English language names, not codes, because it is checked against the name before
	/// lookup; any name listed here resolves to "en".
	/// </summary>
	public List<string> unsupportedLanguages = new List<string>();
	
	/// <summary>
	/// Raised from Update after each language switch, with this manager as sender and
	/// EventArgs.Empty.
	/// </summary>
	public EventHandler onLanguageChange;
	
    IEnumerator internetConnectionTestCoroutine;
    static ResourceManager instance;
	   
	public ResourceManager()
	{
		 //Create a dictionary linked to value indexes...
        Dictionary<string, string> aux = new Dictionary<string, string>();
        aux.Add("English", "en");
        aux.Add("Spanish", "es");
        aux.Add("German", "de");
		aux.Add("French", "fr");
        aux.Add("Italian", "it");
        aux.Add("Russian", "ru");
		aux.Add("Turkish", "tr");
		aux.Add("Portuguese", "pt-BR");
        aux.Add("Chinese", "zh-CHS");
        aux.Add("Japanese", "ja");
        languageDictionary = aux;
	}
	
	/// <summary>
	/// Returns whichever component ran Awake most recently; null until one has.
	/// </summary>
	public static ResourceManager sharedManager
	{
		get
		{
			return instance;
		}
	}
	
	
	void Awake()
    {
        instance = this;
    }
	
	
	
	/// <summary>
	/// Runs every frame. The device language is mapped to a code, and only when LocalizationManager
	/// supports that code and it differs from the loaded one is the language switched and listeners
	/// notified; otherwise the frame does nothing.
	/// </summary>
	void Update()
	{
       
		string languageCode = getLanguageCode(LocalizationManager.sharedManager.GetSystemLanguageEnglishName());
        if(LocalizationManager.sharedManager.IsLanguageSupported(languageCode) && LocalizationManager.sharedManager.LoadedLanguage != languageCode)
        {
            LocalizationManager.sharedManager.ChangeLanguage(languageCode);
			Debug.Log("changed language to:" + languageCode);
			if(onLanguageChange != null)
			{
				this.onLanguageChange(this,EventArgs.Empty);
			}
        }
	}
	
	/// <summary>
	/// Falls back to "en" for names missing from the dictionary or listed in unsupportedLanguages.
	/// For example, "German" gives "de", but gives "en" if "German" is in unsupportedLanguages;
	/// "Korean" gives "en".
	/// </summary>
	private string getLanguageCode(string languageName)
	{
		 string returnCode = "en";
		if(languageDictionary.ContainsKey(languageName) && !this.unsupportedLanguages.Contains(languageName))
        {
           returnCode =  languageDictionary[languageName];
        }
		return returnCode;       
	}
	/// <summary>
	/// Gets the device language code.Compatible with SmartLocalization
	/// </summary>
	/// <returns>The device language code.</returns>
	public string getDeviceLanguageCode()
	{
		return getLanguageCode(MelriRia.LocalizationManager.sharedManager.GetSystemLanguageEnglishName());
	}
	
	
	 /* The LoadPrefab method.  This is optimized for working with supplied Prefab names
     * and will attempt to look in any already loaded Asset Bundles first.
     * 
     * If the prefab is not found in any already loaded Asset Bundles it will fall back
     * to trying each of the required Assets, lastly it will fall back to Resources.Load
     */ 
    public GameObject LoadPrefab(string name)
    {
       // With an empty tag, the tag/name step looks up "/" + name in Resources before the
       // bare-name fallback.
       return LoadPrefab(name, String.Empty);
    }
	
	/// <summary>
	/// The load runs as a coroutine on this component, so it ends if this object is destroyed or
	/// deactivated; otherwise onPrefabLoad runs once, on a later frame, with the prefab or with
	/// null.
	/// </summary>
	public void LoadPrefabAsync(string name, string requestTag, Action<GameObject> onPrefabLoad)
	{
		StartCoroutine(AsyncPrefabLoadRoutine(requestTag, name, onPrefabLoad));
	}
	
	/// <summary>
	/// Asynchronous form of LoadPrefab(name, requestTag) with the same search order; each step
	/// yields on its load request before checking the asset. The tag is used as given, without the
	/// ResourceConversionTable remap. The callback fires on the first hit, or after the bare-name
	/// fallback with null once an error is logged.
	/// </summary>
	private IEnumerator AsyncPrefabLoadRoutine(string requestTag, string name, Action<GameObject> onPrefabLoad)
	{
		GameObject prefab;
		
		if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag)) {
			
			AssetBundle bundle = AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
			AssetBundleRequest abRequest = bundle.LoadAssetAsync (name, typeof(GameObject));
			yield return abRequest;
			prefab = (GameObject)abRequest.asset;
            if (prefab != null)
            {
				onPrefabLoad(prefab);
				yield break;	
            }
        }

		string prefabName = requestTag + "/" + name;
		ResourceRequest rRequest = Resources.LoadAsync<GameObject>(prefabName);
		yield return rRequest;
			prefab = (GameObject)rRequest.asset;
			if (prefab != null) {
				onPrefabLoad(prefab);
				yield break;
			}
   
        // Required tags equal to the request tag are skipped, because that bundle and folder were
        // already tried above.
        StageRequirements requirements = GameConfig.data.getStageRequirements(requestTag);
        if (requirements != null)
        {
            foreach (string req_bundle_str in requirements.getRequiredAssetBundles())
            {
                if (req_bundle_str != requestTag)
                {
                    if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(req_bundle_str))
                    {
                        
						AssetBundle bundle = AssetBundleManager.instance.loadedAssetBundles[req_bundle_str].bundle;
						AssetBundleRequest abRequest = bundle.LoadAssetAsync (name, typeof(GameObject));
						yield return abRequest;
						prefab = (GameObject)abRequest.asset;
                        if (prefab != null)
                        {
							onPrefabLoad(prefab);
							yield break;
                        }
                    }
                    ResourceRequest rRequest2 = Resources.LoadAsync<GameObject>(req_bundle_str + "/" + name);
					yield return rRequest2;
			
						prefab = (GameObject)rRequest2.asset;
						if (prefab != null) {
							onPrefabLoad(prefab);
							yield break;
						}
						
                }
            }
        }
		ResourceRequest rRequest3 = Resources.LoadAsync<GameObject>(name);
		yield return rRequest3;
		prefab = (GameObject)rRequest3.asset;
        if (prefab == null)
        {
            LogManager.sharedManager.LogError("could not find prefab: " + name + " using request Tag:" + requestTag);
        }
		onPrefabLoad(prefab);
	}
	
    /// <summary>
    /// A tag found in machineTagToAssetPrefixTable is replaced by the entry's Key, and the entry's
    /// Value is appended to the name. For example, an entry with Key "base" and Value "_b" turns
    /// ("Reel", "m1") into ("Reel_b", "base") before any search starts.
    /// </summary>
    public GameObject LoadPrefab(string name, string requestTag)
    {
        if (ResourceConversionTable.machineTagToAssetPrefixTable.ContainsKey(requestTag))
        {
            name += ResourceConversionTable.machineTagToAssetPrefixTable[requestTag].Value;
            requestTag = ResourceConversionTable.machineTagToAssetPrefixTable[requestTag].Key;
        }
        GameObject prefab;

        if (requestTag != null && AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
        {
            
			AssetBundle bundle = AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
			prefab = (GameObject)bundle.LoadAsset(name, typeof(GameObject));
            if (prefab != null)
            {
                return prefab;
            }
        }
        string prefabName = requestTag + "/" + name;
        prefab = Resources.Load<GameObject>(prefabName);

        if (prefab != null)
        {
            return prefab;
        }
        // Each required tag other than the request tag is tried as a loaded bundle, if one is
        // loaded, and then as a Resources folder, in list order; the first hit is returned.
        StageRequirements requirements = GameConfig.data.getStageRequirements(requestTag);
        if (requirements != null)
        {
            foreach (string req_bundle_str in requirements.getRequiredAssetBundles())
            {
                if (req_bundle_str != requestTag)
                {
                    if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(req_bundle_str))
                    {
                        
						AssetBundle bundle = AssetBundleManager.instance.loadedAssetBundles[req_bundle_str].bundle;
						prefab = (GameObject)bundle.LoadAsset(name, typeof(GameObject));
                        if (prefab != null)
                        {
                            return prefab;
                        }
                    }
                    prefab = Resources.Load<GameObject>(req_bundle_str + "/" + name);
                    if (prefab != null)
                    {
                        return prefab;
                    }
                }
            }
        }

        prefab = Resources.Load<GameObject>(name);
        if (prefab == null)
        {
            LogManager.sharedManager.LogError("could not find prefab: " + name + " using request Tag:" + requestTag);
        }
        return prefab;
    }

    /* The LoadSound method.  This is optimized for working with supplied Sound names
     * and will attempt to look in any already loaded Asset Bundles first.
     * 
     * If the sound is not found in any already loaded Asset Bundles it will fall back
     * to trying each of the required Assets, lastly it will fall back to Resources.Load
     */
    public AudioClip LoadSound(string name, string requestTag)
    {
		// A tag in soundRequestTagConversionTable is swapped for its mapped tag; unlike the prefab
		// remap, the name is left unchanged.
		if (ResourceConversionTable.soundRequestTagConversionTable.ContainsKey(requestTag)) {
			requestTag = ResourceConversionTable.soundRequestTagConversionTable[requestTag];		
		}
	   
		AudioClip sound;
		if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
        {
            AssetBundle bundle = AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
			sound = (AudioClip)bundle.LoadAsset(name, typeof(AudioClip));
            if (sound != null)
            {
                return sound;
            }
        }
		
		string resourcesSoundClipPath = requestTag + "/" + name;
		sound = Resources.Load<AudioClip>(resourcesSoundClipPath);
		if(sound != null)
		{
			return sound;
		}
	   
        StageRequirements requirements = GameConfig.data.getStageRequirements(requestTag);
        if(requirements != null)
        {
            // The Resources folder of every required tag is tried here, including one equal to the
            // request tag; only the bundle lookup skips that tag and any bundle that is not
            // loaded.
            foreach (string req_bundle_str in requirements.requiredAssetBundles)
            {
                if(req_bundle_str != requestTag && AssetBundleManager.instance.loadedAssetBundles.ContainsKey(req_bundle_str))
                {
					AssetBundle bundle = AssetBundleManager.instance.loadedAssetBundles[req_bundle_str].bundle;
					sound = (AudioClip)bundle.LoadAsset(name, typeof(AudioClip));
					if (sound != null)
					{
						return sound;
					}
                }
				sound = Resources.Load<AudioClip>(req_bundle_str + "/" + name);
				if (sound != null)
				{
				   return sound;
				}
            }
        }
        
        sound = Resources.Load<AudioClip>(name);
        if (sound == null)
        {
			
            LogManager.sharedManager.LogError("could not find audio clip: " + name);
        }
        return sound;
    }
	
	/* The LoadTextAsset method.  Loads the supplied TextAsset name from Resources
     * inside the folder named by the request tag.
     */
    public TextAsset LoadTextAsset(string name, string requestTag)
    {
		// Searches only Resources under tag/name; bundles, requirement lists and a bare-name
		// fallback are not tried, and a miss returns null after logging.
		string resourcesRequestPath = requestTag + "/" + name;
        TextAsset textAsset = Resources.Load<TextAsset>(resourcesRequestPath);
        if (textAsset == null)
        {
            LogManager.sharedManager.LogError("could not find xml: " + resourcesRequestPath);
        }
        return textAsset;
    }
}
