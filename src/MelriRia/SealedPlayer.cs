/*
 * Wraps a player so that it can be passed to code that must not move money, score or level. The
 * five mutating methods (balance, premium balance, score, level and level-up) do nothing. Every
 * read, and every other setter (dates, bet index, bonus data, jackpots, volumes, flags), forwards
 * to the wrapped player. CompositeSpinService hands this wrapper to its child services, so their
 * spins cannot change the real player's balance or score, and the composite applies the combined
 * totals itself. The event is declared for the interface, and nothing here raises it.
 */
using System;
namespace MelriRia{
	public class SealedPlayer :IPlayer {
		/// <summary>
		/// The wrapped player that every forwarding member reads and writes.
		/// </summary>
		public IPlayer player;

		public SealedPlayer(IPlayer playerToSeal){
			player = playerToSeal;
		}

		public event Action onBalanceChanged;

		/// <summary>
		/// Has no effect, so the balance changes a child service makes on a spin or a win are
		/// discarded.
		/// </summary>
		public void addBalance(long change){
			
		}
		public void addPremiumBalance(long change){

		}
		/// <summary>
		/// Has no effect, so experience is added only once, by the composite service.
		/// </summary>
		public void addScore(long change){

		}
		public void addLevel (int level){

		}
		public void levelUp (){

		}
		/// <summary>
		/// Forwarded, so bet checks still see the real balance.
		/// </summary>
		public bool canBet(long bet){
			return player.canBet (bet);
		}
		public DateTime getNextCollectDate(){
			return player.getNextCollectDate();
		}
		public DateTime getNextCoinStoreCollectDate(){
			return player.getNextCoinStoreCollectDate ();
		}
		/// <summary>
		/// Unlike the balance methods, setters of player data pass through and change the real
		/// player.
		/// </summary>
		public void setNextCollectDate(DateTime nextCollectDate){
			player.setNextCollectDate (nextCollectDate);
		}
		public long getBalance(){
			return player.getBalance ();
		}
		public long getPremiumBalance(){
			return player.getPremiumBalance ();
		}
		public int getLevel(){
			return player.getLevel ();
		}
		public int getLastBetIndex (){
			return player.getLastBetIndex ();
		}
		public DateTime getLastPlayedDate(){
			return player.getLastPlayedDate ();
		}
		public void setLastPlayedDate(DateTime lastPlayedDate){
			player.setLastPlayedDate (lastPlayedDate);
		}
		public int getConcurrentDaysPlayed(){
			return player.getConcurrentDaysPlayed ();
		}
		public void setConcurrentDaysPlayed(int concurrentDaysPlayed){
			player.setConcurrentDaysPlayed (concurrentDaysPlayed);
		}
		public void setLastBetIndex(int lastBetIndex){
			player.setLastBetIndex (lastBetIndex);
		}
		public long getScore(){
			return player.getScore ();
		}

		public string getDeviceId(){
            return player.getDeviceId ();
		}
		public bool hasSeenBonus(){
            return player.hasSeenBonus ();
		}

		public void setHasSeenBonus(bool hasSeenBonus){
            player.setHasSeenBonus (hasSeenBonus);
		}

		public void increaseEventCounter(){
            player.increaseEventCounter ();
		}

		public long getEventCounter(){
			return player.getEventCounter ();
		}
		public bool showMachinePreviewScreen {
			get{ 
				return player.showMachinePreviewScreen;
			}
			set{
				player.showMachinePreviewScreen = value;
			}
		}

		public bool quickSpinSelected {
			get { 
				return player.quickSpinSelected;
			}
			set {
				player.quickSpinSelected = value;
			}
		}

		public long quickHitJackpotThree{
			get {
				return player.quickHitJackpotThree;
			}
		}
		public long quickHitJackpotFour{
			get {
				return player.quickHitJackpotFour;
			}
		}
		public long quickHitJackpotFive{
			get {
				return player.quickHitJackpotFive;
			}
		}
		public long quickHitJackpotSix{
			get {
				return player.quickHitJackpotSix;
			}
		}
		public long quickHitJackpotSeven{
			get {
				return player.quickHitJackpotSeven;
			}
		}
		public long quickHitJackpotEight{
			get {
				return player.quickHitJackpotEight;
			}
		}
		public long quickHitJackpotNine{
			get {
				return player.quickHitJackpotNine;
			}
		}

		public string getDailyBonusData(){
			return player.getDailyBonusData ();
		}

		public string getFacebookID(){
            return player.getFacebookID();
		}

		public string getLastPlayedVersion(){
			return player.getLastPlayedVersion ();
		}

        /// <summary>
        /// Jackpot values set through the wrapper reach the real player.
        /// </summary>
        public void setBronzeProgressiveJackpot(string machineTag, long newJackpotValue)
        {
			player.setBronzeProgressiveJackpot(machineTag, newJackpotValue);
        }

        public void setSilverProgressiveJackpot(string machineTag, long newJackpotValue)
        {
			player.setSilverProgressiveJackpot(machineTag, newJackpotValue);
        }

        public void setGoldProgressiveJackpot(string machineTag, long newJackpotValue)
        {
			player.setGoldProgressiveJackpot(machineTag, newJackpotValue);
        }

		public void setDailyBonusData(string dailyBonusData)
		{
			player.setDailyBonusData(dailyBonusData);
		}

        public long getBronzeJackpot(string machineTag)
        {
            return player.getBronzeJackpot(machineTag);
        }

        public long getSilverJackpot(string machineTag)
        {
            return player.getSilverJackpot(machineTag);
        }

        public long getGoldJackpot(string machineTag)
        {
            return player.getGoldJackpot(machineTag);
        }

		public void setQuickHitJackpot(eJackpotType jackpotType, string machineTag, long newJackpotValue){
			player.setQuickHitJackpot (jackpotType, machineTag, newJackpotValue);
		}

		/// <summary>
		/// Settings properties pass through in both directions.
		/// </summary>
		public float soundEffectVolume{
			get {
				return player.soundEffectVolume;
			}
			set{ 
				player.soundEffectVolume = value;
			}
		}
		public float musicVolume{
			get {
				return player.musicVolume;
			}
			set{ 
				player.musicVolume = value;
			}
		}
		public bool seenCollectIndic{
			get {
				return player.seenCollectIndic;
			}
			set {
				player.seenCollectIndic = value;
			}
		}
		public TrailData trailData{
			get {
				return player.trailData;
			}
		}
				
		public long Jackpot{
			get {
				return player.Jackpot;
			}
		}

		public bool minimizeLevelUpScreen {
			get {
				return player.minimizeLevelUpScreen;
			}
			set {
				player.minimizeLevelUpScreen = value;
			}
		}

		public bool minimizeStageUnlockScreen{
			get{
				return player.minimizeStageUnlockScreen;
			}
			set{
				player.minimizeStageUnlockScreen=value;
			}
		}
    }
}
