/*
 * Five attachment kinds, Region through Path, valued 0 to 4.
 */
namespace Spine
{
    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path
    }
}
