/*
 * Shows slot machines as buttons in a paged grid of two rows by four columns, with one indicator
 * sprite per page. Setup must run first: it reuses the serialized button for the first machine,
 * clones it for the rest, and lays out the buttons and indicators. The arrow buttons or a swipe
 * tween the container sideways by one page and relight the indicators. The close button closes the
 * Screen and passes on the action given to Setup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class FreeSpinsMachineSelection : MonoBehaviour 
	{

		[SerializeField]
		private VegasSlotsMachineButton machineButton;
		[SerializeField]
		private GameObject m_Container;
		[SerializeField]
		private tk2dUIItem m_NextPage;
		[SerializeField]
		private tk2dUIItem m_PrevPage;
		private bool m_IsAnimated;
		[SerializeField]
		private tk2dUIItem m_CloseButton;
		[SerializeField]
		private GoEaseType m_AnimationEaseType;
		[SerializeField]
		private float m_XDistance = 100.0f;
		[SerializeField]
		private float m_YDistance = 150.0f;
		[SerializeField]
		private float m_IndicationOffset = 25.0f;
		[SerializeField]
		float m_ScrollAnimationDuration = 0.7f;
		[SerializeField]
		tk2dSwipe m_tk2dSwipe;
		[SerializeField]
		private tk2dSprite indicationSprite;
		private tk2dSprite[] indicationSpriteArray;
		private string INDICATOR_ON = "indicator_on";
		private string INDICATOR_OFF = "indicator_off";
		private GoTween m_Animation;

		private float NUMBER_OF_MACHINES_IN_PAGE = 8;
		private int numberOfPages;
		private int m_CurrentPage;
		private List<VegasSlotsMachineButton> m_MachineButtonsList;
		private System.Action m_OnCloseAction;
		StageOpener stageOpener;
		Screen m_Screen;
		void Awake()
		{
			m_Screen = GetComponent<Screen>();
			m_CloseButton.OnClick+= onClose;
			m_NextPage.OnClick += onNextPage;
			m_PrevPage.OnClick += onPrevPage;
			m_tk2dSwipe.OnSwipeLeft += onPrevPage;
			m_tk2dSwipe.OnSwipeRight += onNextPage;
		}

		public void Setup(List<string> machinesList,System.Action onCloseAction)
		{
			// Pages come from a float division, so 10 machines give 10 / 8 = 1.25, rounded up to
			// 2.
			m_OnCloseAction = onCloseAction;
			// page number
			numberOfPages =  Mathf.CeilToInt(machinesList.Count/NUMBER_OF_MACHINES_IN_PAGE);
			// machine list

			m_MachineButtonsList = new List<VegasSlotsMachineButton>();
			// machinesList must not be empty: index 0 is read here, and only then is there a page
			// for indicator slot 0.
			machineButton.machineName = machinesList[0];
			tk2dSprite machineButtonSprite = machineButton.GetComponentInChildren<tk2dSprite>();
			machineButtonSprite.SetSprite(machinesList[0]);
			m_MachineButtonsList.Add(machineButton);
			indicationSpriteArray = new tk2dSprite[numberOfPages];
			indicationSpriteArray[0] = indicationSprite;
			// The first machine has the prefab's button; each other machine gets a clone of it.
			if (machinesList.Count > 1)
			{
				for (int i = 1; i < machinesList.Count; i++) 
				{
					GameObject newMachineButton = Instantiate (machineButton.gameObject);
					VegasSlotsMachineButton component = newMachineButton.GetComponent<VegasSlotsMachineButton> ();
					component.machineName = machinesList [i];
					machineButtonSprite = component.GetComponentInChildren<tk2dSprite>();
					machineButtonSprite.SetSprite(machinesList[i]);
					m_MachineButtonsList.Add(component);
					component.transform.SetParent (m_Container.transform,false);

					// i % 2 picks the row and i / 2 the column, offset from the template's
					// position, so i = 5 goes two columns right and one row down. Eight machines
					// fill four columns, which is why paging moves by 4 * m_XDistance.
					int mod = i % 2;
					int pgIndex = i/2;

					component.transform.position += new Vector3 (pgIndex*m_XDistance, -m_YDistance*mod, 0.0f);

				}

				// With a single machine this is skipped, and the serialized indicator keeps its
				// place.
				for (int i = 0; i < indicationSpriteArray.Length; i++) 
				{
					if(i > 0) {
						GameObject item = Instantiate (indicationSprite.gameObject);
						indicationSpriteArray[i] =item.GetComponent<tk2dSprite>();
						indicationSpriteArray[i].transform.SetParent(indicationSprite.transform.parent,false);
					}
					// This uses integer division: for 3 pages numberOfPages / 2 is 1, which gives
					// x = -25, 0 and 25 with the default offset.
					indicationSpriteArray[i].transform.localPosition = new Vector3((i - (numberOfPages/2)) * m_IndicationOffset, indicationSpriteArray[i].transform.localPosition.y, indicationSpriteArray[i].transform.localPosition.z);
				}
			}
			adjustIndications();
		}

		public List<VegasSlotsMachineButton> getMachineButtonsList()
		{
			return m_MachineButtonsList;
		}

		/// <summary>
		/// m_CurrentPage starts at 0, so the first indicator is lit after Setup.
		/// </summary>
		private void adjustIndications()
		{
			for (int i = 0; i < indicationSpriteArray.Length; i++) 
			{
				if (m_CurrentPage == i) 
				{
					indicationSpriteArray [i].SetSprite (INDICATOR_ON);
				} 
				else 
				{
					indicationSpriteArray [i].SetSprite (INDICATOR_OFF);
				}
			}
		}

		void onClose()
		{
			m_Screen.Close(m_OnCloseAction);
		}

		void onNextPage()
		{
			if (m_CurrentPage + 1 < numberOfPages) 
			{
				// A running tween is completed before the position is read, so the new end point
				// lies exactly one page further and a quick second tap cannot stop between pages.
				if(m_IsAnimated && m_Animation!=null)
				{
					m_Animation.complete();
				}
				m_IsAnimated = true;
				m_CurrentPage++;
				Vector3 endPosition = m_Container.transform.position-new Vector3(m_XDistance*4, 0.0f, 0.0f);
				m_Animation = m_Container.transform.positionTo(m_ScrollAnimationDuration, endPosition, false);
				m_Animation.easeType = m_AnimationEaseType;
				m_Animation.setOnCompleteHandler((AbstractGoTween t)=> 
				                                 {
					m_IsAnimated = false;
				});
				Go.addTween(m_Animation);
				// The indicator changes at once, not when the tween ends.
				adjustIndications();


			}
		}

		void onPrevPage()
		{
			// This mirrors onNextPage and moves the container right by one page width.
			if (m_CurrentPage - 1 >= 0) 
			{
				if(m_IsAnimated && m_Animation!=null)
				{
					m_Animation.complete();
				}
				m_IsAnimated = true;
				m_CurrentPage--;
				Vector3 endPosition = m_Container.transform.position+new Vector3(m_XDistance*4, 0.0f, 0.0f);
				m_Animation = m_Container.transform.positionTo(m_ScrollAnimationDuration, endPosition, false);
				m_Animation.easeType = m_AnimationEaseType;
				m_Animation.setOnCompleteHandler((AbstractGoTween t)=> 
				                                 {
					m_IsAnimated = false;
				});
				Go.addTween(m_Animation);
				adjustIndications();

			}
		}
	}
}
