/*
 * Loads and serves a promotion that names a set of machines, a sale ID and a banner image, for the
 * screen named by SCREEN_PREFAB_NAME. loadData parses the server JSON into locals and copies them
 * into the public properties only when the whole payload is valid, so a bad response leaves the
 * previous values in place. It then loads the image through CachingManager and reports success
 * after the texture arrives. isReadyToDisplay and loadPromotionTexture then serve that image on
 * demand.
 */
using System;

using UnityEngine;


namespace MelriRia
{
    public class MachinePromoData : IPromotionData
    {
        /// <summary>
        /// Taken from the MachinePromoScreen type's name, so renaming that class changes the prefab
        /// name this promotion asks for.
        /// </summary>
        public readonly static string SCREEN_PREFAB_NAME = typeof(MachinePromoScreen).Name;

        public MachinePromoData()
        {
            // An empty array rather than null, so Machines can be read before any data is loaded;
            // SaleId stays null, which keeps isReadyToDisplay false.
            Machines = new string[0];
            SaleId = null;
            Placement = null;
        }

        public string[] Machines { get; private set; }
        public string SaleId { get; private set; }
        public string Placement { get; private set; }

        public Texture2D m_Texture;
        private string m_TextureUrl;

        /// <summary>
        /// When not ready, only an error is logged and neither callback runs. A held texture
        /// returns at once; otherwise the image is loaded by URL, and a failure is logged before
        /// onLoadFailed runs.
        /// </summary>
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            if (isReadyToDisplay)
            {
                if (m_Texture != null)
                {
                    onLoad(m_Texture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb
                        (
                            m_TextureUrl,
                            this,
                            (texture, sender) =>
                            { 
                                onLoad(texture);
                            },
                            sender =>
                            {
                                LogManager.sharedManager.LogError("Could not load " + promotionName + " texture");
                                onLoadFailed();
                            }
                        );
                }
            }
            else
            {
                LogManager.sharedManager.LogError(promotionName + " is not ready to display!!");
            }
        }

        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            string[] machines = null;
            string textureUrl = null;
            string saleId = null;

            bool isValid = false;

            if (data)
            {
                bool isSuccess = false;

                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject jsonSuccess = data.GetField("success");
                    isSuccess = jsonSuccess.b;
                }
                
                if (isSuccess)
                {
                    isValid = true;

                    // A missing pack object clears isValid, so the pack, image and saleid
                    // fields are all required.
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT))
                    {
                        JSONObject pack = data.GetField("pack");

                        if (pack.hasFieldOfType("machines", JSONObject.Type.ARRAY))
                        {
                            JSONObject jsonMachines = pack.GetField("machines");
                            machines = new string[jsonMachines.Count];
                            // Each entry's str value becomes one machine name; an empty array
                            // clears isValid, so at least one machine is required.
                            for (int i = 0; i < machines.Length; ++i)
                            {
                                machines[i] = jsonMachines[i].str;
                            }
                            if (machines.Length <= 0)
                            {
                                isValid = false;
                            }
                        }
                        else { isValid = false; }
                    }
                    else { isValid = false; }

                    // The conditional keeps an earlier false: a present string leaves isValid as
                    // it was, and a missing one forces false. Both lookups still run, so
                    // textureUrl and saleId are read even when the pack check already failed.
                    isValid = data.GetStringSafe(out textureUrl, "image") ? isValid : false;
                    isValid = data.GetStringSafe(out saleId, "saleid") ? isValid : false;
                }
            }

            if (isValid)
            {
                // State changes only here, after every check passed, and Placement is recorded
                // from the argument at the same time.
                Machines = machines;
                m_TextureUrl = textureUrl;
                SaleId = saleId;
                Placement = placement;

                CachingManager.instance.LoadImageFromCacheOrWeb
                    (
                        m_TextureUrl, 
                        this,
                        (texture, sender) =>
                        {
                            // The texture is stored and onSuccess called only when the sender
                            // handed back is this instance, which the cast relies on.
                            if (sender == this)
                            {
                                m_Texture = texture;
                                if (onSuccess != null)
                                {
                                    onSuccess((MachinePromoData)sender, placement);
                                }
                            }
                        },
                        sender =>
                        {
                            if (sender == this)
                            {
                                LogManager.sharedManager.LogError("Could not load " + promotionName + " texture");
                                if (onFailure != null)
                                {
                                    onFailure();
                                }
                            }
                        }
                    );

                // This is logged as soon as the load starts; the caller's onSuccess or onFailure
                // comes later from the image callback.
                LogManager.instance.Log("Succesfully got " + promotionName + " data");
            }
            else if (onFailure != null)
            {
                onFailure();
            }
        }

        public bool isReadyToDisplay
        {
            get
            {
                // Needs a sale ID and an image URL, which only a successful loadData sets, plus
                // the image cached or held; the machine list itself is not checked here.
                bool isValid = SaleId != null
                    && m_TextureUrl != null
                    && (CachingManager.instance.hasImageInCache(m_TextureUrl) || m_Texture != null);
                return isValid;
            }
        }

        public string promotionType
        {
            get
            {
                return "machine_promotion";
            }
        }

        public string prefabName
        {
            get
            {
                return SCREEN_PREFAB_NAME;
            }
        }

        public string promotionName
        {
            get
            {
                return "Open Machine Promotion";
            }
        }

        public string[] visualIndicationTags
        {
            get { return null; }
        }
    }
}
