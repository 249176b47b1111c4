/*
 * Prepares each result symbol for the wolf side feature. For each matching side-experience entry
 * it may restore a wild's normal look and may attach a layer showing the symbol's collect value.
 * It then records the symbol and reel on the entry, so the displayer can later place wilds and
 * collect values. The value prefab is loaded once, in the constructor.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
	public class ReelNightOfTheWolfSideExperience : ISideExperienceOnReel
	{
		private MachineSettings m_machineSettings;
		private Reel reelObject;
		private GameObject symbolValuePrefab;

		public ReelNightOfTheWolfSideExperience (MachineSettings machineSettings, Reel reel)
		{
			m_machineSettings = machineSettings;
			reelObject = reel;
			symbolValuePrefab = ResourceManager.sharedManager.LoadPrefab("SymbolValuePrefab", machineSettings.MACHINE_TAG);
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if (sideExperienceData.type == SideExperienceDataType.NIGHT_OF_THE_WOLF) {
					NightOfTheWolfSideExperienceSymbolData nightOfTheWolfSideExperienceSymbolData = (NightOfTheWolfSideExperienceSymbolData)sideExperienceData;

					if (nightOfTheWolfSideExperienceSymbolData.isWildButShouldLookNormal) {
						string origItemIdentifier = nightOfTheWolfSideExperienceSymbolData.originalItemIdentifier;
						int origSymbolIdentifier = nightOfTheWolfSideExperienceSymbolData.originalSymbolIdentifier;

						// Drops the last underscore and the single character after it, e.g.
						// "LOW1_W" becomes "LOW1". The identifier must contain an underscore that
						// isn't its final character.
						string itemIdentifier = origItemIdentifier.Remove(origItemIdentifier.LastIndexOf("_") , 2);

						var sprites = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(itemIdentifier);

						symbol.setSymbol(origSymbolIdentifier, sprites, m_machineSettings.HEIGHT_CONFIGURATION);
					}

					if (nightOfTheWolfSideExperienceSymbolData.isCollectable) {
						GameObject symbolValue = GameObject.Instantiate(symbolValuePrefab) as GameObject;
						// Placed 4.4 up on z from the symbol and parented to it so it follows the
						// reel. It is stored as valueLayer so the collect animation can move it
						// later.
						symbolValue.transform.position = symbol.transform.position + new Vector3(0, 0, 4.4f);
						symbolValue.GetComponentInChildren<TextMeshPro>().text = Tools.convertToThreeDigitWithDecimal ((float)nightOfTheWolfSideExperienceSymbolData.collectValueForSymbol);
						nightOfTheWolfSideExperienceSymbolData.valueLayer = symbolValue;
						symbolValue.transform.parent = symbol.transform;
					}

					nightOfTheWolfSideExperienceSymbolData.symbol = symbol;
					nightOfTheWolfSideExperienceSymbolData.reelObject = reelObject;
				}
			}
		}

		public void Reset()
		{
		}

		public void OnReelMovementStop(int reelIndex) {
		}

		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex) {
			return true;
		}

		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult) {
		}

		public void HandleStripList (List<Symbol> stripList){}

		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings){ }

		public bool shouldRecalculateReelDefinitions (int reelIndex){ return false; }
	}
}
