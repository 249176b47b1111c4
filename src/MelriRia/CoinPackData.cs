/*
 * Describes one purchasable coin pack and derives its payout with any discount applied. The
 * discount fields hold "N/A" and zero until ApplyDiscount sets them, and RemoveDiscount puts those
 * defaults back.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class CoinPackData {
        public string coinPackTag { get; set; }
        public double dollars { get; set; }
        public long coins { get; set; }
        public int premiumCoins { get; set; }
        public long freeCoins { get; set; }
        public string discountId { get; set; }
        public int coinDiscountPercent { get; set; }
        public int diamondDiscountPercent { get; set; }
        
        public List<string> DisplayProperties = new List<string>();

        public long totalCoins
        {
            // Integer math multiplies before dividing, so the fraction is truncated: 1000 coins
            // plus 200 free at 25 percent gives 1200 * 125 / 100 = 1500.
            get{ return (freeCoins + coins) * (coinDiscountPercent + 100) / 100 ;}
        }

        public int totalDiamonds
        {
            // With 10 premium coins at 15 percent, 10 * 115 / 100 = 11, and the half diamond is
            // dropped.
            get {return premiumCoins * (diamondDiscountPercent + 100) / 100;}
        }

        public long coinsBeforeDiscount
        {
            get {return freeCoins + coins;}
        }
			
        //return value is the amount of coins added by the discounts
        public long discountFreeCoins
        {
            // Subtracts only the paid coins, so the free coins count toward it too: in the example
            // above 1500 - 1000 = 500.
            get {return totalCoins - coins;}
        }
        
        public CoinPackData(string coinPackTag, double dollars, long coins, long freeCoins, int premiumCoins) {
            this.coinPackTag = coinPackTag;
            this.dollars = dollars;
            this.coins = coins;
            this.freeCoins = freeCoins;
            this.premiumCoins = premiumCoins;
            this.coinDiscountPercent = 0;
            this.diamondDiscountPercent = 0;
            this.discountId = "N/A";
        }
        
        public void ApplyDiscount(string discountId, int coinDiscountPercent, int diamondDiscountPercent){
            this.discountId = discountId;
            this.coinDiscountPercent = coinDiscountPercent;
            this.diamondDiscountPercent = diamondDiscountPercent;
        }
        
        public void RemoveDiscount(){
            this.discountId = "N/A";
            this.coinDiscountPercent = 0;
            this.diamondDiscountPercent = 0;
        }

        public override string ToString()
        {
            return coinPackTag + " -- " + dollars.ToString("F2") + "$ -- " + coins + " coins";
        }
    }
}
