/*
 * Runs an in-game debug panel that forces slot features, edits the player's coins, gems, level and
 * score, and hand-builds the symbols of the next spin. Create loads the "DebugMenu" prefab for the
 * machine tag, Construct stores the spin service, player, skip-bonus action and machine GUI, and
 * setManualResultSets then builds the grid of symbol buttons. Start wires each toggle to the
 * matching IDebugSpinService setter and each button to a change on the player followed by a GUI
 * refresh. In the result-set editor, clicking a grid cell records it as activeButton and opens the
 * options layer; picking an option copies its symbol into that cell, closes the layer and pushes
 * the whole grid to the spin service again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public class DebugMenu : MonoBehaviour
{
  private IDebugSpinService spinService;
  private Player player;
  private Action onSkipBonusAction;
  
  public bool enabled = true;
  public tk2dUIToggleButton scatterToggle;
  public tk2dUIToggleButton bonusToggle;
  public tk2dUIToggleButton wildToggle;
  public tk2dUIToggleButton mysteryBoxToggle;
  public tk2dUIToggleButton jackpotToggle;
  public tk2dUIToggleButton sackToggle;
  public tk2dUIToggleButton dragonToggle;
  public tk2dUIToggleButton puzzleToggle;
  public tk2dUIToggleButton sideBarToggle;
  public tk2dUIToggleButton coinRainToggle;
  public tk2dUIToggleButton genieToggle;
  public tk2dUIToggleButton matchAnyGenieToggle;
  public tk2dUIToggleButton matchAnyWildToggle;
  public tk2dUIToggleButton respinToggle;
  public tk2dUIItem moreCoinsBtn;
  public tk2dUIItem levelUpBtn;
  public tk2dUIItem loseCoinsBtn;
  public tk2dUIItem skipBonus;
  public tk2dUIItem maxLevelBtn;
  public tk2dUIItem hideMenuBtn;
  public tk2dUIItem moreGems;
  public tk2dUIToggleButton challengeToggle;
  public tk2dUIToggleButton luckyCallToggle;
  public tk2dUIToggleButton resultSetToggle;
  public tk2dUIItem setResultSetButton;
  public MelriRia.Screen bonusScreen;
  
  private GameObject buttons;
  public GameObject scrollableArea;
  public GameObject FPSCounter;
  private MachineGUI machineGUI;

  /// <summary>
  /// One clickable cell: the UI item, its label and the symbol identifier the cell stands for; grid
  /// cells and option buttons share this type so an option's values can be copied straight into a
  /// cell.
  /// </summary>
  public class ResultSetButton {
    public tk2dUIItem button;
    public ITextComponent buttonText;
    public string itemIdentifier; // The string we will send to the symbol generator when we create the reels
    public int symbolIdentifier;

    public ResultSetButton() { }
  }

  [SerializeField] private GameObject initialInstantiationPoint; // Where the buttons will be instantiated
  [SerializeField] private GameObject resultSetButtonPrefab; // The resultset button prefabs
  [SerializeField] private GameObject resultSetOptionPrefab; // The resultset option prefab
  [SerializeField] private GameObject resultSetButtonsLayer; // Where all the resultset buttons live, we have it so we can open and close them at will
  [SerializeField] private GameObject resultSetOptionsLayer; // Where all the resultset options live, the layer is on top of the result set buttons

  /// <summary>
  /// Indexed [column][row], with sizes taken from MACHINE_TABLE_DIMENSIONS in setManualResultSets.
  /// </summary>
  private ResultSetButton[][] resultSetButtons; // All buttons, same structure as result sets
  /// <summary>
  /// Stays null until a grid cell has been clicked, and onResultSetOptionClick relies on it being
  /// set.
  /// </summary>
  private ResultSetButton activeButton; // Button currently being changed
  private ResultSetButton[] possibleResults; // All options to pick 


  public void SkipBonusButtonState (bool isActive) {
    skipBonus.gameObject.SetActive(isActive);
  }

  /// <summary>
  /// Handlers use spinService, player and machineGUI; Create runs Construct right after
  /// Instantiate, so those fields are set before Unity calls Start. Only maxLevelBtn and sackToggle
  /// are null-checked, so every other referenced field must be assigned on the prefab.
  /// </summary>
  void Start ()
  {
    setResultSetButton.OnClick += onSetResultSetButtonClick;
    resultSetToggle.OnToggle += onResultSetToggle;
    hideMenuBtn.OnClick += setMenuVisibility;
    scatterToggle.OnToggle += onScatterToggle;
    bonusToggle.OnToggle += onBonusToggle;
    wildToggle.OnToggle += onWildtoggle;
    jackpotToggle.OnToggle += onJackpotToggle;
    mysteryBoxToggle.OnToggle += onMysteryBoxToggle;
    levelUpBtn.OnDown += onLevelUpPress;
    moreCoinsBtn.OnDown += onMoreCoinsPress;
    loseCoinsBtn.OnDown += onLoseCoinsPress;
    skipBonus.OnUp += onSkipBonusPressed;
    dragonToggle.OnToggle += onDragonToggle;
    puzzleToggle.OnToggle += onPuzzleToggle;
    sideBarToggle.OnToggle += onSideBarToggle;
    coinRainToggle.OnToggle += onCoinRainToggle;
    genieToggle.OnToggle += onGenieToggle;
    matchAnyGenieToggle.OnToggle += onMatchAnyGenieToggle;
    matchAnyWildToggle.OnToggle += onMatchAnyWildToggle;
    respinToggle.OnToggle += onRespinToggle;
    challengeToggle.OnToggle += onChallengeToggle;
    // Adds 10 premium currency and then shows the player's new total rather than adding to the GUI
    // value.
    moreGems.OnClick += () => { 
      player.addPremiumBalance(10);
      machineGUI.setPremiumBalance(player.getPremiumBalance());
    };
    // The lucky-call toggle uses an inline handler but works like the named toggle handlers below.
    luckyCallToggle.OnToggle += (tk2dUIToggleButton _obj) =>
    {
      spinService.setLuckyCallDebug(_obj.IsOn);
    };

    if (maxLevelBtn != null)
    {
      maxLevelBtn.OnUp += onMaxLevel;
    }

    if (sackToggle != null)
    {
      sackToggle.OnToggle += onSackToggle;
    }

    // Transform.Find returns null when no child has this name, and reading .gameObject from it
    // would then throw.
    buttons = transform.Find("ScrollableArea_Vertical").gameObject;
  }

  void Update()
  {
  }
  
  /// <summary>
  /// Flips each object on its own, so the scroll area and FPS counter switch together but keep
  /// whatever relation their starting states had.
  /// </summary>
  private void setMenuVisibility()
  {
    scrollableArea.SetActive(!scrollableArea.activeSelf);
    FPSCounter.SetActive (!FPSCounter.activeSelf);
  }

  public void hideMenuState(bool isActive)
  {
    hideMenuBtn.gameObject.SetActive(isActive);
  }

  /// <summary>
  /// The bonus screen is closed once and the field cleared, so a second press skips the close and
  /// only runs the skip action.
  /// </summary>
  private void onSkipBonusPressed()
  {
    if (bonusScreen != null)
    {
      bonusScreen.Close();
      bonusScreen = null;
    }

    if (onSkipBonusAction != null)
    {
      this.onSkipBonusAction();
    }
  }

  private void onMaxLevel()
  {
    // Adds 10 levels in one press and then refreshes the level shown from the player.
    player.addLevel(10);
    machineGUI.setLevel(player.getLevel());
  }

  private void onMoreCoinsPress()
  {
    // Adds a quarter of the balance, truncated, plus one, so even an empty balance grows; balance
    // 1000 gives 1000 * 0.25 = 250, plus 1 = 251, ending at 1251.
    player.addBalance((long) (player.getBalance() * 0.25f) + 1);
    this.machineGUI.setBalance(player.getBalance());
  }

  private void onLoseCoinsPress()
  {
    long balance = player.getBalance();
    // Removes a tenth, truncated toward zero: balance 1005 gives -100.5, cast to -100, leaving
    // 905; balances under 10 lose nothing.
    player.addBalance((long)(-0.10f * balance));
    machineGUI.setBalance(player.getBalance());
  }

  private void onLevelUpPress()
  {
    // Adds the gap between the current score and the score needed at the current level, so the
    // score lands on that threshold; needed 500.7 truncates to 500, and with score 320 the call
    // adds 180.
    double neededScoreForLevel = LevelComponent.getLevelUpNeededScore(player.getLevel());
    long score = ((int)neededScoreForLevel) - player.getScore();
    player.addScore(score);
  }
  
  private void onJackpotToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setJackpotDebug(obj.IsOn);
  }
  
  private void onMysteryBoxToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setMysteryBoxDebug(obj.IsOn);
  }
  
  private void onWildtoggle(tk2dUIToggleButton obj)
  {
    this.spinService.setWildDebug(obj.IsOn);
  }

  private void onBonusToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setBonusDebug(obj.IsOn);
  }

  private void onScatterToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setScatterDebug(obj.IsOn);
  }

  private void onSackToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setSackDebug(obj.IsOn);
  }

  private void onDragonToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setDragonDebug(obj.IsOn);
  }

  private void onPuzzleToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setPuzzleDebug(obj.IsOn);
  }

  private void onSideBarToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setSideBarDebug(obj.IsOn);
  }

  private void onCoinRainToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setCoinRainDebug(obj.IsOn);
  }

  private void onGenieToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setGenieDebug(obj.IsOn);
  }
  
  private void onMatchAnyGenieToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setMatchAnyGenieDebug(obj.IsOn);
  }

  private void onMatchAnyWildToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setMatchAnyWildDebug(obj.IsOn);
  }

  private void onRespinToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setRespinDebug(obj.IsOn);
  }

  private void onChallengeToggle(tk2dUIToggleButton obj)
  {
    this.spinService.setChallengeDebug(obj.IsOn);
  }

  /// <summary>
  /// Injects the dependencies and places the fixed UI; it needs Camera.main to exist and the hide
  /// button's parent to carry a tk2dCameraAnchor.
  /// </summary>
  public DebugMenu Construct(IDebugSpinService spinService, Player player, Action BonusSkip, MachineGUI machineGUI)
  {
    // Keeps x and y but puts the skip button one unit past the main camera's near clip plane, in
    // front of the camera.
    skipBonus.gameObject.transform.position = new Vector3 (skipBonus.gameObject.transform.position.x, skipBonus.gameObject.transform.position.y, Camera.main.transform.position.z + Camera.main.nearClipPlane + 1);
    hideMenuBtn.gameObject.transform.parent.gameObject.GetComponent<tk2dCameraAnchor> ().AnchorCamera = Camera.main;
    // Pins the hide button's parent to the upper-right corner of the main camera.
    hideMenuBtn.gameObject.transform.parent.gameObject.GetComponent<tk2dCameraAnchor> ().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;

    this.spinService = spinService;
    this.player = player;
    this.machineGUI = machineGUI;
    this.onSkipBonusAction = BonusSkip;

    // The skip button starts hidden and is shown only through SkipBonusButtonState.
    this.SkipBonusButtonState(false);

    return this;
  }
  
  public static DebugMenu Create(IDebugSpinService spinService, Player player, Action BonusSkip, MachineSettings settings, MachineGUI machineGUI)
  {
    GameObject debugMenuPrefab = ResourceManager.sharedManager.LoadPrefab("DebugMenu", settings.MACHINE_TAG);
    GameObject debugMenuObject = GameObject.Instantiate(debugMenuPrefab) as GameObject;
    DebugMenu debugMenu = debugMenuObject.GetComponent<DebugMenu>();
    DebugMenu menu = debugMenu.Construct(spinService, player, BonusSkip, machineGUI);

    // Must follow Construct, because building the grid ends by calling
    // spinService.updateResultSet.
    menu.setManualResultSets(settings);

    return menu;
  }

  public void setManualResultSets (MachineSettings settings) {
    int totalColumns = settings.MACHINE_TABLE_DIMENSIONS.numOfColumns;
    int totalRows = settings.MACHINE_TABLE_DIMENSIONS.numOfRows;
    Vector3 instantiationPoint = initialInstantiationPoint.transform.position;

    // Jagged array of totalColumns columns, each holding totalRows cells.
    resultSetButtons = new ResultSetButton [totalColumns] [];
    for (int i = 0; i < resultSetButtons.Length; i++)
    {
      resultSetButtons[i] = new ResultSetButton[totalRows];
    }

    List<string> avaibleSymbols = new List<string>();
    // Collects each distinct itemIdentifier from the full symbol dimension list, in first-seen
    // order, to build the option list.
    foreach (string symbolPosition in settings.HEIGHT_CONFIGURATION.getFullSymbolDimensionList().Keys)
    {
      string symbol = settings.HEIGHT_CONFIGURATION.getFullSymbolDimensionList()[symbolPosition].itemIdentifier;
      if (!avaibleSymbols.Contains(symbol))
      {
        // Filter bonus symbol if machine doesn't have a bonus
        if (symbol == OddsData.SYMBOLS.BONUS.ToString() && !settings.BONUS_CONFIGURATION.hasBonus) {
          continue;
        }
        avaibleSymbols.Add(symbol);
      }
    }
    // One option button per distinct symbol.
    possibleResults = new ResultSetButton [avaibleSymbols.Count];
    int sideOffset = 0;
    for (int i = 0; i < possibleResults.Length; i++)
    {
      // Options are laid out in columns of 12: indices 0 to 11 use column 0, index 12 moves to
      // column 1, and so on.
      if (i%12 == 0 && i!=0) {
        sideOffset+=1;
      }
      GameObject debugResultOption = GameObject.Instantiate(resultSetOptionPrefab) as GameObject;
      possibleResults[i] = new ResultSetButton();
      possibleResults[i].button = debugResultOption.GetComponent<tk2dUIItem>();
      possibleResults[i].button.OnClickUIItem += onResultSetOptionClick;
      possibleResults[i].buttonText = (ITextComponent)debugResultOption.GetComponentInChildren(typeof(ITextComponent));
      possibleResults[i].buttonText.text = avaibleSymbols[i];
      possibleResults[i].itemIdentifier = avaibleSymbols[i];
      // Each column sits 125 units to the right and its y is raised by 600 = 12 * 50, so index 12
      // gets y = -600 + 600 = 0, the top of column 1; z is fixed at -6.
      debugResultOption.transform.position = instantiationPoint + new Vector3 (125*sideOffset, -50*i+600*sideOffset, -6);
      debugResultOption.transform.parent = resultSetOptionsLayer.transform;
    }

    for (int i = 0; i < resultSetButtons.Length; i++)
    {
      // Cells run down a column in 50-unit steps, starting from the same point as the options.
      for (int j = 0; j < resultSetButtons[i].Length; j++) {
        GameObject debugResultSetButton = GameObject.Instantiate(resultSetButtonPrefab) as GameObject;
        resultSetButtons[i][j] = new ResultSetButton ();
        resultSetButtons[i][j].button = debugResultSetButton.GetComponent<tk2dUIItem> ();
        resultSetButtons[i][j].button.OnClickUIItem += onResultSetButtonArrayClick;
        resultSetButtons[i][j].buttonText = (ITextComponent)debugResultSetButton.GetComponentInChildren (typeof(ITextComponent));
        // Every cell starts as NORMAL_1 with symbolIdentifier 0 until an option is picked for it.
        resultSetButtons[i][j].buttonText.text = "NORMAL_1";
        resultSetButtons[i][j].itemIdentifier = "NORMAL_1";
        resultSetButtons[i][j].symbolIdentifier = 0;
        debugResultSetButton.transform.position = instantiationPoint;
        debugResultSetButton.transform.parent = resultSetButtonsLayer.transform;
        instantiationPoint -= new Vector3 (0f,50f,0f);
      }
      // Moves 135 units right and back up by the rows just placed; with 3 rows the point dropped
      // 150, so adding 150 returns it to the top row of the next column.
      instantiationPoint += new Vector3 (135,totalRows*50,0);
    }

    // Sends the starting all-NORMAL_1 grid so the spin service has a result set before any cell is
    // edited.
    spinService.updateResultSet(resultSetButtons);
  }

  private void onSetResultSetButtonClick () {
    // Opens or closes the grid of cells without changing whether the spin service uses it.
    resultSetButtonsLayer.SetActive(!resultSetButtonsLayer.activeSelf);
  }

  private void onResultSetToggle(tk2dUIToggleButton obj) {
    this.spinService.setResultSet(obj.IsOn);
  }

  /// <summary>
  /// Finds which cell was clicked; break leaves only the inner loop, and if nothing matches
  /// activeButton keeps its previous value while the options layer still opens.
  /// </summary>
  private void onResultSetButtonArrayClick (tk2dUIItem sender) {
    for (int i = 0; i < resultSetButtons.Length; i++) {
      for (int j = 0; j < resultSetButtons[i].Length; j++) {
        if (resultSetButtons[i][j].button == sender) {
          activeButton = resultSetButtons[i][j];
          break;
        }
      }
    }
    resultSetOptionsLayer.SetActive(true);
  }

  /// <summary>
  /// Copies the chosen option's label, identifier and symbolIdentifier into activeButton;
  /// activeButton must have been set by a grid click first.
  /// </summary>
  private void onResultSetOptionClick (tk2dUIItem sender) {
    foreach (ResultSetButton item in possibleResults) {
      if (item.button == sender) {
        activeButton.buttonText.text = item.buttonText.text;
        activeButton.itemIdentifier = item.itemIdentifier;
        activeButton.symbolIdentifier = item.symbolIdentifier;
      }
    }
    resultSetOptionsLayer.SetActive(false);
    // Pushes the whole grid again, since the spin service keeps its own copy of the identifiers.
    spinService.updateResultSet(resultSetButtons);
  }

}
