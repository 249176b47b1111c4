/*
 * Row and column counts plus a list of reel lengths.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public struct MachineTableDimensions
    {
        public int numOfRows;
        public int numOfColumns;
        public List<int> reelLengths;
    }
}
