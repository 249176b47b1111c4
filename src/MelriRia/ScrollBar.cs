/*
 * Each frame, moves a scrollbar handle along the line between the upper and lower bound
 * transforms, in local space, by the scrollable area's Value.
 */
using UnityEngine;

namespace MelriRia
{
	public class ScrollBar : MonoBehaviour
	{
		public tk2dUIScrollableArea scrollableArea;
		public Transform scrollBar;
		
		public Transform upperBounds;
		public Transform lowerBounds;
		
		public GameObject inboxMask;
		
		void Start()
		{
			
		}
		
		// Update is called once per frame
		void Update()
		{
			// calculate by scrollpos.
			Vector3 diff = (lowerBounds.localPosition - upperBounds.localPosition);
			// Value 0 puts the handle at upperBounds, 1 at lowerBounds and 0.5 halfway between.
			scrollBar.localPosition = upperBounds.localPosition + (diff * scrollableArea.Value);

		}
		
		
	}
}
