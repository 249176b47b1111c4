/*
 * Fourteen table layouts named by their dimensions, valued 0 to 13 by declaration order; inserting
 * one shifts every later value.
 */
namespace MelriRia
{
    public enum MachineTableType
    {
        TABLE_3X5,
        TABLE_4X5,
        TABLE_3X3,
        TABLE_1X3,
        TABLE_4X4X4X3X2,
        TABLE_3X4X4X4X3,
        TABLE_6X6,
        TABLE_3X3_CLASSIC_RETRO,
        TABLE_6X4,
        TABLE_6X5,
        TABLE_5X5,
        TABLE_5X6,
        TABLE_2X4X4X4X2,
        TABLE_3X3X3X7X7X7,
    }
}
