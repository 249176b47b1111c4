/*
 * Holds one piece of content under a child object of a scroll pivot. setContent parents the given
 * transform under that child and remembers it, and resetContent destroys the remembered one.
 */
using UnityEngine;

namespace MelriRia {
	public class BonanzaTrailScrollableContentPivot : MonoBehaviour {
		public GameObject pivotContentObject;
		public int pivotIndex;
		private Transform mContent;
		
		private void Awake() {
			// GetComponentsInChildren includes this object's own transform at index 0, so index 1
			// is the first descendant. The call throws if there is no child.
			pivotContentObject = pivotContentObject ?? GetComponentsInChildren<Transform>()[1].gameObject; //Second one is the one we're trying to find.
		}

		private void Start () {

		}

		private void Update () {
			
		}

		public void setContent(Transform content) {
			mContent = content;
			// worldPositionStays false keeps the content's local offsets relative to its new
			// parent.
			content.SetParent(pivotContentObject.transform, false);
		}

		public void resetContent(Transform content) {
			if (mContent) {
				Destroy(mContent.gameObject);
			}
		}
	}
}
