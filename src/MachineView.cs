/*
 * Builds and runs the view of one slot machine. Create makes a node under the given parent and
 * calls Construct, which finds or creates a ReelSystem, picks a line animator, then picks a spin
 * animator and spin director by the custom-animator flag or the machine type and subscribes to the
 * director's events. Most public methods forward to the SpinDirector, and the director's events
 * are passed out through this view's own events, usually with the view attached. When a spin ends,
 * the view asks onNextSpinRequest for another result and starts it at once, or raises onSpinEnd
 * when there is none. Scatter torches and the per-column visibility points are placed from reel
 * symbol positions read during construction.
 */
using System;
using UnityEngine;
using MelriRia;

public class MachineView : MonoBehaviour, IMachineView
{
	/// <summary>
	/// One point per column at the top edge of that column's first symbol, filled in Construct;
	/// CurrentFirstVisibileSymbolOnReel compares symbol bottoms against its y.
	/// </summary>
	private Vector3[] symbolVisibilityStartingPoint;
	
	private ISpinAnimator spinAnimator;
	private ILineAnimator m_LineAnimator;
	private SpinDirector spinDirector;
	private ReelSystem reelSystem;
	
	private float symbolHeight;
	
	private MachineTableDimensions machineDimensions;
	private MachineSettings machineSettings;
	
	public GameObject ScatterTorchRight;
	public GameObject ScatterTorchLeft;
	/// <summary>
	/// Captured in Construct only when scatterTorches is on; setScatterEffect returns early
	/// otherwise, so it never reads these unset.
	/// </summary>
	private Vector3 rightLowerSymbolPosition;
	private Vector3 leftLowerSymbolPosition;
	
	public int machineViewID;
	
	#region delegate Handlers
	public event MachineViewDefinitions.OnDisplayResult onDisplayResult;
	public event MachineViewDefinitions.winCallback onWin;
	public event MachineViewDefinitions.spinEndCallback onSpinEnd;
	public event MachineViewDefinitions.spinStartCallback onSpinStart;
	public event MachineViewDefinitions.OnNextSpinRequest onNextSpinRequest;
	public event MachineViewDefinitions.OnStopSpinAvailable onStopSpinAvailable;
	public event MachineViewDefinitions.OnSpinAnimationEnd onSpinAnimationEnd;
	
	/// <summary>
	/// Invoked without a null check by onPauseSpotEnter, so it must be assigned before the director
	/// reports a pause spot.
	/// </summary>
	public Action<ePauseSpotPosition,IMachineView> onPauseSpot
	{
		get;
		set;
	}
	#endregion
	
	#region CONSTRUCTOR
	/// <summary>
	/// Sets the ID before Construct runs, and Construct needs the settings passed here, since every
	/// animator and director is built from them.
	/// </summary>
	public static MachineView Create(MachineSettings machineSettings, Transform parent, int machineID){
		GameObject objectNode = new GameObject("MachineView");
		objectNode.transform.parent = parent;

		MachineView load = objectNode.AddComponent<MachineView>();
		load.machineViewID = machineID;
		load.Construct(machineSettings, machineID);
		return load;    
	}
	#endregion

