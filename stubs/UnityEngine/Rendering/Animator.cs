// Stand-in for UnityEngine's Animator, AnimatorStateInfo and StateMachineBehaviour (Unity is not
// available here): the Animator holds its parameters; no animation runs, so no state callbacks fire.
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Behaviour {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        /// <summary>A trigger is a bool that stays set until reset (no state machine consumes it).</summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
