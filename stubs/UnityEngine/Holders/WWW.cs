// Stand-in for the Unity engine's legacy WWW web request: only a holder of a finished request's url, text and error
// (nothing here sends one; live HTTP goes through BestHTTP). A coroutine that yields it waits until isDone.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public string url { get; set; }
        public string text { get; set; }
        public string error { get; set; }
        public bool isDone { get; set; }
        public override bool keepWaiting => !isDone;
    }
}