	#region Construction
	private void Construct(MachineSettings machineSettings, int machineID)
	{			
		this.machineSettings = machineSettings;
		
		// A node made by Create has no children yet, so in that case a new ReelSystem node is
		// created under this view.
		reelSystem = GetComponentInChildren<ReelSystem>();
				
		if(reelSystem == null)
		{
			var reelSystemNode = new GameObject("ReelSystem");
			
			reelSystemNode.transform.parent = this.transform;
			reelSystem = reelSystemNode.AddComponent<ReelSystem>();
		}

		// The ReelSystem is constructed before the animators, which all receive it, and before the
		// visibility points, which read its symbol transforms.
		reelSystem.Construct(machineSettings, machineID);
		m_LineAnimator = createLineAnimator();
		
		// Runs once: each branch breaks out, so the first matching case picks the spin animator
		// and director, and the custom-animator flag takes precedence over MACHINE_TYPE.
		do{
			//-----All-----
			if(machineSettings.SpecialEffects.hasCustomSpinAnimator){
				 // Initializing the CustomSpinAnimator
				CustomSpinAnimator customSpinAnimator = (CustomSpinAnimator) FindObjectOfType(typeof(CustomSpinAnimator));
				
				customSpinAnimator.Construct(reelSystem, machineSettings);
				spinAnimator = customSpinAnimator;
				
				var spinDirectorNode = new GameObject("SpinDirector");
				spinDirector = spinDirectorNode.AddComponent<SpinDirector>();
				
				spinDirector.Construct(spinAnimator, m_LineAnimator, reelSystem, machineSettings);
				spinDirector.transform.parent = transform;
				
				break;
			}
			
			//-----CLASSIC AND COMPOSITE----
			if((machineSettings.MACHINE_TYPE == default(MachineType) || machineSettings.MACHINE_TYPE == MachineType.CLASSIC || machineSettings.MACHINE_TYPE == MachineType.COMPOSITE))
			{
				// Create the Spin Animator
				var spinAnimatorNode = new GameObject("SpinAnimator");
				// An unset MACHINE_TYPE, equal to its default value, is handled here together with
				// CLASSIC and COMPOSITE.
				SpinAnimator spin_Animator = spinAnimatorNode.AddComponent<SpinAnimator>();
				spin_Animator.Construct(reelSystem, machineSettings);
				
				spinAnimatorNode.transform.parent = this.transform;
				spinAnimator = spin_Animator;
				
				// Create the Spin Director
				var spinDirectorNode = new GameObject("SpinDirector");
				spinDirector = spinDirectorNode.AddComponent<SpinDirector>();
				
				spinDirector.Construct(spinAnimator, m_LineAnimator, reelSystem, machineSettings);
				spinDirector.transform.parent = transform;
				
				break;
			}
		
			//------CASCADE--------
			if(machineSettings.MACHINE_TYPE == MachineType.CASCADE)
			{
				// Cascade uses a plain-object animator and a CascadingSpinDirector, which is
				// stored in the same SpinDirector field.
				spinAnimator = new CascadingSpinAnimator(reelSystem, machineSettings);
				
				// Setup cascading spin director instead of regular.
				var cascadingSpinDirectorNode = new GameObject("CascadingSpinDirector");
				spinDirector = (CascadingSpinDirector) cascadingSpinDirectorNode.AddComponent(typeof(CascadingSpinDirector));
				
				spinDirector.Construct(spinAnimator, m_LineAnimator, reelSystem, machineSettings);
				spinDirector.transform.parent = transform;
			}
			
			// The subscriptions below dereference spinDirector, so one of the branches above must
			// have matched.
			break;
			
		} while (true);
		
		// Register for spin state changes
		spinDirector.onSpinEnd += this.animationEnd;
		spinDirector.onSpinStart += this.animationStart;
		
		// Register for Win Changed callback
		spinDirector.displaySpinResultCallBack += this.onDisplaySpinResult;
		spinDirector.onWinCallBack += this.OnWin;
		
		//Register for StopSpinAvaibale callback
		spinDirector.onStopSpinCanBePerformedEvent += OnStopSpinAvailableToPerform;
		// Both onSpinEnd and spinAnimationEnd route to animationEnd, but to different overloads:
		// the two-argument one chains the next spin, and the parameterless one raises
		// onSpinAnimationEnd.
		spinDirector.spinAnimationEnd += this.animationEnd;
		spinDirector.onPauseSpotEnter += onPauseSpotEnter;
		
		
		// Set up visibility start points.
		machineDimensions = machineSettings.GetMachineTableDimensions();
		symbolVisibilityStartingPoint = new Vector3[machineDimensions.numOfColumns];
		setSymbolVisibilityStartingPoint();

		//-------------SCATTER EFFECT-------------
		if(machineSettings.SpecialEffects.scatterTorches){
			MachineTableDimensions machineDimensions = machineSettings.GetMachineTableDimensions();
			
			
			// Bottom row of the first and last columns, so each reel's symbolList must hold
			// numOfRows entries.
			leftLowerSymbolPosition = getReelSystem().reelsList[0].symbolList[machineDimensions.numOfRows-1].gameObject.transform.position;
			rightLowerSymbolPosition = getReelSystem().reelsList[(machineDimensions.numOfColumns-1)].symbolList[machineDimensions.numOfRows-1].gameObject.transform.position;
		}
	}

	/// <summary>
	/// Needs reelSystem and machineSettings already set; VEGAS gets the particle trail animator,
	/// while DEFAULT and any other value get LineAnimator.
	/// </summary>
	private ILineAnimator createLineAnimator()
	{
		SpecialEffectsConfiguration.LineAnimatorType lineAnimatorType = machineSettings.SpecialEffects.lineAnimatorType;

		switch (lineAnimatorType)
		{
			case SpecialEffectsConfiguration.LineAnimatorType.VEGAS:
				return new ParticleDistanceTrailLineAnimator(reelSystem, machineSettings);
			case SpecialEffectsConfiguration.LineAnimatorType.DEFAULT:
			default:
				return new LineAnimator(reelSystem, machineSettings);
		}
	}
	#endregion
	
	#region Public Methods - Public Methods should only be called through MachineController and SlotNetworkManager
	//Used to populate the reelSystem with the first row of values given.
	public void handleInitialData(ResultSet resultSet)
	{
		// Goes to the spin animator directly rather than through the director.
		spinAnimator.handleInitialresultSetData(resultSet);
	}
    
