// Stand-in for the Facebook SDK's OGActionType: what an app request asks for.
namespace Facebook.Unity
{
    public enum OGActionType { SEND, ASKFOR, TURN }
}
