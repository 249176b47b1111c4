/*
 * Extends the side-experience contract for composite spins, with hooks around result calculation,
 * active and initial machine IDs, and composite initial data.
 */
namespace MelriRia {
    public interface ICompositeSideExperience : ISideExperience {

        void beforeResultCalculation();

        void afterResultCalculation(CompositeSpinResult compResult, long bet, long totalBet);

        int[] getActiveMachinesIDs();

        int[] getInitialStateMachineIDs();

        /// <summary>
        /// Same signature as the base interface's method, so one public implementation satisfies
        /// both declarations.
        /// </summary>
        bool shouldRewardScatter(ResultSet resultSet);

        void addSideExperienceInitialData(CompositeResultSet resultSet);
    }
}