	public void setScatterEffect(bool onOff)
    {
		//----No SCATTER EFFECT----
		if(!machineSettings.SpecialEffects.scatterTorches)
		{
			return;
		}
		
		MachineTableDimensions machineDimensions = machineSettings.GetMachineTableDimensions();
		
		// Torches are created on the first call and parented here, so later calls only toggle
		// emission; torches assigned beforehand are kept as they are.
		if(ScatterTorchLeft == null){
			ScatterTorchLeft = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effect/SparkelsOnScatter"));
		
			Symbol sym = getReelSystem().reelsList[0].symbolList[machineDimensions.numOfRows-1];
			// Offsets to the outer lower corner of the symbol: with the left symbol at (-2, -1)
			// and extents (0.5, 0.4), the torch sits at (-2.5, -1.4); the right torch adds
			// extents.x instead.
			ScatterTorchLeft.gameObject.transform.position = new Vector3(leftLowerSymbolPosition.x - sym.sprite.GetUntrimmedBounds().extents.x, 
																													leftLowerSymbolPosition.y - sym.sprite.GetUntrimmedBounds().extents.y,
																													leftLowerSymbolPosition.z);
			ScatterTorchLeft.transform.parent = this.transform;
		}
		
		if(ScatterTorchRight == null){
			ScatterTorchRight = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effect/SparkelsOnScatter"));
		
			Symbol sym = getReelSystem().reelsList[machineDimensions.numOfColumns-1].symbolList[machineDimensions.numOfRows-1];
			ScatterTorchRight.gameObject.transform.position = new Vector3(rightLowerSymbolPosition.x + sym.sprite.GetUntrimmedBounds().extents.x, 
																																		rightLowerSymbolPosition.y - sym.sprite.GetUntrimmedBounds().extents.y,
																														 rightLowerSymbolPosition.z);
			ScatterTorchRight.transform.parent = this.transform;
		}
		
		//start the animation
		if(onOff)
		{
			foreach(var systems  in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>())
			{
				systems.enableEmission = true;
			}
			
			foreach(var systems  in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>())
			{
				systems.enableEmission = true;
			}
		}
		else
		{
			foreach(var systems  in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>())
			{
				systems.enableEmission = false;
			}
			
			foreach(var systems  in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>())
			{
				systems.enableEmission = false;
			}
		}
    }
	
	//////////////////Private///////////
	private void setSymbolVisibilityStartingPoint()
	{				
		var machineDimensions = machineSettings.GetMachineTableDimensions();
		
		for(int i = 0; i < machineDimensions.numOfColumns; ++i)
		{				
			// extents.y is half the rendered height, so the point is the top edge of the column's
			// first symbol: a symbol at y 3 with extents 0.75 gives 3.75.
			float symbolHeight = reelSystem.reelsList[i].symbolList[0].sprite.GetComponent<Renderer>().bounds.extents.y;

			symbolVisibilityStartingPoint[i] = new Vector3(reelSystem.reelsList[i].symbolList[0].transform.position.x, 
			                                               reelSystem.reelsList[i].symbolList[0].transform.position.y + symbolHeight, 
			                                               reelSystem.reelsList[i].symbolList[0].transform.position.z);
		}
	}
	
	private void onPauseSpotEnter(ePauseSpotPosition position){
		onPauseSpot(position, this);
	}
	
	private void OnWin(IWin win)
	{
		// onWin and onDisplayResult are invoked without a null check, so they need a subscriber
		// before the director fires them.
		onWin(win, this);
	}
	
	private void onDisplaySpinResult(ISpinResult spinResult){
		onDisplayResult(spinResult);
	}
	
	public void setIsAutoSpinOn(bool isAutoSpinOn)
	{
		spinDirector.setIsAutoSpinOn(isAutoSpinOn);
	}
	
	public ReelSystem getReelSystem()
	{
		return reelSystem;
	}
	
	// Called when a spin has finished - used to perform any cleanup operations that are specific to the given machine.
	private void animationEnd(ISpinResult spinResult, SPIN_SPEED_SETTINGS  speed )
	{
		// Asks the owner for a queued result; a non-null one starts right away with
		// WAIT_FOR_LINE_DISPLAY, and onSpinEnd fires only when none is left. onNextSpinRequest
		// must have a subscriber.
		ISpinResult nextResult = onNextSpinRequest(this);
		
		if(nextResult != null)
		{
			show(nextResult, DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY, speed);
		}
		else
		{
			onSpinEnd(this);
		}
	}
	
	// Called when a spin starts - used to perform any cleanup operations that are specific to the given machine.
	private void animationStart(ISpinResult spinResult)
	{
		onSpinStart(spinResult);
	}
	
