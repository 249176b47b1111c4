/*
 * Picks the constant-reel implementation for a machine: a serialized version if configured,
 * otherwise a type looked up by machine tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ConstantReelGenerator : MonoBehaviour
    {
        /// <summary>
        /// Types listed here are created through their parameterless constructors.
        /// </summary>
        public static Dictionary<string, Type> machineDict = new Dictionary<string, Type>()
        {
            { "africanrhinopandavegasslots", typeof (AfricanRhinoConstantReel) },
            { "romancingthenileslots", typeof (RomancingTheNileSlots) }
        };

        /// <summary>
        /// The serialized flag wins over the lookup. An unknown tag returns null, which callers
        /// must handle.
        /// </summary>
        public static IConstantReel Create(MachineSettings settings)
        {
            if (settings.data.serializedConstantReels)
            {
                return new SerializedConstantReels(settings);
            }
            
            if (machineDict.ContainsKey(settings.MACHINE_TAG))
            {
                return (IConstantReel)Activator.CreateInstance(machineDict[settings.MACHINE_TAG]);
            }

            return null;
        }
    }
}
