/*
 * Stores the carousel's last rotation so that RetroMachineCarousel can restore it.
 */
using UnityEngine;

namespace MelriRia
{
    public class RetroLobbyMachineCaraouselData : MonoBehaviour
    {
        public float rotation;
    }
}
