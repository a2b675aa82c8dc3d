using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Diagnostics;
using Nirvana;
using UnityEngine;
using Xunit;

namespace Nirvana.Tests
{
    public class AnimatorTests
    {
        /// <summary>
        /// Holds what listeners saw, in call order; xUnit creates a new class instance for each
        /// test, so every test starts with an empty list.
        /// </summary>
        private readonly List<string> events = new List<string>();

        public AnimatorTests()
        {
            Host.LoadScene();
        }

        private static int Hash(string name)
        {
            return Animator.StringToHash(name);
        }

        private static AnimatorEventAction EventAction(string name, string param)
        {
            // Held as object so Host.Set writes into the very instance that the cast below
            // returns.
            object action = new AnimatorEventAction();
            Host.Set(action, "eventName", name);
            Host.Set(action, "eventParam", param);
            return (AnimatorEventAction)action;
        }

        private static Animator NewAnimator(RuntimeAnimatorController controller)
        {
            Animator animator = new GameObject("Hero").AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        /// <summary>
        /// Idle has no behaviour; Attack carries one behaviour that dispatches "attack" with
        /// "begin" when the state is entered and with "end" when it is left.
        /// </summary>
        private static Animator AttackAnimator()
        {
            AnimatorStateBehaviour behaviour = ScriptableObject.CreateInstance<AnimatorStateBehaviour>();
            Host.Set(behaviour, "enterActions", new[] { EventAction("attack", "begin") });
            Host.Set(behaviour, "exitActions", new[] { EventAction("attack", "end") });
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.AddState(0, "Idle", 1f);
            controller.AddState(0, "Attack", 1f, behaviour);
            Animator animator = NewAnimator(controller);
            // One frame runs before returning, so a test's first Play happens on an animator that
            // has already been updated once.
            Host.RunFrame(0.1f);
            return animator;
        }

        /// <summary>
        /// The frame after Play is where the state switch, and with it any enter or exit behaviour,
        /// is expected to take effect.
        /// </summary>
        private static void Play(Animator animator, string state)
        {
            animator.Play(Hash(state), 0);
            Host.RunFrame(0.1f);
        }

        [Fact]
        public void StateBehaviourDispatchesEnterAndExitEventsToListeners()
        {
            Animator animator = AttackAnimator();
            // Records the parameter together with whether the state info passed along is Attack's,
            // so the test also checks which state the exit call reports.
            animator.ListenEvent("attack", (param, info) => this.events.Add(param + " " + (info.shortNameHash == Hash("Attack"))));

            Play(animator, "Attack");
            Play(animator, "Idle");

            // "end True" shows that on leaving Attack the listener still gets Attack's state info,
            // not that of Idle.
            Assert.Equal(new[] { "begin True", "end True" }, this.events);
        }

        /// <summary>
        /// The coroutine resumes only once the yielded wait object has seen an "attack" event, then
        /// leaves one marker.
        /// </summary>
        private IEnumerator WaitForAttack(Animator animator)
        {
            yield return animator.WaitEvent("attack");
            this.events.Add("coroutine");
        }

        [Fact]
        public void WaitEventFiresOnceAndDisposedOrMissingListenersGetNothing()
        {
            Animator animator = AttackAnimator();
            // A one-shot wait: after the first "attack" dispatch this callback is expected to be
            // dropped.
            animator.WaitEvent("attack", (param, info) => this.events.Add("callback " + param));
            // Disposing the returned subscription right away must keep this listener from ever
            // being called.
            animator.ListenEvent("attack", (param, info) => this.events.Add("disposed")).Dispose();
            animator.GetComponent<AnimatorEventDispatcher>().StartCoroutine(this.WaitForAttack(animator));
            // Dispatching a name with no listener must neither throw nor add an entry.
            animator.GetComponent<AnimatorEventDispatcher>().DispatchEvent("nobody listens", "x", new AnimatorStateInfo());

            Play(animator, "Attack");
            Play(animator, "Idle");
            Play(animator, "Attack");

            // Three state changes give begin, end and begin, yet the one-shot callback and the
            // coroutine each fire only once, on the first begin.
            Assert.Equal(new[] { "callback begin", "coroutine" }, this.events);
        }

        [Fact]
        public void TimelineEventsFireOncePerLoopAlsoWhenAFrameJumpsOverThem()
        {
            AnimatorTimelineBehaviour timeline = ScriptableObject.CreateInstance<AnimatorTimelineBehaviour>();
            AnimatorTimelineBehaviour.TimelineEvent half = new AnimatorTimelineBehaviour.TimelineEvent { NormalizedTime = 0.5f };
            AnimatorTimelineBehaviour.TimelineEvent end = new AnimatorTimelineBehaviour.TimelineEvent { NormalizedTime = 0.95f };
            Host.Set(half, "action", EventAction("step", "half"));
            Host.Set(end, "action", EventAction("step", "end"));
            Host.Set(timeline, "timelineEvents", new[] { half, end });
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            // Walk lasts 1 second, so each 0.3 second frame adds 0.3 to its normalized time and it
            // loops every 1.0.
            controller.AddState(0, "Walk", 1f, timeline);
            Animator animator = NewAnimator(controller);
            animator.ListenEvent("step", (param, info) => this.events.Add(param + "@" + info.normalizedTime.ToString("F1")));

            for (int i = 0; i < 6; i++)
                Host.RunFrame(0.3f);

            // Traced: frames reach 0.3, 0.6, 0.9, 1.2, 1.5 and 1.8. The step to 0.6 passes 0.5
            // (half), the step to 1.2 jumps over 0.95 yet still fires end, and the step to 1.5
            // passes the second loop's 0.5. The step to 1.8 fires nothing, because each event
            // fires only once per loop.
            Assert.Equal(new[] { "half@0.6", "end@1.2", "half@1.5" }, this.events);
        }

        [Fact]
        public void AnimatorActionTriggersTheDispatcher()
        {
            Animator animator = AttackAnimator();
            animator.ListenEvent("hit", (param, info) => this.events.Add(param));
            // The action is filled by field name and then fired by hand, with no state change,
            // using the current state's info.
            object action = new AnimatorAction();
            Host.Set(action, "eventName", "hit");
            Host.Set(action, "eventParam", "10");

            ((AnimatorAction)action).TriggerAction(animator, animator.GetCurrentAnimatorStateInfo(0));

            // TriggerAction alone delivers the event parameter to a listener of its event name.
            Assert.Equal(new[] { "10" }, this.events);
        }

        [Fact]
        public void ResetBehaviourResetsItsTriggersOnEnterAndOnExit()
        {
            AnimatorResetBehaviour reset = ScriptableObject.CreateInstance<AnimatorResetBehaviour>();
            Host.Set(reset, "enterResets", new[] { "Jump" });
            Host.Set(reset, "exitResets", new[] { "Land" });
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.AddParameter("Jump", AnimatorControllerParameterType.Trigger);
            controller.AddParameter("Land", AnimatorControllerParameterType.Trigger);
            controller.AddState(0, "Idle", 1f);
            // Only Air carries the reset behaviour: Jump is listed for entering it and Land for
            // leaving it.
            controller.AddState(0, "Air", 1f, reset);
            Animator animator = NewAnimator(controller);
            Host.RunFrame(0.1f);
            animator.SetTrigger(Hash("Jump"));
            // Both triggers are set while in Idle, so each assert below shows which one the
            // behaviour cleared and when.
            animator.SetTrigger(Hash("Land"));

            Play(animator, "Air");
            Assert.False(animator.GetBool(Hash("Jump")));
            // Land survives the entry into Air, because it is listed only for the exit.
            Assert.True(animator.GetBool(Hash("Land")));
            Play(animator, "Idle");
            Assert.False(animator.GetBool(Hash("Land")));
        }

        [Fact]
        public void ParameterGroupSetsItsParametersOnceTheAnimatorIsInitialized()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.AddParameter("Speed", AnimatorControllerParameterType.Float);
            controller.AddParameter("Jump", AnimatorControllerParameterType.Trigger);
            controller.AddState(0, "Idle", 1f);
            Animator animator = NewAnimator(controller);
            AnimatorParameterGroup group = animator.gameObject.AddComponent<AnimatorParameterGroup>();
            // ParameterEntry is a private nested type, so its array is built through reflection
            // and filled by field name.
            Type entryType = typeof(AnimatorParameterGroup).GetNestedType("ParameterEntry", BindingFlags.NonPublic);
            Array entries = Array.CreateInstance(entryType, 2);
            entries.SetValue(Entry(entryType, "Speed", AnimatorControllerParameterType.Float, false, 2.5f), 0);
            entries.SetValue(Entry(entryType, "Jump", AnimatorControllerParameterType.Trigger, false, 0f), 1);
            Host.Set(group, "animator", animator);
            Host.Set(group, "parameters", entries);

            Host.RunFrame(0.1f);
            Assert.True(animator.isInitialized);
            // After the frame that initializes the animator, Speed is still at its default 0, so
            // the group has not applied its values on that frame.
            Assert.Equal(0f, animator.GetFloat(Hash("Speed")));
            // Jump is set here so that the next frame can show the group's false trigger entry
            // clearing it.
            animator.SetTrigger(Hash("Jump"));
            Host.RunFrame(0.1f);

            Assert.Equal(2.5f, animator.GetFloat(Hash("Speed")));
            Assert.False(animator.GetBool(Hash("Jump")));
        }

