/*
 * Acts as its base challenge manager but sends no challenge updates to the server and ignores any
 * list of active composite machines.
 */
namespace MelriRia
{
  public class ChallengeManagerDebug : ChallengeManager
  { 
    public ChallengeManagerDebug(ChallengeConstructorData challengeData, string machineTag, IPlayer player) : base(challengeData, machineTag, player)
    {
    }

    public override void sendUpdatePlayerChallengeDataToServer()
    {
    }

    public void setCompositeActiveMachines(int[] activeMachinesIDs)
    {
    }
  }
}
