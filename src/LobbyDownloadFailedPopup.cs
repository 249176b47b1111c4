/*
 * Download-failed popup driven by an Animator. Show fires PopOutTrigger, waits three seconds and
 * fires PopInTrigger. It then waits until the animation calls PopInAnimationCompletedEvent before
 * destroying itself and invoking the close callback. SetText fills the title and description text
 * components that Awake finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MelriRia;
using Stores;
using SmartLocalization;
using Facebook.Unity;

using UnityEngine;

public class LobbyDownloadFailedPopup : MonoBehaviour, IDownloadFailedPopup
{
	public GameObject titleTextObject;
	private ITextComponent _titleTextMesh;
	public GameObject descriptionTexObject;
	private ITextComponent _descriptionTextMesh;

	private Animator _animator;
	private bool _popInAnimationCompleted;
	private bool _popOutAnimationCompleted;

	// Use this for initialization
	void Awake() 
	{
		_descriptionTextMesh = (ITextComponent) descriptionTexObject.GetComponent(typeof(ITextComponent));
		_titleTextMesh = (ITextComponent) titleTextObject.GetComponent(typeof(ITextComponent));
		_animator = GetComponent<Animator>();
	}
	
	void Start () 
	{
	}

	void Update () 
	{
	}

	public void Show(Action onPopupClose)
	{
		StartCoroutine(ShowPopupCoroutine(onPopupClose));
	}

	/// <summary>
	/// Polls once per frame until the PopIn animation event sets the flag; if the animation never
	/// raises that event, the coroutine never finishes.
	/// </summary>
	IEnumerator ShowPopupCoroutine(Action onPopupClose)
	{
		PopOut();
		yield return new WaitForSeconds(3f);
		PopIn();

		while (!_popInAnimationCompleted)
		{
			yield return null;
		}

		// With a null callback the popup is left in place after the animation; it is destroyed,
		// and the callback invoked, only when a callback is given.
		if (onPopupClose != null)
		{
			Destroy(gameObject);
			onPopupClose();
        }
	}

	private void PopIn()
	{
		_animator.SetTrigger("PopInTrigger");
	}

	private void PopOut()
	{
		_animator.SetTrigger("PopOutTrigger");
	}

	public void SetText(string titleText, string descriptionText)
	{
		_titleTextMesh.text = titleText;
		_descriptionTextMesh.text = descriptionText;
	}

	// Called by animation in order to tell the caller when the PopIn animation completed
	public void PopInAnimationCompletedEvent()
	{
		_popInAnimationCompleted = true;
	}

	// Called by animation in order to tell the caller when the PopOut animation completed
	public void PopOutAnimationCompletedEvent()
	{
		_popOutAnimationCompleted = true;
	}
}
