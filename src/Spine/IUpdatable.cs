/*
 * Anything with a parameterless Update method to call.
 */
namespace Spine
{
    public interface IUpdatable
    {
        void Update();
    }
}
