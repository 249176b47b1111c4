using System;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// The daily sale pop-up: it shows the sale image, its buy button hands over to the coin store
    /// through onSalePromoBuy, and its close button closes it.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class SalePromoScreen : MonoBehaviour
    {
        public tk2dUIItem closeButton;
        public tk2dUIItem buyButton;
        public SpriteRenderer promoImageRenderer;

        public Action<SalePromoScreen> onSalePromoBuy;
        public Action onSalePromoClosed;

        private Screen screen;

        void Awake()
        {
            screen = GetComponent<Screen>();
            closeButton.OnClick += onClose;
            buyButton.OnClick += onBuy;
        }

        public void loadImage(Texture2D texture)
        {
            promoImageRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public void onClose()
        {
            if (onSalePromoClosed != null)
            {
                onSalePromoClosed();
            }
            screen.Close();
        }

        private void onBuy()
        {
            if (onSalePromoBuy != null)
            {
                onSalePromoBuy(this);
            }
        }
    }
}
