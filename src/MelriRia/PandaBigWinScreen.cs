using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Panda big-win screen: the win counts up on the screen, the collect button pops in after two seconds
	/// (a tap on the screen brings it at once) and collecting closes the screen and calls back.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class PandaBigWinScreen : MonoBehaviour, IBigWinScreen
	{
		public TMPro.TextMeshPro _winAmountText;
		public tk2dUIItem _collectButton;
		public tk2dUIItem _screenButton;
		[SerializeField] private float m_CountUpTime = 2f;

		private string _resourceRequestTag;
		private float _winAmount;
		private Action _onScreenClose;
		private bool _collected;

		public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
		{
			_resourceRequestTag = resourceRequestTag;
			_winAmount = winAmount;
		}

		public void Show(Action onClose)
		{
			_onScreenClose = onClose;
		}

		void Start()
		{
			_collectButton.OnClick += onCollectButtonPressed;
			_screenButton.OnClick += showCollectButton;
			_collectButton.gameObject.SetActive(false);
			shownWin = 0f;
			Go.to(this, m_CountUpTime, new GoTweenConfig().floatProp("shownWin", _winAmount));
			Invoke("showCollectButton", m_CountUpTime);
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceRequestTag));
		}

		private float m_ShownWin;

		// The amount the count-up shows now.
		public float shownWin
		{
			get { return m_ShownWin; }
			set
			{
				m_ShownWin = value;
				_winAmountText.text = Tools.getNumericFormatString(value);
			}
		}

		private void showCollectButton()
		{
			if (_collectButton.gameObject.activeSelf)
			{
				onCollectButtonPressed();
				return;
			}
			_collectButton.gameObject.SetActive(true);
			_collectButton.transform.localScale = new Vector3(0, 0, 1);
			_collectButton.transform.scaleTo(0.2f, Vector3.one);
		}

		private void onCollectButtonPressed()
		{
			if (_collected)
			{
				return;
			}
			_collected = true;
			CancelInvoke();
			_winAmountText.text = Tools.getNumericFormatString(_winAmount);
			GetComponent<Screen>().Close(() =>
			{
				SoundManager.sharedManager().playSpinSound();
				if (_onScreenClose != null) _onScreenClose();
			});
		}
	}
}
