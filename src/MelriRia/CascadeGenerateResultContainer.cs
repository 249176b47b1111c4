/*
 * Data holder pairing a jagged grid of result symbols with a symbol list.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class CascadeGenerateResultContainer
    {
        public ResultSymbolData[][] resultSymbols;
        public List<ResultSymbolData> cascadedSymbols;
    }
}
