/*
 * Shows the consecutive-day login reward. Construct caps the day count at the table length,
 * highlights that day, fills the per-day texts, and computes today's reward and a total multiplied
 * by the Facebook friend count. The friend count arrives through getFBDetails, which recolours
 * friend icons and recomputes the total. Collect adds the total to the balance. It is subscribed
 * before onClose on the same button, so the balance updates before the screen closes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class BonanzaDailyBonus : MonoBehaviour, IDailyBonus {

        private AbstractLobbyGUI lobbyGui;
        private Player player;

        public string grayFriend;
        public string blueFriend;
        public tk2dUIItem collectButton;
        public tk2dUIItem inviteButton;

        public SpriteRenderer background;
        public SpriteRenderer dayNames;
        public GameObject[] selectionBoxes;
        public tk2dSprite[] friends;
        public TMPro.TextMeshPro todayText;
        public TMPro.TextMeshPro totalText;
        public TMPro.TextMeshPro[] daysAmountTexts;

        private float total;
        private float today;
        private float friendAmount;
        public float[] daysAmounts;
        
        public AudioClip m_collectSound;

        /// <summary>
        /// 1-based day index into daysAmounts; setToday and setSelectionBox subtract one, so a
        /// value below 1 would index out of range.
        /// </summary>
        int concurrentDaysPlayed;
        
        Screen screen;
        //delegates
        System.Action onScreenClose;
        private System.Action OnFBLoginCompleteSuccesfully;
        private System.Action<Facebook.Unity.IResult> OnFBLoginFailed;

        private string _resourceRequestTag;
        private BIG_WIN_TYPE _bigWinType;
        private float _winAmount;

        void Start() {
            screen = GetComponent<Screen>();
            
            collectButton.OnClick += Collect;
            collectButton.OnClick += onClose;
            
            inviteButton.OnClick += Invite;
            
            OnFBLoginCompleteSuccesfully = fbLoginCompleteSuccesfully;
            OnFBLoginFailed = fbLoginFailed;
        }

        public void Construct(Player player, AbstractLobbyGUI lobbyGui){
            this.lobbyGui = lobbyGui;
            this.player = player;
            concurrentDaysPlayed = player.getConcurrentDaysPlayed();
            // Only the upper end is capped: 9 days against a 7-entry table uses the day-7 reward.
            if(concurrentDaysPlayed > daysAmounts.Length) {
                concurrentDaysPlayed = daysAmounts.Length;
            }
            // getFBDetails recomputes today and the total when details arrive; the lines below
            // compute them with the current friendAmount, which is 0 on first use.
            FacebookManager.instance.getFacebookDetails(player, getFBDetails);
            setSelectionBox();
            setTextForAmounts();
            setToday();
            setTotal();
            Show(onScreenClose);
        }
        
        private void Collect() {
            if(m_collectSound != null) {
                SoundManager.sharedManager().playEffect(m_collectSound);
            }
            // The cast truncates the float total: 1500.7 credits 1500.
            player.addBalance((long)total);
            lobbyGui.setBalance(player.getBalance());
        }
        
        private void Invite() {
            if(FacebookManager.instance.isLoggedIn()) {
                FacebookManager.instance.sendAppRequests();
            }
            else {
                List<string> permissionRequested = new List<string>();
                permissionRequested.Add("user_friends");
                permissionRequested.Add("email");
                FacebookManager.instance.login(
                    player,
                    permissionRequested,
                    OnFBLoginCompleteSuccesfully,
                    OnFBLoginFailed,
                    true
                    );
            }
            // Recomputed with the current friendAmount; the invite itself does not change it.
            setTotal();
        }
        
        private void fbLoginCompleteSuccesfully() {
            FacebookManager.instance.sendAppRequests();
        }
        
        private void fbLoginFailed(Facebook.Unity.IResult result) {
            Debug.Log("fb login unsuccesful");
        }
        
        private void getFBDetails(string result) {
            // friendAmount changes only when friends.data is an array; missing fields leave the
            // previous count, and an empty array sets 0.
            var jsonObject = new JSONObject(result);
            if(jsonObject != null) {
                if(jsonObject.HasField("friends")) {
                    var friendsJsonObject = jsonObject.GetField("friends");
                    if(friendsJsonObject.HasField("data")) {
                        var dataJsonObject = friendsJsonObject.GetField("data");
                        if(dataJsonObject != null && dataJsonObject.IsArray) {
                            if(dataJsonObject.Count <= 0) {
                                friendAmount = 0;
                            } else {
                                friendAmount = dataJsonObject.Count;
                            }
                        }
                    }
                }
            }

            setFriendsColor();
            setToday();
            setTotal();
        }
        
        public void Show(System.Action onScreenClose){
            this.onScreenClose = onScreenClose;
        }

        private void setTextForAmounts() {
            // Assumes daysAmountTexts has at least as many entries as daysAmounts.
            for(int i = 0 ;i < daysAmounts.Length; ++i) {
                daysAmountTexts[i].text = daysAmounts[i].ToString();
            }
        }

        private void setSelectionBox() {
            
            for(int i = 0 ;i < selectionBoxes.Length; ++i) {
                // Only the box for the current day is active; all the others are switched off.
                if(i == (concurrentDaysPlayed-1)){
                    selectionBoxes[i].SetActive(true);
                }
                else {
                    selectionBoxes[i].SetActive(false);
                }
            }
        }

        private void setToday() {
            today = daysAmounts[concurrentDaysPlayed-1];
            todayText.text = today.ToString();
        }

        private void setTotal() {
            // The friend count is a multiplier with a floor of 1: today 500 with 3 friends gives
            // 1500, and with 0 or 1 friend it stays 500.
            float gainFromFriends = 1f;
            if(friendAmount > gainFromFriends) {
                gainFromFriends = friendAmount;
            }
            total = today * gainFromFriends;
            totalText.text = total.ToString();
        }

        private void setFriendsColor() {
            // Turns the first friendAmount icons blue, never more than there are icons; icons past
            // that count are left as they were.
            for(int i = 0; i < friendAmount && i < friends.Length; ++i) {
                friends[i].SetSprite(blueFriend);
            }
        }

        private void onClose() {
            screen.Close(onScreenClose);
        }
        
        void Update () {
            
        }
    }
}
