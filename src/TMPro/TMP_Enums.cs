using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Linq;


namespace TMPro
{
    /// <summary>
    /// Type of masking to be applied
    /// </summary>
    public enum MaskingTypes
    {
        MaskOff = 0,        /// <Mask is off
        MaskHard = 1,       /// Mask is on and applies a hard edge Mask.
        MaskSoft = 2        /// Mask is on and applies a soft edge Masks
    }

    /// <summary>
    /// How mask offsets are measured.
    /// </summary>
    public enum MaskingOffsetMode
    {
        Percentage = 0,     /// Percent from the edge
        Pixel = 1,           /// Absolute Distance
    }

    /// <summary>
    /// Progress of a distance transform job: Processing is 0 and Completed is 1.
    /// </summary>
    public enum Compute_DistanceTransform_EventTypes
    {
        Processing = 0,
        Completed = 1,
    }
}
