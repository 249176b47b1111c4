/*
 * Unity component that shows a balance in a text component and reformats it through
 * Tools.getNumericFormatString each time the value is set. Create attaches it to a new child
 * GameObject and hands it the label. Increases animate through a Go tween on the balance property,
 * while decreases are applied at once.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia.GUI
{
	public class GUIBalanceComponent : MonoBehaviour
	{
		private long displayedBalance;
		/// <summary>
		/// The tween drives this property by its name "balance", so each animated step goes through
		/// this setter and updates the text.
		/// </summary>
		public long balance
		{
			get
			{
				return displayedBalance;
			}
			set
			{
				displayedBalance = value;
				
				if(balanceTextComponent != null)
				{
					balanceTextComponent.text = Tools.getNumericFormatString(value);
				}
			}
		}
		
		public tk2dTextMesh balanceLabel;
		
		private ITextComponent balanceTextComponent;
		
		public static GUIBalanceComponent Create(ITextComponent balanceLabel, GameObject parent)
		{
			GameObject container = new GameObject("GUIBalanceComponent");
			container.transform.parent = parent.transform;
			GUIBalanceComponent bc = container.AddComponent<GUIBalanceComponent>();
			bc.Construct(balanceLabel);
			
			return bc;
		}
		
		private void Construct(tk2dTextMesh balanceLabel)
		{
			this.balanceTextComponent = balanceLabel;
		}
		private void Construct(ITextComponent balanceTextComponent)
		{
			this.balanceTextComponent = balanceTextComponent;
		}


		public void setImmediate (long balance)
		{
			this.balance = balance;
		}

		/// <summary>
		/// Adds to the value currently displayed, not to a pending target. During a rise, the sum
		/// starts from the partly animated number.
		/// </summary>
		public void addToDisplayedBalance(long change)
		{
			setBalance(displayedBalance + change, 1.0f);
		}

		public void setBalance (long balance, float riseAnimationDuration)
		{
			// Stops any running tween first so that a new target replaces the current animation
			// instead of two tweens writing to the value.
			Go.killAllTweensWithTarget(this);
			
			// With 500 displayed, setBalance(200, 1) shows 200 at once. setBalance(800, 1) rises
			// from 500 to 800 over one second with QuadOut easing.
			if(balance <= displayedBalance)
			{
				this.balance = balance;
			}
			else
			{
				GoTweenConfig config = new GoTweenConfig();
				LongTweenProperty lttp = new LongTweenProperty("balance", balance, false);
				config.addTweenProperty(lttp);
				config.setEaseType(GoEaseType.QuadOut);
				
				
				GoTween balanceTween = new GoTween(this, riseAnimationDuration, config, 
				                                   tween => 
				                   {
					                                       // On completion the exact target is written, so the
					                                       // display ends at the requested value.
					                                       this.balance = balance;
				                   });
				
				Go.addTween(balanceTween);
			}
		}
	}
}
