/*
 * Holds a coin pack ID on a Unity component; only setCoinPackID changes it.
 */
using UnityEngine;

public class CoinPackID : MonoBehaviour
{
    public string coinPackID { get; private set; }

    public void setCoinPackID(string coinPackID)
    {
        this.coinPackID = coinPackID;
    }
}
