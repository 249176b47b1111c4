/*
 * Generates slot spin results that can be pushed toward chosen outcomes for testing. Boolean flags
 * set through the public setters are read by getResultSet on every spin. Before symbols are drawn,
 * it boosts scatter, bonus, wild, jackpot or mystery-box odds on per-spin OddsData objects and
 * raises flying-sack odds. On constant-reel machines it also rewrites the reel weights of the
 * symbol generator. A grid captured by updateResultSet can replace the generated symbols, and the
 * result then receives a sack win and sticky wilds from the previous spin before being cloned for
 * the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using MelriRia;

namespace MelriRia
{
    public class DebugSpinService : SpinService, IDebugSpinService
    {
        /// <summary>
        /// Each flag keeps its value until its setter is called again. getResultSet reads
        /// scatterDebug, bonusDebug, wildDebug, jackpotDebug, mysteryBoxDebug, sackDebug and
        /// setResultSetDebug on every spin.
        /// </summary>
        private bool scatterDebug;
        private bool bonusDebug;
        private bool wildDebug;
        private bool jackpotDebug;
        private bool mysteryBoxDebug;
        private bool sackDebug;
        private bool dragonDebug;
        private bool sideBarDebug;
        private bool puzzleDebug;
        private bool coinRainDebug;
        private bool genieDebug;
        private bool matchAnyGenieDebug;
        private bool matchAnyWildDebug;
        private bool respinDebug;
        private bool luckyCallDebug;
        private bool symbolOddsScatterChangeDebug;
        private bool setResultSetDebug;
        private bool challengeDebug;

        /// <summary>
        /// Cached from machineSettings so the scatter and wild passes can look up each symbol's
        /// type by its item identifier.
        /// </summary>
        private HeightConfiguration heightConfig;
        /// <summary>
        /// Stays null until updateResultSet runs, and getResultSet uses it as-is when
        /// setResultSetDebug is on, so updateResultSet has to be called first.
        /// </summary>
        private string[][] debugResultSet; 

        public DebugSpinService(MachineSettings machineSettings, IMachineData machineData) : base(machineSettings, machineData)
        {
            heightConfig = machineSettings.HEIGHT_CONFIGURATION;
        }

        public void setScatterDebug(bool isEnabled)
        {
            scatterDebug = isEnabled;
        }

        public void setChallengeDebug(bool isEnabled){
            challengeDebug = isEnabled;
        }

		public void setBonusDebug(bool isEnabled){
			bonusDebug = isEnabled;
		}

		public void setWildDebug(bool isEnabled){
			wildDebug = isEnabled;
		}

		public void setJackpotDebug(bool isEnabled){
			jackpotDebug = isEnabled;
		}

		public void setSackDebug(bool isEnabled){
			sackDebug = isEnabled;
		}

		public void setDragonDebug(bool isEnabled){
			dragonDebug = isEnabled;
		}

		public void setSideBarDebug(bool isEnabled)
        {
            sideBarDebug = isEnabled;
        }

		public void setPuzzleDebug(bool isEnabled){
			puzzleDebug = isEnabled;
		}

		public void setCoinRainDebug(bool isEnabled){
			coinRainDebug = isEnabled;
		}

		public void setGenieDebug(bool isEnabled){
			genieDebug = isEnabled;
		}

        public void setMatchAnyGenieDebug(bool isEnabled)
        {
            matchAnyGenieDebug = isEnabled;
        }

		public void setMysteryBoxDebug(bool isEnabled){
			mysteryBoxDebug = isEnabled;
		}
		
		public void setMatchAnyWildDebug(bool isEnabled){
			matchAnyWildDebug = isEnabled;
		}

		public void setRespinDebug(bool isEnabled){
			respinDebug = isEnabled;
		}

		public void setLuckyCallDebug(bool isEnabled){
			luckyCallDebug = isEnabled;
		}

		public void setSymbolOddsScatterChangeDebug(bool isEnabled)
		{
			symbolOddsScatterChangeDebug = isEnabled;
		}

		/// <summary>
		/// Only switches the replacement on; the grid itself comes from the last updateResultSet
		/// call.
		/// </summary>
		public void setResultSet(bool isEnabled){
			setResultSetDebug = isEnabled;
		}

		/// <summary>
		/// Snapshots the item identifier of every button into a new jagged array of the same shape.
		/// For example, 5 arrays of 3 buttons give a 5 by 3 string grid. Later changes to the
		/// buttons are not seen until this is called again.
		/// </summary>
		public void updateResultSet(DebugMenu.ResultSetButton[][] resultSetButtons){
			debugResultSet = new string[resultSetButtons.Length][];
			for(int i = 0; i < debugResultSet.Length; i++){
				debugResultSet[i] = new string[resultSetButtons[i].Length];
			}

			
			for(int i = 0; i < debugResultSet.Length; i++){
				for(int j = 0; j < debugResultSet[i].Length; j++){
					debugResultSet[i][j] = resultSetButtons[i][j].itemIdentifier;
				}
			}
		}

        /// <summary>
        /// Builds one spin's result in a fixed order: reel weights are reset, odds are boosted per
        /// flag, symbols are generated or replaced, then the sack win and sticky wilds are applied.
        /// columns and rows have no effect when the debug grid replaces the generated one.
        /// </summary>
        public override ResultSet getResultSet(int columns, int rows, List<OddsData> oddsClone)
        {
            // Each constant-reel spin starts from setWeightArrayUniform, before any debug weights
            // below are written.
            if (machineSettings.data.useConstantReel)
            {
                setWeightsToUniform();
            }

            List<OddsData> odds = oddsClone;
            // Debug changes are made on new OddsData objects built from each entry, not on the
            // entries of oddsClone themselves.
            List<OddsData> clonedOdds = odds.Select(oddsData => new OddsData(oddsData)).ToList();
            // Sack odds are rebuilt from oddService on each spin, and the sackDebug overrides
            // below are written to this object.
            FlyingSackData sackOdds = new FlyingSackData(oddService.getSackOdds());

            if (scatterDebug)
            {
                if (machineSettings.data.useConstantReel)
                {
                    setConstantReelDebugWeights(OddsData.SYMBOLS.SCATTER.ToString());
                }
                else
                {
                    foreach (var od in clonedOdds)
                    {
                        // Scatter symbols in this column are gathered by their dimension type
                        // first and then updated in a second loop.
                        List<SymbolOddsData> symbolOdds = new List<SymbolOddsData>();
                        foreach (var symbolOd in od.odds)
                        {
                            // Symbols without a dimension entry are skipped.
                            SymbolDimensions sd = heightConfig.getSymbolDimensionByItemId(symbolOd.itemIdentifier);
                            if (sd != null && sd.IsOfType(OddsData.SYMBOLS.SCATTER))
                            {
                                symbolOdds.Add(symbolOd);
                            }
                        }

                        foreach (var odd in symbolOdds)
                        {
                            // The existing probability is multiplied by 100; for example, 0.5
                            // becomes 50.
                            od.setOddsForSymbol(OddsData.SYMBOLS.SCATTER, odd.itemIdentifier, odd.probability * 100);
                        }
                    }
                }
            }

            if (bonusDebug)
            {
                foreach (var od in clonedOdds)
                {
                    // Bonus is set to a flat 200 in every column instead of being scaled;
                    // constant-reel machines also get the reel weights below.
                    od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 200);
                }

                if (machineSettings.data.useConstantReel)
                {
                    setConstantReelDebugWeights(OddsData.SYMBOLS.BONUS.ToString());
                }
            }

            if (wildDebug)
            {
                if (machineSettings.data.useConstantReel)
                {
                    setConstantReelDebugWeights(OddsData.SYMBOLS.WILD.ToString());
                }
                else
                {
                    // Same two-pass scaling as the scatter branch, applied to symbols whose
                    // dimensions are of type WILD.
                    foreach (var od in clonedOdds)
                    {
                        List<SymbolOddsData> symbolOdds = new List<SymbolOddsData>();
                        foreach (var symbolOd in od.odds)
                        {
                            SymbolDimensions sd = heightConfig.getSymbolDimensionByItemId(symbolOd.itemIdentifier);
                            if (sd != null && sd.IsOfType(OddsData.SYMBOLS.WILD))
                            {
                                symbolOdds.Add(symbolOd);
                            }
                        }

                        foreach (var odd in symbolOdds)
                        {
                            od.setOddsForSymbol(OddsData.SYMBOLS.WILD, odd.itemIdentifier, odd.probability * 100);
                        }
                    }
                }
            }

            if (jackpotDebug)
            {
                foreach (var od in clonedOdds)
                {
                    // Jackpot uses a flat 20000 in every column.
                    od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 20000);
                }

                if (machineSettings.data.useConstantReel)
                {
                    setConstantReelDebugWeights(OddsData.SYMBOLS.JACKPOT.ToString());
                }
            }

            if (mysteryBoxDebug)
            {
                // Mystery box changes only the odds lists; no reel weights are written for it.
                foreach (var od in clonedOdds)
                {
                    od.setOddForSymbol(OddsData.SYMBOLS.MYSTERY_BOX, 200);
                }
            }

            if (sackDebug)
            {
				// Probability 2 with no minimum interval, for both the regular and the diamond
				// sack fields.
				sackOdds.probability = 2;
				sackOdds.minIntervalBetweenSacks = 0;
				sackOdds.diamond_minIntervalBetweenSacks = 0;
				sackOdds.diamond_probability = 2;
            }

			string[][] rs = symbolsGenerator.generate(columns, rows, clonedOdds);
			// The generated grid is discarded, so the stored grid's shape, not columns and rows,
			// decides the result size.
			if (setResultSetDebug) {
				rs = debugResultSet;
			}

			ResultSet prototypeResultSet = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
            prototypeResultSet.SackWin = sackGenerator.GenerateSackWin(sackOdds, 0, 0);
			prototypeResultSet.setActualAndVisibleSymbols(rs); 

			// With sticky wilds on, each position that held a WILD in the previous result is
			// forced to WILD in actualSymbols, both the symbolIdentifier and the itemIdentifier.
			// The loops follow the previous result's shape, so that shape must fit inside the new
			// grid.
			if (machineSettings.ENABLE_STICKY_WILDS && stickWilds && lastResultForStickyWilds != null) {
				for (int col = 0; col < lastResultForStickyWilds.actualSymbols.Length; col++) {
					for (int row = 0; row < lastResultForStickyWilds.actualSymbols [col].Length; row++) {
						if (lastResultForStickyWilds.actualSymbols [col] [row].symbolIdentifier == (int)OddsData.SYMBOLS.WILD) {
							prototypeResultSet.actualSymbols [col] [row].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
							prototypeResultSet.actualSymbols [col] [row].itemIdentifier = OddsData.SYMBOLS.WILD.ToString ();
						}
					}
				}
			}

			// The clone is taken after the sticky overlay, so wilds keep carrying over for as long
			// as stickWilds stays true.
			lastResultForStickyWilds = prototypeResultSet.Clone ();

			return prototypeResultSet;
        }
        /// <summary>
        /// Sets weight 32 for every stop on reels 0 to 4 that holds symbolName and 1 for every
        /// other stop. For example, a reel of 20 stops with 2 matches gives the symbol 64 of 82
        /// total weight. Needs symbolsGenerator to be a SymbolsGeneratorConstReel with at least
        /// five reels. Each call replaces the weights of all five reels, so when several flags are
        /// on, the last call in getResultSet decides.
        /// </summary>
        private void setConstantReelDebugWeights(string symbolName)
        {
            SymbolsGeneratorConstReel gen = symbolsGenerator as SymbolsGeneratorConstReel;
            int[] reel0Weights = new int[gen.reelArray[0].Length];
            int[] reel1Weights = new int[gen.reelArray[1].Length];
            int[] reel2Weights = new int[gen.reelArray[2].Length];
            int[] reel3Weights = new int[gen.reelArray[3].Length];
            int[] reel4Weights = new int[gen.reelArray[4].Length];
            int[][] allReelsWeights = { reel0Weights, reel1Weights, reel2Weights, reel3Weights, reel4Weights };

            for (int col = 0; col < 5; col++)
            {
                for (int sym = 0; sym < allReelsWeights[col].Length; sym++)
                {
                    string name = symbolName;

                    if (gen.reelArray[col][sym].Equals(name))
                    {
                        allReelsWeights[col][sym] = 32;
                    }
                    else
                    {
                        allReelsWeights[col][sym] = 1;
                    }
                }
            }

            // Each reel's weight array is built in full before it is assigned to the generator.
            for (int col = 0; col < 5; col++)
            {
                gen.reelWeights[col] = allReelsWeights[col];
            }
        }

        /// <summary>
        /// Called only under useConstantReel, where symbolsGenerator is cast to
        /// SymbolsGeneratorConstReel.
        /// </summary>
        private void setWeightsToUniform()
        {
            SymbolsGeneratorConstReel gen = symbolsGenerator as SymbolsGeneratorConstReel;
            gen.setWeightArrayUniform();
        }
    }
}