	private void animationEnd(){
		// Unlike most of the relays, this one and OnStopSpinAvailableToPerform allow the event to
		// have no subscriber.
		if(onSpinAnimationEnd != null)
		{
			onSpinAnimationEnd();
		}
	}
	#endregion
	
	#region Proxy Methods to SpinDirector
	
	public bool isPaused() {
		return spinDirector.isPaused();
	}
	
	private void OnStopSpinAvailableToPerform()
	{
		if(onStopSpinAvailable != null){
			onStopSpinAvailable();
		}
	}

	public void Pause(string PauseKey) {
		spinDirector.Pause(PauseKey);
	}
		
	public void Pause() {
		// The parameterless overloads both use the key DEFAULT, so Pause() is paired with
		// Continue().
		Pause("DEFAULT");
	}

	public void Continue(string PauseKey) {
		spinDirector.Continue(PauseKey);
	}
	
	public void Continue() {
		Continue("DEFAULT");
	}
	
	public void showSymbols(SymbolsArray symbolsToShow)
	{
		reelSystem.showSymbols(symbolsToShow);
	}
	
	public void show (ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed) 
	{			
		spinDirector.startSpin(spinResult, displayBehaviour, speed);
	}
	
	public void changeSpinResult(ISpinResult spinResult)
	{
		spinDirector.changeSpinResult(spinResult);
	}
	
	public void StopWinCoroutine()
	{			
		spinDirector.StopWinCoroutine();
	}
	
	public void ShowAllActiveLines(int heighestActiveLine)
    {
		spinDirector.ShowAllActiveLines(heighestActiveLine);
    }
	
	public void StopReelMovement(int reelIndex)
	{
		if(spinDirector.IsCurrentReelMoving(reelIndex))
		{
			// Passes the first visible strip index, which is -1 when no symbol lies below the
			// column's top edge.
			spinDirector.StopReelMovement(reelIndex, CurrentFirstVisibileSymbolOnReel(reelIndex));
		} 
	}
	
	public bool IsSpinAnimationInProgress()
	{
		// Returns the director's canStopAnimationInProgress answer.
		return spinDirector.canStopAnimationInProgress();
	}
	
	public bool IsDisplayingLineResults()
	{
		return spinDirector.IsDisplayingLines();
	}
	
	public bool IsDisplayingWinResults()
	{
		return spinDirector.IsDisplayingWins();
	}
	
	public void show( ISpinResult spinResult, SPIN_SPEED_SETTINGS  speed)
	{
		// Plain calls use NORMAL, while results chained from animationEnd use
		// WAIT_FOR_LINE_DISPLAY.
		show(spinResult, DirectorDisplayBehaviour.NORMAL, speed);
	}
	
	// Method to inquiry if the machine is paused for reason, used to check if the normal result should be performed or hold specially to any given treat from existing on result.
	public bool hasSpecialResultToDisplay()
	{
		return spinDirector.hasSpecialResultToDisplay();
	}
	#endregion
	
	public void overrideSpinSpeedThisSpin(SPIN_SPEED_SETTINGS speed){
		spinDirector.overrideSpinSpeedThisSpin(speed);
	}
	
	#region Helper Methods to SpinDirector
	public int CurrentFirstVisibileSymbolOnReel(int reelIndex)
	{
		Reel currentReel = reelSystem.reelsList[reelIndex];
		
		// Scans stripList in order and returns the first symbol whose bottom edge is below the
		// column's top edge. With the top at 3.75, a symbol at y 4.6 with extents 0.75 has its
		// bottom at 3.85 and is skipped, and one at y 3.1 (bottom 2.35) is returned; -1 if none
		// qualifies.
		for(int i = 0 ; i < currentReel.stripList.Count; ++i)
		{
			Symbol sym = currentReel.stripList[i];
			
			//adjust to pivot point
			float symbolPosOnScreen = sym.sprite.transform.position.y - sym.sprite.GetComponent<Renderer>().bounds.extents.y;
			
			
			float visibleRange = symbolVisibilityStartingPoint[reelIndex].y ;
			
			if(symbolPosOnScreen < visibleRange)
			{
				return i;
			}
		}
		
		return -1;
	}
	#endregion
	
	private void OnDestroy() 
	{
		// m_LineAnimator is set in Construct, so this needs Construct to have run.
		m_LineAnimator.ClearData();
	}

	/// <summary>
	/// This and the next two interface members do nothing in this view.
	/// </summary>
	public void handleInitialCompositeData(CompositeResultSet compositeResultSet)
	{
		
	}

	public void showCompositeSymbols(CompositeResultSet compositeResultSet)
	{
		
	}

	public void onActiveMachinesChange(int[] activeMachines)
	{
		
	}

}
