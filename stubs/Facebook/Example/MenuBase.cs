// Stand-in for the Facebook SDK example scenes' MenuBase: a test menu page; nothing is drawn, so its buttons are never pressed, and results are logged.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public class MenuBase : MonoBehaviour
    {
        protected virtual void GetGui() { }
        protected bool Button(string label) { return false; }
        protected void LabelAndTextField(string label, ref string text) { }

        protected void HandleResult(IResult result)
        {
            if (result == null) Debug.Log("Null Response");
            else if (!string.IsNullOrEmpty(result.Error)) Debug.Log("Error Response:\n" + result.Error);
            else if (result.Cancelled) Debug.Log("Cancelled Response:\n" + result.RawResult);
            else Debug.Log("Success Response:\n" + result.RawResult);
        }
    }
}
