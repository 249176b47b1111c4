/*
 * Side-bar symbol whose tint property pushes its colour into the sprite material's _TintColor. The
 * side-bar tweens animate that property by name.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaEasterSideReelSymbol : MonoBehaviour
	{
		private Color m_Tint;
		[SerializeField] private tk2dSprite m_Sprite = null;
		[SerializeField]  private tk2dSprite m_GlareSprite = null;
		private Material m_Material;

		private static readonly string TINT_COLOR_VAR = "_TintColor";

		public Color tint {
			get { return m_Tint; }
			set {
				m_Tint = value;
				m_Material.SetColor(TINT_COLOR_VAR, m_Tint);
			}
		}

		public tk2dSprite glareSprite {
			get { return m_GlareSprite; }
		}

		/// <summary>
		/// Must run before tint is set, since the setter uses the cached material.
		/// </summary>
		private void Awake()
		{
			m_Tint = Color.gray;
			m_Material = m_Sprite.GetComponent<MeshRenderer>().material;
		}
	}
}