        /// <summary>
        /// Fills one ParameterEntry; ID is the hash of the same name, so both fields refer to one
        /// parameter.
        /// </summary>
        private static object Entry(Type entryType, string name, AnimatorControllerParameterType type, bool boolean, float number)
        {
            object entry = Activator.CreateInstance(entryType);
            Host.Set(entry, "Name", name);
            Host.Set(entry, "ID", Hash(name));
            Host.Set(entry, "ParameterType", type);
            Host.Set(entry, "BooleanValue", boolean);
            Host.Set(entry, "FloatValue", number);
            return entry;
        }

        /// <summary>
        /// Two layers, Idle or Run on layer 0 and Relaxed or Aim on layer 1, plus a bool, an int
        /// and a float parameter, so tests can check each parameter type and per-layer state.
        /// </summary>
        private static RuntimeAnimatorController ParameterController()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.AddParameter("Armed", AnimatorControllerParameterType.Bool);
            controller.AddParameter("Ammo", AnimatorControllerParameterType.Int);
            controller.AddParameter("Speed", AnimatorControllerParameterType.Float);
            controller.AddState(0, "Idle", 1f);
            controller.AddState(0, "Run", 1f);
            controller.AddState(1, "Relaxed", 1f);
            controller.AddState(1, "Aim", 1f);
            return controller;
        }

