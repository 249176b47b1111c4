/*
 * Holds a social account ID string and a connected flag, each through a getter and setter method
 * pair.
 */
namespace MelriRia {
    public interface IFacebookData {
        void setFacebookID(string fbid);
        string getFacebookID();

        bool didConnectToFB();
        void setDidConnectToFB(bool didConnectToFB);
    }
}
