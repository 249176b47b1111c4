/*
 * Opens and closes the bag by scaling bagContent to full size or to zero with a Go tween, and
 * records the new state in m_IsOpen as soon as the tween starts so the screen button can toggle
 * it. Each piece goes to the slot whose index in itemIds matches its id. m_Items keeps the pieces
 * by id, and Reset destroys them and hides the complete picture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The puzzle bag screen: it opens and closes over the machine, holds the collected pieces by
	/// item id, and shows the complete-puzzle reward until its button is pressed.
	/// </summary>
	public class PuzzleBag : MonoBehaviour
	{
		public static readonly string PUZZLE_BAG_RESOURCE_REQUEST_TAG = "PuzzleBag";

		public PuzzleFrame puzzleFrame;
		public GameObject screenButton;
		public GameObject bagContent;
		public GameObject completeScreen;
		public GameObject completeWinTextObject;
		public tk2dUIItem completeCollectButton;
		public Transform[] itemPositions;
		public string[] itemIds;
		public GameObject itemPrefab;
		public float openDuration = 0.5f;

		/// <summary>
		/// Keyed by item id, so currentPieces counts distinct ids rather than calls to AddItem.
		/// </summary>
		private readonly Dictionary<string, GameObject> m_Items = new Dictionary<string, GameObject>();
		private bool m_IsOpen;
		private bool m_IsEnabled = true;

		public int currentPieces { get { return m_Items.Count; } }

		private void Awake()
		{
			if (screenButton != null)
			{
				screenButton.GetComponent<tk2dUIItem>().OnClick += OnScreenButtonClick;
			}
		}

		private void OnScreenButtonClick()
		{
			// The enabled flag only gates the screen button; calling Open or Close directly still
			// moves the bag.
			if (!m_IsEnabled)
			{
				return;
			}
			if (m_IsOpen)
			{
				Close(null);
			}
			else
			{
				Open();
			}
		}

		public void setIsEnabled(bool isEnabled)
		{
			m_IsEnabled = isEnabled;
		}

		public void Open()
		{
			Open(null);
		}

		public void Open(Action onOpened)
		{
			m_IsOpen = true;
			Move(Vector3.one, onOpened);
		}

		public void Close(Action onClosed)
		{
			m_IsOpen = false;
			Move(Vector3.zero, onClosed);
		}

		private void Move(Vector3 scale, Action onEnd)
		{
			GoTween tween = bagContent.transform.scaleTo(openDuration, scale);
			// The handler runs after openDuration seconds, and a null callback is allowed.
			tween.setOnCompleteHandler((AbstractGoTween t) => { if (onEnd != null) onEnd(); });
			Go.addTween(tween);
		}

		public void Reset()
		{
			foreach (GameObject item in m_Items.Values)
			{
				Destroy(item);
			}
			m_Items.Clear();
			puzzleFrame.completePuzzle.SetActive(false);
		}

		public Vector3 getPuzzleItemPosition(string itemId)
		{
			// itemId must appear in itemIds, and itemIds[i] pairs with itemPositions[i].
			return itemPositions[Array.IndexOf(itemIds, itemId)].position;
		}

		public GameObject AddItem(string itemId)
		{
			GameObject item = Instantiate(itemPrefab);
			// The piece is parented before it is placed, so it scales with bagContent and sits at
			// the slot's world position.
			item.transform.parent = bagContent.transform;
			item.transform.position = getPuzzleItemPosition(itemId);
			m_Items[itemId] = item;
			return item;
		}

		public void ShowCompleteExperience(long winAmount, Action onEnd)
		{
			completeScreen.SetActive(true);
			((ITextComponent)completeWinTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(winAmount);
			// The handler is declared first so the lambda can refer to itself and unsubscribe, so
			// one press ends the experience once.
			Action onCollect = null;
			onCollect = () =>
			{
				completeCollectButton.OnClick -= onCollect;
				completeScreen.SetActive(false);
				onEnd();
			};
			completeCollectButton.OnClick += onCollect;
		}
	}
}
