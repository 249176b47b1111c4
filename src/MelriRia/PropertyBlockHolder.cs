/*
 * Sets shader colors on this renderer through one MaterialPropertyBlock, so the material itself is
 * not changed, and keeps a copy of each color set. getColorProperty reads that copy and throws for
 * a name that was never set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Renderer))]
    public class PropertyBlockHolder : MonoBehaviour 
    {
        MaterialPropertyBlock materialProprties;
        private Renderer cachedRenderer;
        private Dictionary<string,Color> colorProperties = new Dictionary<string, Color>();

	    void Awake () 
	    {
	        cachedRenderer = GetComponent<Renderer>();
	        materialProprties = new MaterialPropertyBlock();
	    }

        public void setColorProperty(string propertyName, Color color)
        {
            materialProprties.SetColor(propertyName, color);
            // The block accumulates every color set so far, so applying it again keeps the earlier
            // properties too.
            cachedRenderer.SetPropertyBlock(materialProprties);

            if (!colorProperties.ContainsKey(propertyName))
            {
                colorProperties.Add(propertyName, color);
            }

            colorProperties[propertyName] = color;
        }

        public Color getColorProperty(string propertyName)
        {
            return colorProperties[propertyName];
        }
    }
}