        [Fact]
        public void SynchronizerCopiesItsParametersFromTheSourceEveryFrame()
        {
            Animator source = NewAnimator(ParameterController());
            GameObject copy = new GameObject("Shadow");
            // Kept inactive while its fields are filled, so the synchronizer sees its source and
            // parameter lists once the object is activated.
            copy.SetActive(false);
            AnimatorSynchronizer synchronizer = copy.AddComponent<AnimatorSynchronizer>();
            // An Animator is already present here although none was added, and the test relies on
            // that.
            copy.GetComponent<Animator>().runtimeAnimatorController = ParameterController();
            Host.Set(synchronizer, "source", source);
            Host.Set(synchronizer, "booleanParams", new[] { "Armed" });
            Host.Set(synchronizer, "integerParams", new[] { "Ammo" });
            Host.Set(synchronizer, "floatParams", new[] { "Speed" });
            copy.SetActive(true);

            source.SetBool(Hash("Armed"), true);
            source.SetInteger(Hash("Ammo"), 12);
            source.SetFloat(Hash("Speed"), 3.5f);
            // One frame after the source changes, all three parameter types are expected to have
            // been copied to the copy's animator.
            Host.RunFrame(0.1f);

            Animator target = copy.GetComponent<Animator>();
            Assert.True(target.GetBool(Hash("Armed")));
            Assert.Equal(12, target.GetInteger(Hash("Ammo")));
            Assert.Equal(3.5f, target.GetFloat(Hash("Speed")));
        }

        [Fact]
        public void PreserveAnimatorOnDisableKeepsParametersAndStatesOverDisable()
        {
            GameObject hero = new GameObject("Hero");
            // As with the synchronizer, adding this component is relied on to bring the Animator
            // fetched on the next line.
            hero.AddComponent<PreserveAnimatorOnDisable>();
            Animator animator = hero.GetComponent<Animator>();
            animator.runtimeAnimatorController = ParameterController();
            Host.RunFrame(0.1f);
            animator.SetBool(Hash("Armed"), true);
            animator.SetInteger(Hash("Ammo"), 7);
            animator.SetFloat(Hash("Speed"), 1.5f);
            animator.Play(Hash("Run"), 0);
            animator.Play(Hash("Aim"), 1);
            Host.RunFrame(0.1f);

            // A disable and enable cycle on the object; the component must restore parameters and
            // both layers' states afterwards.
            hero.SetActive(false);
            hero.SetActive(true);
            Host.RunFrame(0.1f);

            Assert.True(animator.GetBool(Hash("Armed")));
            Assert.Equal(7, animator.GetInteger(Hash("Ammo")));
            Assert.Equal(1.5f, animator.GetFloat(Hash("Speed")));
            Assert.Equal(Hash("Run"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
            Assert.Equal(Hash("Aim"), animator.GetCurrentAnimatorStateInfo(1).shortNameHash);
        }

        [Fact]
        public void GetAnimationClipFindsClipsAndOverrides()
        {
            AnimationClip walk = new AnimationClip { name = "Walk" };
            AnimationClip run = new AnimationClip { name = "Run" };
            AnimationClip sprint = new AnimationClip { name = "Sprint" };
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.AddClip(walk);
            controller.AddClip(run);
            controller.AddState(0, "Idle", 1f);
            AnimatorOverrideController overrides = new AnimatorOverrideController(controller);
            // The override maps the Run clip to Sprint by name; Walk is left without an override.
            overrides["Run"] = sprint;
            Animator animator = NewAnimator(controller);

            Assert.Same(walk, animator.GetAnimationClip("Walk"));
            // A name with no clip in the controller gives null.
            Assert.Null(animator.GetAnimationClip("Jump"));
            animator.runtimeAnimatorController = overrides;
            Assert.Same(sprint, animator.GetAnimationClip("Run"));
            animator.runtimeAnimatorController = null;
            // With no controller assigned, the lookup gives null instead of throwing.
            Assert.Null(animator.GetAnimationClip("Walk"));
        }
    }
}
