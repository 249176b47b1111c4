/*
 * Shows a slot machine's puzzle side experience. Each puzzle win flashes a piece on the reel,
 * opens a bag, flies the piece along a spline through the nearest frame edge into its slot, closes
 * the bag and then reports the win amount. Create builds the bag from a prefab and passes it, with
 * a resource tag, to Construct, and every other method depends on that bag. The didWinPuzzle field
 * carries the completion result from the flight coroutine to the bag-close callback. The spin
 * hooks turn the bag off and on, and leaving the machine sends an analytics event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class PuzzleSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		/// <summary>
		/// Set by Construct right after the component is added; Start and the display and spin
		/// hooks all dereference it, so the displayer has to come from Create.
		/// </summary>
		private PuzzleBag puzzleBag;
		private bool isAnimationComplete;
		/// <summary>
		/// AddPieceExperience sets this when the piece completes the puzzle, and the bag-close
		/// callback in DisplaySideExperience reads it to reset the bag.
		/// </summary>
		private bool didWinPuzzle;

		private string resourceRequestTag;

		public bool shouldDisableQuickSpin { get; set; }
		public bool shouldDisableStopSpin { get; set; }

		public void onBetUpPressed()
		{
		}

		public void onBetDownPressed()
		{
		}

		public void onMaxBetPressed()
		{
		}

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {

		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {
			
		}

        public void SetOnDisplayWinGain(Action<long> onWinGain) {

        }

        void Start()
		{
			// Unity calls Start after Create has already run Construct, so puzzleBag is set by
			// this point. Writing true afterwards means the instructions open only on the first
			// visit.
			bool didSeePuzzle = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY);

			if (!didSeePuzzle)
			{
				puzzleBag.Open();
				puzzleBag.puzzleFrame.ShowInstructions();
				PlayerPreferencesWriter.SetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, true);
			}
		}

		public void OnMachineExit() 
		{
			// piecesLeft is 10 minus the pieces collected, so 3 pieces gives "7". Leaving the
			// machine always reports a reward of "0".
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("PUZZLE", new Dictionary<string,string>
				{
					{"eventType", "LEFT_MACHINE"},
					{"piecesLeft", (10 - puzzleBag.currentPieces).ToString()},
					{"reward", "0"}
				});
		}

		public bool shouldPromptProgressLossOnExit() {
			// Any collected piece counts as progress that the player would lose by leaving.
			return puzzleBag.currentPieces > 0;
		}

		public static ISideExperienceDisplayer Create(GameObject parent, string resourceRequestTag) {
			// The prefab loads under the bag's own request tag. The caller's tag is kept for
			// loading each win's atlas later.
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("PuzzleBag", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
			GameObject obj = (GameObject)GameObject.Instantiate(prefab);
			obj.transform.parent = parent.transform;
			PuzzleSideExperienceDisplayer displayer = obj.AddComponent<PuzzleSideExperienceDisplayer>();
			displayer.Construct(obj.GetComponent<PuzzleBag>(), resourceRequestTag);
			return displayer;
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			var sideWin = win as ISideExperienceWin;
			if (sideWin.getSideWinType() == SIDE_WIN_TYPE.PUZZLE_WIN)
			{
				return true;
			}
			return false;
		}

		private void Construct(PuzzleBag puzzleBag, string resourceRequestTag)
		{
			this.puzzleBag = puzzleBag;
			this.resourceRequestTag = resourceRequestTag;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
		{
			// Cleared first so that an earlier completed puzzle cannot trigger a reset for this
			// win.
			didWinPuzzle = false;
			var sideWin = win as ISideExperienceWin;
			if (sideWin.getSideWinType() == SIDE_WIN_TYPE.PUZZLE_WIN)
			{
				var puzzleSideExperienceWin = win as PuzzleSideExperienceWin;
				puzzleBag.puzzleFrame.SetAtlas(puzzleSideExperienceWin.getAtlasName(), resourceRequestTag);
				GameObject puzzlePieceObject = puzzleSideExperienceWin.getPuzzlePieceObject();
				PuzzlePiece puzzlePieceScript = puzzlePieceObject.GetComponent<PuzzlePiece>();
				puzzleBag.puzzleFrame.HideInstructions();

				// The steps run strictly in order through callbacks: flash the piece for 1s, open
				// the bag, fly the piece in, then close the bag. onWinEnd runs only after the bag
				// has closed.
				StartCoroutine(ShowPuzzlePieceOnReel(puzzlePieceScript, () => {

					puzzleBag.Open(() => {

						StartCoroutine(AddPieceExperience(puzzlePieceScript, puzzleSideExperienceWin.getItemID(), puzzleSideExperienceWin, () => {

							puzzleBag.Close(() => {

								onWinEnd(puzzleSideExperienceWin.getWinAmount());

								// Resetting after onWinEnd keeps the finished puzzle visible until
								// the bag closes. The next puzzle then starts with instructions
								// and the overlay shown again.
								if (didWinPuzzle)
								{
									puzzleBag.Reset();
									puzzleBag.puzzleFrame.ShowInstructions();
									puzzleBag.puzzleFrame.frameOverlay.SetActive(true);
								}

							});
						}));

					});
				}));

			}
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
				return;
			}
		}

		private IEnumerator ShowPuzzlePieceOnReel(PuzzlePiece puzzlePiece, System.Action onComplete) {
			puzzlePiece.Flash();
			puzzlePiece.FadeBackground();
			yield return new WaitForSeconds(1f);
			onComplete();
		}


		private IEnumerator AddPieceExperience(PuzzlePiece puzzlePiece, string itemID, PuzzleSideExperienceWin sideExperienceWin, System.Action onEnd)
		{
			// A positive win amount marks the piece that completes the puzzle.
			var isWinning = sideExperienceWin.getWinAmount() > 0;
			Vector3 puzzleItemPosition = puzzleBag.getPuzzleItemPosition(itemID);

			List<Vector3> nodes = new List<Vector3>();
			Vector3 startPosition = puzzlePiece.puzzlePieceObject.transform.position;
			// The start and end points are each added twice, so the outer nodes repeat the real
			// endpoints. The curve runs from the piece, through the nearest frame edge, to the
			// item's slot.
			nodes.Add(puzzlePiece.puzzlePieceObject.transform.position);
			nodes.Add(puzzlePiece.puzzlePieceObject.transform.position);

			Vector3 frameEdge = findClosestFrameEdge(startPosition);
            Vector3 middlePath = frameEdge;

			nodes.Add(middlePath);
			nodes.Add(puzzleItemPosition);
			nodes.Add(puzzleItemPosition);
	
			GoSpline splineToMiddlePath = new GoSpline(nodes);
			splineToMiddlePath.buildPath();

			float movementDuration = 1.5f;

			GoTweenFlow moveChain = new GoTweenFlow();

			var movementTween = puzzlePiece.puzzlePieceObject.transform.FollowPath(movementDuration, splineToMiddlePath);
			movementTween.easeType = GoEaseType.CircInOut;
			moveChain.insert(0f, movementTween);

			moveChain.play();

			AudioClip pieceFlySound = ResourceManager.sharedManager.LoadSound("PuzzleBag_piece_fly", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
			SoundManager.sharedManager().playEffect(pieceFlySound);

			// Waits 0.2s after the 1.5s flight before flashing the frame, then 0.2s more before
			// swapping the flying piece for the bag item, 1.9s in all.
			yield return new WaitForSeconds(movementDuration + 0.2f);

			puzzleBag.puzzleFrame.Flash();

			yield return new WaitForSeconds(0.2f);

            AudioClip pieceGotSound = ResourceManager.sharedManager.LoadSound("PuzzleBag_piece_sticks", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
			SoundManager.sharedManager().playEffect(pieceGotSound);

			GameObject.Destroy(puzzlePiece.gameObject);
			GameObject puzzleItem = puzzleBag.AddItem(itemID);
			// The new item appears at 1.2 scale and shrinks to normal size over 0.5s.
			puzzleItem.transform.localScale = Vector3.one * 1.2f;
			Go.addTween(puzzleItem.transform.scaleTo(0.5f, Vector3.one));

			if (isWinning)
			{
				puzzleBag.puzzleFrame.ShowCompletePuzzle();
				yield return new WaitForSeconds(1f);

				AudioClip puzzleBagCompleteSound = ResourceManager.sharedManager.LoadSound("PuzzleBag_complete", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
				SoundManager.sharedManager().playEffect(puzzleBagCompleteSound);

				didWinPuzzle = true;
                // The overlay is hidden during the completion display and shown again by the close
                // callback when the bag resets.
                puzzleBag.puzzleFrame.frameOverlay.SetActive(false);
                puzzleBag.ShowCompleteExperience(sideExperienceWin.getWinAmount(), () => {
                    onEnd();
                });
            }
			else
			{
				yield return new WaitForSeconds(1f);
				onEnd();
			}
		}

        private Vector3 findClosestFrameEdge(Vector3 position) {
            var smallestDistance = float.MaxValue;
            var closestEdgePosition = Vector3.zero;
            // Scans every edge and keeps the strictly nearest one, so a tie keeps the first edge
            // found. With no edges the result is the world origin.
            foreach (GameObject edge in puzzleBag.puzzleFrame.puzzleFrameEdges) {
               var distance = Vector3.Distance(edge.transform.position, position);
                if (distance < smallestDistance) {
                    smallestDistance = distance;
                    closestEdgePosition = edge.transform.position;
                }
            }

            return closestEdgePosition;
        }

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) 
		{
			// The bag is disabled while the reels spin and enabled again at spin end.
			puzzleBag.setIsEnabled(false);
		}

		public void DisplaySideExperienceOnSpinEnd() 
		{
			puzzleBag.setIsEnabled(true);
		}

		public void DisplayInitialState(ResultSet spinResult){}
		public void DisplayInitialState(CompositeResultSet compResultSet){}
	}
}
