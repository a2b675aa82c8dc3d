// Stand-in of the Unity engine (not the engine itself): animators with the parameters and states
// of a controller that the host builds in code. Each frame an animator enters its layers' default
// or played states and advances their normalized time, calling the states' behaviours.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash { get { return Animator.StringToHash(this.name); } }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float normalizedTime;
    }

    public sealed class AnimationClip : Object
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public int hash;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        internal readonly List<List<State>> layers = new List<List<State>>();
        internal readonly List<AnimationClip> clips = new List<AnimationClip>();

        public virtual AnimationClip[] animationClips { get { return this.clips.ToArray(); } }

        internal virtual RuntimeAnimatorController Definition { get { return this; } }

        /// <summary>
        /// Unity's RuntimeAnimatorController has no public way to add parameters, states or clips
        /// at run time; these builders exist only in this stub, for the host to make a controller
        /// in code.
        /// </summary>
        public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter parameter = new AnimatorControllerParameter { name = name, type = type };
            this.parameters.Add(parameter);
            return parameter;
        }

        /// <summary>Adds a state to a layer; a layer's first state is its default state.</summary>
        public void AddState(int layer, string name, float length, params StateMachineBehaviour[] behaviours)
        {
            while (this.layers.Count <= layer)
                this.layers.Add(new List<State>());
            this.layers[layer].Add(new State { hash = Animator.StringToHash(name), length = length, behaviours = behaviours });
        }

        public void AddClip(AnimationClip clip)
        {
            this.clips.Add(clip);
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            this.runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override RuntimeAnimatorController Definition { get { return this.runtimeAnimatorController.Definition; } }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                if (this.overrides.TryGetValue(name, out clip))
                    return clip;
                return System.Array.Find(this.runtimeAnimatorController.animationClips, c => c.name == name);
            }
            set { this.overrides[name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get { return System.Array.ConvertAll(this.runtimeAnimatorController.animationClips, c => this[c.name]); }
        }
    }

    public sealed class Animator : Behaviour
    {
        private sealed class Layer
        {
            public RuntimeAnimatorController.State state;
            public float normalizedTime;
            public int pending;
        }

        private RuntimeAnimatorController controller;
        private readonly Dictionary<int, float> values = new Dictionary<int, float>();
        private Layer[] layers = new Layer[0];
        private List<List<RuntimeAnimatorController.State>> states = new List<List<RuntimeAnimatorController.State>>();

        public bool isInitialized { get; private set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return this.controller; }
            set
            {
                this.controller = value;
                this.Rebind();
            }
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return this.controller == null ? new AnimatorControllerParameter[0] : this.controller.Definition.parameters.ToArray(); }
        }

        public int layerCount { get { return this.layers.Length; } }

        /// <summary>A 32-bit FNV-1a hash of the name.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public float GetFloat(int id) { return this.Value(id); }
        public int GetInteger(int id) { return (int)this.Value(id); }
        public bool GetBool(int id) { return this.Value(id) != 0f; }
        /// <summary>
        /// The setters store a value for any id without checking it, unlike Unity, which logs a
        /// warning when the controller has no parameter with that hash; the getters give zero for
        /// an id never stored.
        /// </summary>
        public void SetFloat(int id, float value) { this.values[id] = value; }
        public void SetInteger(int id, int value) { this.values[id] = value; }
        public void SetBool(int id, bool value) { this.values[id] = value ? 1f : 0f; }
        public void SetTrigger(int id) { this.values[id] = 1f; }
        public void ResetTrigger(int id) { this.values[id] = 0f; }

        private float Value(int id)
        {
            float value;
            return this.values.TryGetValue(id, out value) ? value : 0f;
        }

        /// <summary>
        /// A layer of -1 indexes out of range here, unlike Unity, where -1 plays the first state
        /// with that hash on any layer.
        /// </summary>
        public void Play(int stateNameHash, int layer)
        {
            this.layers[layer].pending = stateNameHash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer layer = this.layers[layerIndex];
            return layer.state == null ? new AnimatorStateInfo() : new AnimatorStateInfo
            {
                shortNameHash = layer.state.hash,
                normalizedTime = layer.normalizedTime
            };
        }

        private void OnEnable()
        {
            // An animator that is enabled again starts over from its controller's defaults.
            this.Rebind();
        }

        private void Rebind()
        {
            this.isInitialized = false;
            this.values.Clear();
            if (this.controller == null)
            {
                this.layers = new Layer[0];
                return;
            }
            RuntimeAnimatorController definition = this.controller.Definition;
            foreach (AnimatorControllerParameter p in definition.parameters)
                this.values[p.nameHash] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                    : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1f : 0f;
            this.layers = new Layer[definition.layers.Count];
            for (int i = 0; i < this.layers.Length; i++)
                this.layers[i] = new Layer { pending = definition.layers[i][0].hash };
            // Each animator gets its own copy of a state's behaviours unless they are shared.
            this.states = definition.layers.ConvertAll(states => states.ConvertAll(s => new RuntimeAnimatorController.State
            {
                hash = s.hash,
                length = s.length,
                behaviours = System.Array.ConvertAll(s.behaviours, b => b.GetType().IsDefined(typeof(SharedBetweenAnimatorsAttribute), false)
                    ? b : (StateMachineBehaviour)Host.CopySerialized(b))
            }));
        }

        /// <summary>
        /// Unity's Animator advances itself each frame; here the host must call Tick, and only Play
        /// changes a layer's state, since parameter values never drive transitions as they do in
        /// Unity's state machine.
        /// </summary>
        internal void Tick(float deltaTime)
        {
            if (this.controller == null)
                return;
            this.isInitialized = true;
            for (int i = 0; i < this.layers.Length; i++)
            {
                Layer layer = this.layers[i];
                if (layer.pending != 0)
                {
                    RuntimeAnimatorController.State next = this.states[i].Find(s => s.hash == layer.pending);
                    layer.pending = 0;
                    if (next == null)
                    {
                        Debug.LogWarning("Animator.Play: the state could not be found.");
                        if (layer.state == null)
                            next = this.states[i][0];
                    }
                    if (next != null)
                    {
                        if (layer.state != null)
                            foreach (StateMachineBehaviour b in layer.state.behaviours)
                                b.OnStateExit(this, this.GetCurrentAnimatorStateInfo(i), i);
                        layer.state = next;
                        layer.normalizedTime = 0f;
                        foreach (StateMachineBehaviour b in next.behaviours)
                            b.OnStateEnter(this, this.GetCurrentAnimatorStateInfo(i), i);
                        continue;
                    }
                }
                layer.normalizedTime += deltaTime / layer.state.length;
                foreach (StateMachineBehaviour b in layer.state.behaviours)
                    b.OnStateUpdate(this, this.GetCurrentAnimatorStateInfo(i), i);
            }
        }
    }
}
