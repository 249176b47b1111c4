/*
 * Tracks free spins across spin results and reports the spin on which they run out. Each call must
 * come once per finished spin, in order, because the remaining count lives between calls.
 */
namespace MelriRia
{
  public class FreeSpinsEndCounter
  {
    //Member Variables
    bool isInFreeSpins = false;
    int currentFreeSpinsSum = 0;
    int currentFreeSpinsLeft = 0;
    long currentFreeSpinsWinAmount = 0;

    public bool isFreeSpinsEnd(ISpinResult spinResult)
    {

      if (spinResult.spinResultType == SPIN_RESULT_TYPE.CASCADE)
      {
        CascadingSpinResult result = (CascadingSpinResult)spinResult;


        // Cascade steps that still cascade return early, so only a finished spin is counted.
        if (result.hasCascade)
        {
          return false;
        }
      }

      currentFreeSpinsSum += spinResult.freeSpins;
      currentFreeSpinsLeft += spinResult.freeSpins;


      //Adding the last Free Spins that will be handled in a condition below
      if (spinResult.freeSpins > 0 && !isInFreeSpins)
      {
        // The triggering spin also consumes one below, so it gets one extra. Example: 3 awarded
        // makes 4, and after the decrement 3 remain. The next three calls with none awarded leave
        // 2, then 1, then 0, and the third call returns true.
        currentFreeSpinsLeft++;
      }



      if (currentFreeSpinsLeft > 0)
      {
        isInFreeSpins = true;
      }



      if (isInFreeSpins)
      {
        currentFreeSpinsWinAmount += spinResult.winAmount;

        currentFreeSpinsLeft--;
      }


      if (currentFreeSpinsLeft == 0 && isInFreeSpins)
      {
        isInFreeSpins = false;

        currentFreeSpinsWinAmount = 0;
        currentFreeSpinsSum = 0;

        return true;
      }


      return false;
    }
  }
}
