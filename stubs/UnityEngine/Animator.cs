// Stand-in for the Unity engine (UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo, RuntimeAnimatorController,
// AnimationClip): a named state plays for its length (1 s unless the controller holds a clip of that name) as Time
// moves; parameters are kept. The state graph is the controller's list of transitions (a data asset gives it): without
// one, the state set by Play stays until the next Play.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        // The controller's transitions, plainly: a state entered while its bool parameter is true, and the default
        // state taken again once that bool is false and the state has played through.
        public List<AnimatorBoolState> boolStates = new List<AnimatorBoolState>();
        public string defaultState = "";
        public AnimatorTransition[] transitions = new AnimatorTransition[0];
    }

    public class AnimatorBoolState
    {
        public string parameter;
        public string state;
    }

    // Enters "to" while the parameter is on (non-zero, or equal to a non-zero value), or, with no parameter, once
    // "from" has played through. An empty "from" is any state.
    public class AnimatorTransition
    {
        public string from = "";
        public string parameter = "";
        public float value;
        public string to = "";
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }

        // States carry no tags here (there is no controller graph).
        public bool IsTag(string tag) { return false; }

        public bool IsName(string name)
        {
            return name == stateName || name == "Base Layer." + stateName;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    internal class AnimatorParameter
    {
        public string name;
        public float value;
    }

    public class Animator : Behaviour
    {
        // A list of small records rather than a dictionary, so that Instantiate copies it.
        List<AnimatorParameter> parameters = new List<AnimatorParameter>();
        string state = "";
        AnimationClip stateClip;
        float elapsed, lastSeen = -1f;
        float animSpeed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed
        {
            get { return animSpeed; }
            set { Advance(); animSpeed = value; }
        }

        // Seconds played in the current state, counted from Time while the Animator is enabled and active.
        void Advance()
        {
            float now = Time.time;
            if (lastSeen < 0f) lastSeen = now;
            if (isActiveAndEnabled) elapsed += (now - lastSeen) * animSpeed;
            lastSeen = now;
        }

        AnimationClip ClipFor(string stateName)
        {
            if (stateClip != null && stateClip.name == stateName) return stateClip;
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null)
                foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                    if (c != null && c.name == stateName) return c;
            return new AnimationClip { name = stateName };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Advance();
            if (stateName == state && float.IsNegativeInfinity(normalizedTime)) return;
            state = stateName ?? "";
            stateClip = ClipFor(state);
            elapsed = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * stateClip.length;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name = null;
            if (runtimeAnimatorController != null)
                foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                    if (c != null && StringToHash(c.name) == stateNameHash) name = c.name;
            Play(name ?? stateNameHash.ToString(), layer, normalizedTime);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        // Follows the controller's bool transitions: a bool state stays while its bool holds or until played through.
        void Transit()
        {
            if (runtimeAnimatorController == null) return;
            AnimatorBoolState current = runtimeAnimatorController.boolStates.Find(b => b.state == state);
            if (current != null && (GetBool(current.parameter) || elapsed < ClipFor(state).length)) return;
            foreach (AnimatorBoolState b in runtimeAnimatorController.boolStates)
                if (GetBool(b.parameter))
                {
                    Play(b.state);
                    return;
                }
            if (current != null) Play(runtimeAnimatorController.defaultState);
        }

        // Takes the controller's transitions that hold now, one after another.
        void Follow()
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.transitions == null) return;
            for (int hops = 0; hops < 8; hops++)
            {
                float length = stateClip.length > 0f ? stateClip.length : 1f;
                AnimatorTransition next = null;
                foreach (AnimatorTransition t in runtimeAnimatorController.transitions)
                    if (t.to != state && (string.IsNullOrEmpty(t.from) || t.from == state)
                        && (string.IsNullOrEmpty(t.parameter) ? elapsed >= length
                            : t.value != 0f ? Param(t.parameter).value == t.value : Param(t.parameter).value != 0f))
                    {
                        next = t;
                        break;
                    }
                if (next == null) return;
                elapsed = string.IsNullOrEmpty(next.parameter) ? elapsed - length : 0f;
                state = next.to;
                stateClip = ClipFor(state);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            Transit();
            if (stateClip == null) stateClip = ClipFor(state);
            Follow();
            float length = stateClip.length > 0f ? stateClip.length : 1f;
            return new AnimatorStateInfo
            {
                stateName = state,
                length = length,
                normalizedTime = elapsed / length,
                fullPathHash = StringToHash("Base Layer." + state),
                shortNameHash = StringToHash(state),
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (stateClip == null) stateClip = ClipFor(state);
            return new[] { new AnimatorClipInfo { clip = stateClip } };
        }

        AnimatorParameter Param(string name)
        {
            foreach (AnimatorParameter p in parameters) if (p.name == name) return p;
            var made = new AnimatorParameter { name = name };
            parameters.Add(made);
            return made;
        }

        public void SetBool(string name, bool value) { Param(name).value = value ? 1f : 0f; }
        public bool GetBool(string name) { return Param(name).value != 0f; }
        public void SetFloat(string name, float value) { Param(name).value = value; }
        public float GetFloat(string name) { return Param(name).value; }
        public void SetInteger(string name, int value) { Param(name).value = value; }
        public int GetInteger(string name) { return (int)Param(name).value; }
        public void SetTrigger(string name) { Param(name).value = 1f; }
        public void ResetTrigger(string name) { Param(name).value = 0f; }

        // A fixed hash of the name (FNV-1a over UTF-8), so that names and hashes match within a run and across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) { h ^= b; h *= 16777619; }
            return (int)h;
        }
    }
}
