// Stand-in for UnityEngine.Animator (Unity engine), written from the calls in src/.
// An inert holder: keeps its controller, speed and parameters; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public void SetBool(string n, bool value) { parameters[n] = value; }
        public bool GetBool(string n) { return parameters.TryGetValue(n, out object v) && v is bool b && b; }
        public void SetFloat(string n, float value) { parameters[n] = value; }
        public void SetInteger(string n, int value) { parameters[n] = value; }

        // A trigger stays set until something consumes it; with nothing animating, until ResetTrigger.
        public void SetTrigger(string n) { parameters[n] = true; }
        public void ResetTrigger(string n) { parameters[n] = false; }
    }
}
