// Stand-in for the UniRate plugin's UniRate: counts uses and events in PlayerPrefs and, when the thresholds are met, raises OnPromptedForRating
// (with a customized prompt view) for the game to show its own window; it has no prompt of its own. The user's choice comes back by SendMessage.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    private const string EventCountKey = "UniRateEventCount", UsesCountKey = "UniRateUsesCount", FirstUseKey = "UniRateFirstUseDate",
        DeclinedKey = "UniRateDeclined", RatedKey = "UniRateRated", RemindKey = "UniRateRemindDate";
    private static UniRate instance;

    public static bool wasDestroyed { get; private set; }

    public static UniRate Instance { get { if (instance == null) Create(); return instance; } }

    public int eventsUntilPrompt = 10;
    public float daysUntilPrompt = 3f;
    public int usesUntilPrompt = 10;
    /// <summary>
    /// Nothing in this stub reads usesPerWeekForPrompt, onlyPromptIfLatestVersion or
    /// autoLocalization, so they never change whether or how a prompt is raised. The plugin uses
    /// them to decide when to prompt and in what language.
    /// </summary>
    public float usesPerWeekForPrompt;
    public float remindPeriod = 1f;
    public bool autoLocalization = true;
    public bool promptAtLaunch = true;
    public bool onlyPromptIfLatestVersion = true;
    public bool useCustomizedPromptView;
    public string messageTitle = "", message = "", cancelButtonLabel = "", remindButtonLabel = "", rateButtonLabel = "";

    public event Action OnPromptedForRating;
    public event Action OnUserAttemptToRate;
    public event Action OnUserDeclinedToRate;

    public static void Create()
    {
        if (instance != null) return;
        var go = new GameObject("UniRate");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<UniRate>();
    }

    void Awake()
    {
        wasDestroyed = false;
        if (!PlayerPrefs.HasKey(FirstUseKey)) PlayerPrefs.SetString(FirstUseKey, DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.SetInt(UsesCountKey, PlayerPrefs.GetInt(UsesCountKey, 0) + 1);
    }

    void Start() { if (promptAtLaunch && ShouldPromptForRating()) PromptForRating(); }

    void OnDestroy() { if (instance == this) { instance = null; wasDestroyed = true; } }

    public void LogEvent(bool canPromptForRating)
    {
        PlayerPrefs.SetInt(EventCountKey, PlayerPrefs.GetInt(EventCountKey, 0) + 1);
        if (canPromptForRating && ShouldPromptForRating()) PromptForRating();
    }

    public bool ShouldPromptForRating()
    {
        if (PlayerPrefs.GetInt(DeclinedKey, 0) == 1 || PlayerPrefs.GetInt(RatedKey, 0) == 1) return false;
        if (PlayerPrefs.GetInt(EventCountKey, 0) < eventsUntilPrompt || PlayerPrefs.GetInt(UsesCountKey, 0) < usesUntilPrompt) return false;
        if (DaysSince(FirstUseKey) < daysUntilPrompt) return false;
        return !PlayerPrefs.HasKey(RemindKey) || DaysSince(RemindKey) >= remindPeriod;
    }

    public void PromptForRating() { if (useCustomizedPromptView) OnPromptedForRating?.Invoke(); }

    static double DaysSince(string key) { return (DateTime.UtcNow - new DateTime(long.Parse(PlayerPrefs.GetString(key, DateTime.UtcNow.Ticks.ToString())))).TotalDays; }

    void UniRateUserWantToRate() { PlayerPrefs.SetInt(RatedKey, 1); OnUserAttemptToRate?.Invoke(); }
    void UniRateUserWantRemind() { PlayerPrefs.SetString(RemindKey, DateTime.UtcNow.Ticks.ToString()); }
    void UniRateUserDeclinedPrompt() { PlayerPrefs.SetInt(DeclinedKey, 1); OnUserDeclinedToRate?.Invoke(); }
}
