/*
 * Drives a respin popup that fades and scales in, makes the spin-count text shine, then fades out.
 * Each public run method sets the background sprite, resets the shine and chains the fadeIn,
 * shineNumber and fadeOut coroutines, so callers start it with StartCoroutine and can yield on it.
 * The light angle and specular power of the text's font material are exposed as properties so that
 * tweens can animate them by name.
 */
using System.Collections;
using UnityEngine;

public class RespinPopup : MonoBehaviour
{

    const string LIGHTANGLE = "_LightAngle";
    const string POWER = "_SpecularPower";
    public Sprite firstSpinSprite;
    public Sprite lastSpinSprite;
    public Sprite respinsLeftSprite;
    public GameObject background;
    public GameObject spinsObject;

    SpriteRenderer backgroundSpriteRenderer;
    TMPro.TextMeshPro spinsLeftTextMesh;
    int numberOfSpinsLeftForRespin;
    public float firstPopUpShineTime = 2.0f;
    public float firstPopUpFadeIn = 0.2f;
    /// <summary>
    /// These are the starting shine values that resetShine restores before each run, because
    /// shineNumber leaves the power at 2.5 and the angle at 2.25.
    /// </summary>
    float originalShineAngle = 4.5f;
    float originalShinePower = 2.25f;

	void Awake ()
    {
        backgroundSpriteRenderer = background.GetComponent<SpriteRenderer>();
        spinsLeftTextMesh = spinsObject.GetComponent<TMPro.TextMeshPro>();
        // This goes through the property, so the text shows 0 until a count is set.
        numOfSpinsLeft = 0;
    }

    /// <summary>
    /// shineNumber tweens this property through the name "setLightAngle", so renaming it breaks
    /// that tween, and the same holds for setLightPower.
    /// </summary>
    public float setLightAngle
    {
        get
        {
            return spinsLeftTextMesh.fontMaterial.GetFloat(LIGHTANGLE);
        }

        set
        {
            spinsLeftTextMesh.fontMaterial.SetFloat(LIGHTANGLE, value);
        }
    }

    public float setLightPower
    {
        get
        {
            return spinsLeftTextMesh.fontMaterial.GetFloat(POWER);
        }

        set
        {
            spinsLeftTextMesh.fontMaterial.SetFloat(POWER, value);
        }
    }

    public int numOfSpinsLeft
    {
        set
        {
            numberOfSpinsLeftForRespin = value;
            spinsLeftTextMesh.text = numberOfSpinsLeftForRespin.ToString();
        }

        get
        {
            return numberOfSpinsLeftForRespin;
        }
    }

    /// <summary>
    /// Shows the count without reactivating the text object, so the text must still be active from
    /// runFirstSpinAnimation. The coroutine waits 0.2 + 1.0 + 0.5 = 1.7 seconds in all, and the
    /// last fade keeps running for 0.3 seconds after that.
    /// </summary>
    public IEnumerator runSpinsLeftAnimation()
    {
        resetShine();
        backgroundSpriteRenderer.sprite = respinsLeftSprite;
        spinsLeftTextMesh.text = numOfSpinsLeft.ToString();
        yield return StartCoroutine(fadeIn(0.2f));
        yield return StartCoroutine(shineNumber(1.0f));
        yield return StartCoroutine(fadeOut());
    }

    public IEnumerator runFirstSpinAnimation()
    {
        spinsLeftTextMesh.gameObject.SetActive(true);
        resetShine();
        backgroundSpriteRenderer.sprite = firstSpinSprite;
        spinsLeftTextMesh.text = numOfSpinsLeft.ToString();
        yield return StartCoroutine(fadeIn(firstPopUpFadeIn));
        yield return StartCoroutine(shineNumber(firstPopUpShineTime));
        yield return StartCoroutine(fadeOut());
    }

    public IEnumerator runLastSpinAnimation()
    {
        // Only the last-spin sprite is shown. The text is hidden here and stays hidden until
        // runFirstSpinAnimation turns it back on.
        spinsLeftTextMesh.gameObject.SetActive(false);
        resetShine();
        backgroundSpriteRenderer.sprite = lastSpinSprite;
        yield return StartCoroutine(fadeIn(0.2f));
        yield return StartCoroutine(shineNumber(1.0f));
        yield return StartCoroutine(fadeOut());
    }

