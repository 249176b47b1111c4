/*
 * A win that also reports its side-win type.
 */
namespace MelriRia {
    public interface ISideExperienceWin : IWin {
        SIDE_WIN_TYPE getSideWinType();
    }
}
