/*
 * Drives one coin pack button in the one-click store. Awake finds the text components on the coin
 * amount and dollar objects. The setters then store the pack id, write the coin amount (an exact
 * "0" shows as blank), format the price in one of two styles, build the coin sprite from a texture
 * and swap an optional sale sprite. updatePremiumAmountAnimation fades the amount out and back in,
 * changing the text while it is hidden.
 */
using UnityEngine;
using System.Collections;
using MelriRia;

public class OneClickCoinPackButton : MonoBehaviour {
    public GameObject totalCoinsAmountTextObj;
    public GameObject DollarsTextObject;
    public SpriteRenderer coinSprite;

    private ITextComponent totalCoinsAmountText;
    private ITextComponent dollarsText;

    public SpriteRenderer saleDisplayIndicator;

    public DollarsFormatting dollarsFormatting;

    /// <summary>
    /// Set by the store screen in Start and read in its onBuy to choose the item to buy.
    /// </summary>
    public string coinPackID { get; private set; }

    public enum DollarsFormatting
    {
        DecimalPoint,
        RaisedDecimals
    }

    void Awake(){
        totalCoinsAmountText = getTextComponent(totalCoinsAmountTextObj);
        dollarsText  = getTextComponent(DollarsTextObject);
    }

    public void setSaleDisplaySprite(Sprite sprite)
    {
        if (saleDisplayIndicator != null)
        {
            this.saleDisplayIndicator.sprite = sprite;
        }
    }
    
    public void setCoinPackID(string coinPackID){
        this.coinPackID = coinPackID;
    }

    public void setDisplay(string totalCoinsAmountText){
        this.totalCoinsAmountText.text =  returnEmptyIfZeroString(totalCoinsAmountText);
    }

    public void SetDollars(double dollars)
    {
        if (dollarsText != null)
        {
            if (dollarsFormatting == DollarsFormatting.DecimalPoint)
            {
                // Uses the number's default string, e.g. 4.99 gives "$4.99" and 5 gives "$5".
                dollarsText.text = "$" + dollars;
            }
            else if (dollarsFormatting == DollarsFormatting.RaisedDecimals)
            {
                // Splits on '.' to raise the cents, e.g. 4.99 gives "$4<sup>99</sup>"; a whole
                // amount such as 5 gives "$5<sup></sup>".
                string[] values = dollars.ToString().Split(new char[] { '.' });
                string numberBeforePoint = string.Empty, numberAfterPoint = string.Empty;
                if (0 < values.Length)
                {
                    numberBeforePoint = values[0];
                }
                if (1 < values.Length)
                {
                    numberAfterPoint = values[1];
                }

                dollarsText.text = "$" + numberBeforePoint + "<sup>" + numberAfterPoint + "</sup>";
            }
        }
    }

    public void setImage(Texture2D coinTexture){
        if (coinTexture != null)
        {
            coinSprite.sprite = Sprite.Create(coinTexture, new Rect(0, 0, coinTexture.width, coinTexture.height), new Vector2(0.5f, 0.5f));
        }
    }

    private ITextComponent getTextComponent(GameObject gameObject){
        return (ITextComponent)gameObject.GetComponent(typeof(ITextComponent));
    }

    public IEnumerator updatePremiumAmountAnimation(string newAmount){
        GoTweenChain chain = new GoTweenChain();
        // The first tween fades toward 0 and the second toward 1. The text swap waits for the
        // second tween to begin, so the new amount appears while the text is faded out.
        chain.append(totalCoinsAmountTextObj.GetComponent<TMPro.TextMeshPro>().Fade(.25f, 0));
        GoTween tween = totalCoinsAmountTextObj.GetComponent<TMPro.TextMeshPro>().Fade(.25f, 1);
        tween.setOnBeginHandler(t => {
            this.totalCoinsAmountText.text = newAmount;
            });
        chain.append(tween);
        chain.play();
        yield return StartCoroutine(chain.waitForCompletion());
    }

    private string returnEmptyIfZeroString(string str){
        // Only the exact string "0" is blanked; "00" or "0.0" are shown as given.
        if (str.Equals("0")){
            return string.Empty;
        }
        return str;
    }
    
}
