// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Parameters, and a current state that the game's code (or the host) plays; its normalizedTime advances
    /// with time over the state's length (1 s unless the host sets one). No controller assets: there are no
    /// automatic transitions. StateMachineBehaviours added by the host get OnStateEnter, Update and Exit.
    /// </summary>
    public class Animator : Behaviour, ITickable
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        [NonSerialized] readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] readonly Dictionary<StateMachineBehaviour, string> behaviourStates = new Dictionary<StateMachineBehaviour, string>();
        [NonSerialized] string state = "";
        [NonSerialized] float stateTime;
        public float speed = 1f;

        public static int StringToHash(string name) { return name.GetHashCode(); }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Without a time given, playing the current state lets it go on.
            if (stateName == state && float.IsNegativeInfinity(normalizedTime)) return;
            var info = Info();
            if (state != "") foreach (var b in behaviours.ToArray()) if (On(b)) b.OnStateExit(this, info, 0);
            state = stateName;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Length(stateName);
            info = Info();
            foreach (var b in behaviours.ToArray()) if (On(b)) b.OnStateEnter(this, info, 0);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            foreach (var name in knownStates) if (StringToHash(name) == stateNameHash) { Play(name, layer, normalizedTime); return; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(); }

        AnimatorStateInfo Info() { return new AnimatorStateInfo(state, stateTime / Length(state)); }

        float Length(string name) { return lengths.TryGetValue(name, out var l) && l > 0 ? l : 1f; }

        [NonSerialized] readonly HashSet<string> knownStates = new HashSet<string>();

        /// <summary>Host side: the length of a state's clip, and its name for Play by hash.</summary>
        public void SetStateLength(string name, float seconds) { lengths[name] = seconds; knownStates.Add(name); }

        /// <summary>Host side: adds a StateMachineBehaviour, as the controller asset would; given a state, only on that state.</summary>
        public T AddBehaviour<T>(string stateName = null) where T : StateMachineBehaviour, new()
        {
            var b = new T();
            behaviours.Add(b);
            if (stateName != null) behaviourStates[b] = stateName;
            return b;
        }

        bool On(StateMachineBehaviour b) { return !behaviourStates.TryGetValue(b, out var s) || s == state; }

        void ITickable.Tick()
        {
            if (state == "") return;
            stateTime += Time.deltaTime * speed;
            var info = Info();
            foreach (var b in behaviours.ToArray()) if (On(b)) b.OnStateUpdate(this, info, 0);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        internal AnimatorStateInfo(string name, float time) { stateName = name; normalizedTime = time; }
        public float normalizedTime { get; }
        public bool IsName(string name) { return stateName == name || (stateName != null && stateName.EndsWith("." + name)); }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