    IEnumerator fadeIn(float timeToWait)
    { 
        //make popup scaled properly
        GoTweenConfig backgroundConfig = new GoTweenConfig();
        ColorTweenProperty backgroundTweenProp = new ColorTweenProperty("color", new Color(1, 1, 1, 1.0f));
        backgroundConfig.addTweenProperty(backgroundTweenProp);
        GoTween backgroundTween = new GoTween(backgroundSpriteRenderer, 0.3f, backgroundConfig, (tweenRef) =>
        {
        });

        GoTweenConfig textConfig = new GoTweenConfig();
        ColorTweenProperty textTweenProp = new ColorTweenProperty("color", new Color(1, 1, 1, 1.0f));
        textConfig.addTweenProperty(textTweenProp);
        GoTween textTween = new GoTween(spinsLeftTextMesh, 0.3f, textConfig, (tweenRef) =>
        {
        });

        // The scale chain grows the popup to 0.9 over 0.3 seconds, then shrinks it to 0.6 over
        // 0.075 seconds.
        GoTween scaleUpTween = transform.scaleTo(0.3f, new Vector3(0.9f, 0.9f, 1));
        GoTween scaleDownTween = transform.scaleTo(0.075f, new Vector3(0.6f, 0.6f, 1));

        GoTweenChain chain = new GoTweenChain();
        chain.append(scaleUpTween);
        chain.append(scaleDownTween);
        chain.play();

        Go.addTween(backgroundTween);
        Go.addTween(textTween);
        // Waits only for timeToWait and not for the tweens. With 0.2 seconds, the shine starts
        // while the 0.3-second fade and scale are still running.
        yield return new WaitForSeconds(timeToWait);
    }

    IEnumerator fadeOut()
    {
        // Waits 0.5 seconds before fading. The coroutine ends as soon as the 0.3-second fade
        // tweens are added, not when they finish.
        yield return new WaitForSeconds(0.5f);
        GoTweenConfig backgroundConfigBack = new GoTweenConfig();
        ColorTweenProperty backgroundTweenPropBack = new ColorTweenProperty("color", new Color(1, 1, 1, 0.0f));
        backgroundConfigBack.addTweenProperty(backgroundTweenPropBack);
        GoTween backgroundTweenBack = new GoTween(backgroundSpriteRenderer, 0.3f, backgroundConfigBack, (tweenRef) =>
        {
        });

        GoTweenConfig textConfigBack = new GoTweenConfig();
        ColorTweenProperty textTweenPropBack = new ColorTweenProperty("color", new Color(1, 1, 1, 0.0f));
        textConfigBack.addTweenProperty(textTweenPropBack);
        GoTween textTweenBack = new GoTween(spinsLeftTextMesh, 0.3f, textConfigBack, (tweenRef) =>
        {
        });

        Go.addTween(backgroundTweenBack);
        Go.addTween(textTweenBack);
    }

    IEnumerator shineNumber(float timeToWait)
    {
        //  Shine.
        GoTweenConfig config = new GoTweenConfig();
        // The angle sweep and the power chain run together. The angle moves from 4.5 to 2.25 over
        // 0.75 seconds, while the power rises to 4.0 in 0.375 seconds and falls to 2.5 in the next
        // 0.375 seconds.
        FloatTweenProperty tweenProp = new FloatTweenProperty("setLightAngle", 2.25f);
        config.addTweenProperty(tweenProp);
        GoTween tween = new GoTween(this, 0.75f, config, (tweenRef) =>
        {
        });

        //  Up the specular lighting
        GoTweenConfig configForPowerUp = new GoTweenConfig();
        FloatTweenProperty tweenPropForPowerUp = new FloatTweenProperty("setLightPower", 4.0f);
        configForPowerUp.addTweenProperty(tweenPropForPowerUp);
        GoTween tweenPowerUp = new GoTween(this, 0.375f, configForPowerUp, (tweenRef) =>
        {
        });

        //  Bring the specular lighting back down
        GoTweenConfig configForPowerDown = new GoTweenConfig();
        FloatTweenProperty tweenPropForPowerDown = new FloatTweenProperty("setLightPower", 2.5f);
        configForPowerDown.addTweenProperty(tweenPropForPowerDown);
        GoTween tweenPowerDown = new GoTween(this, 0.375f, configForPowerDown, (tweenRef) =>
        {
        });

        GoTweenChain chain = new GoTweenChain();
        chain.append(tweenPowerUp);
        chain.append(tweenPowerDown);
        chain.play();

        Go.addTween(tween);
        // If timeToWait is shorter than 0.75 seconds, fadeOut's wait begins before the angle sweep
        // ends.
        yield return new WaitForSeconds(timeToWait);
    }

    void resetShine()
    {
        setLightAngle = originalShineAngle;
        setLightPower = originalShinePower;
    }
}
