/*
 * Slides an ad image in from the right edge of the main camera's view and back out again, using Go
 * tweens. loadAd puts the texture on the sprite and collider, stores the ad data and the click
 * callback, and parks the object just past the right edge at mid-height. ShowSlider and hideSlider
 * then tween it between that parked spot and a spot fully inside the edge. Clicking the icon opens
 * the ad URL, slides the ad out and calls the stored callback.
 */
using System;
using UnityEngine;

public class AdSlider:MonoBehaviour
{
	
	public tk2dUIItem btn_icon;
	public GameObject s_icon;
	public GameObject o_particle;
	
	private Bounds o_BGBounds;
	private Vector3 o_rightEdgeOfView;
	/// <summary>
	/// Starts true so the first ShowSlider call slides the ad in. Each of ShowSlider and hideSlider
	/// only acts when this flag shows the opposite state.
	/// </summary>
	private bool isHidden = true;
	private AdData adData;
	private Action onClicked;

	void Start()
	{

	}

	public void loadAd(Texture2D texture, AdData adData, Action onImageClicked)
	{
		onClicked += onImageClicked;
		BoxCollider boxCollider = s_icon.GetComponent<BoxCollider>();
		// The texture's pixel size works as the collider size because the sprite below is built at
		// one pixel per unit.
		boxCollider.size = new Vector2 (texture.width, texture.height);

		SpriteRenderer spriteRenderer = (s_icon.GetComponent<SpriteRenderer>() as SpriteRenderer);
		spriteRenderer.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 1f);

		this.adData = adData;

	    o_rightEdgeOfView = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
		o_BGBounds = spriteRenderer.bounds;
	    // Puts the sprite's left edge on the view's right edge, so the ad starts just out of
	    // sight. For example, an edge x of 10 and extents.x of 3 give x 13.
	    transform.position = new Vector3(o_rightEdgeOfView.x+o_BGBounds.extents.x,Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, 0)).y,transform.position.z);
		btn_icon.OnClick += onIconPressed;
	}
	
	private void onIconPressed()
	{
		Application.OpenURL (adData.AdURL);
		hideSlider (1f);
		if (onClicked != null) {
			onClicked ();
		}
	}

	public void hideSlider(float duration)
	{
		if(!isHidden)
		{
			isHidden = true;
			Vector3 newScreenPosition = new Vector3 (o_rightEdgeOfView.x + o_BGBounds.extents.x, gameObject.transform.position.y, this.gameObject.transform.position.z);
			GoTweenConfig tween = new GoTweenConfig();
			PositionTweenProperty prop = new PositionTweenProperty( newScreenPosition, false);
			tween.addTweenProperty( prop );
			tween.setEaseType( GoEaseType.ExpoOut );
			GoTween myTween = new GoTween( transform, duration, tween, delegate(AbstractGoTween finishedTween) {
				// The button is only disabled at the end of the slide-out. ShowSlider
				// turns it back on.
				if (isHidden) {
					// The isHidden check matters when ShowSlider runs before this slide-out ends,
					// so the button stays on.
					btn_icon.gameObject.SetActive(false);
				}
			});
			Go.addTween( myTween );
		}

	}

	public void ShowSlider(float duration)
	{
		if(isHidden)
		{ 
			isHidden = false;
			btn_icon.gameObject.SetActive(true);
			// With the same numbers the target is x 7, so the sprite's right side touches the view
			// edge.
			Vector3 newScreenPosition = new Vector3 (o_rightEdgeOfView.x - o_BGBounds.extents.x, transform.position.y, transform.position.z);
			GoTweenConfig tween = new GoTweenConfig();
			PositionTweenProperty prop = new PositionTweenProperty( newScreenPosition, false);
			tween.addTweenProperty( prop );
			tween.setEaseType( GoEaseType.ExpoOut );

			GoTween myTween = new GoTween( transform, duration, tween, delegate(AbstractGoTween finishedTween) {
				
			});
			Go.addTween( myTween );
		}
	}



}
