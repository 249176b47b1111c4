using UnityEngine;

/// <summary>
/// Rocks a sprite back and forth indefinitely. On Start it builds a GoKit chain of numberOfWiggles
/// rotation pairs, to +z and then -z of rotateAngle, each taking rotateDuration. A pause follows,
/// and iterations of -1 repeat the chain forever.
/// </summary>
public class WiggleAnimation : MonoBehaviour {
	
	public float delayBetweenWiggles;
	public Vector3 rotateAngle = new Vector3(0f,0f,.7f);
	public float rotateDuration = .5f;
	public int numberOfWiggles = 1;
	
	
	private SpriteRenderer spriteRenderer;
	private GoTweenChain tweenChain;

	private void Start() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		rotateSprite();
	}
	
	private void rotateSprite() {
		tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
		tweenChain.autoRemoveOnComplete = true;
	
		for (int i = 0; i < numberOfWiggles; i++) {
			tweenChain.append(spriteRenderer.transform.localRotationTo(rotateDuration,rotateAngle));
			// Only z is mirrored, so the return leg sets x and y rotation to 0.
			var targetAngle = new Vector3(0,0,-rotateAngle.z);
			tweenChain.append(spriteRenderer.transform.localRotationTo(rotateDuration,targetAngle));
		}
		
		tweenChain.appendDelay(delayBetweenWiggles);
		tweenChain.play();
	}
	
	/// <summary>
	/// Destroys the chain and kills any tween still targeting the sprite's transform, so nothing
	/// keeps animating a destroyed object.
	/// </summary>
	private void OnDestroy() {
		if (tweenChain != null) {
			tweenChain.destroy();
		}
		if (spriteRenderer != null) {
			Go.killAllTweensWithTarget(spriteRenderer.transform);
		}
	}
}
