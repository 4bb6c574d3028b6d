// Stand-in for the game engine (not the engine): the host's frame loop, which the start and the
// tests call. Time advances by a fixed frame step, not by the clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Host {
        const float FrameStep = 1 / 60f;
        const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static int frames;
        static int fixedSteps;

        //an empty scene at time 0
        public static void Reset(int seed) {
            objects.Clear();
            touching.Clear();
            frames = fixedSteps = 0;
            Time.time = 0;
            Random.generator = new System.Random(seed);
            Input.Feed(new string[0]);
        }

        //keeps an object and its children out of the running scene, to be cloned
        public static void Prefab(GameObject obj) {
            Remove(obj);
        }

        public static T[] Active<T>() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        //runs the frames with these keys held
        public static void Step(int count, IEnumerable<string> keys) {
            var held = keys.ToArray();
            for(int i = 0; i < count; i++) {
                Input.Feed(held);
                float now = frames * FrameStep;
                Time.time = now;
                Time.deltaTime = FrameStep;
                Each<MonoBehaviour>(b => Wake(b));
                Each<MonoBehaviour>(b => {
                    if(!b.started) {
                        b.started = true;
                        b.Send("Start");
                    }
                });
                while(fixedSteps * FixedStep <= now) {
                    Time.time = fixedSteps * FixedStep;
                    Time.deltaTime = FixedStep;
                    Each<MonoBehaviour>(b => b.Send("FixedUpdate"));
                    Physics();
                    fixedSteps++;
                }
                Time.time = now;
                Time.deltaTime = FrameStep;
                Each<MonoBehaviour>(b => b.Send("Update"));
                Each<Animator>(a => a.Advance(FrameStep));
                frames++;
            }
        }

        internal static void Wake(GameObject obj) {
            foreach(var b in obj.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy)) {
                Wake(b);
            }
        }

        static void Wake(MonoBehaviour b) {
            if(!b.awoken) {
                b.awoken = true;
                b.Send("Awake");
            }
        }

        internal static void Remove(GameObject obj) {
            foreach(var t in obj.GetComponentsInChildren<Transform>()) {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
            }
        }

        //each component of the type on an active object, checked again just before its turn
        static void Each<T>(Action<T> act) where T : Component {
            foreach(var c in Active<T>()) {
                if(c.gameObject.activeInHierarchy)
                    act(c);
            }
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D to both sides of each pair of colliders
        /// that starts to overlap, where at least one side has a Rigidbody2D on it or a parent.
        /// </summary>
        static void Physics() {
            Each<Rigidbody2D>(r => r.Step(FixedStep));
            var colliders = Active<Collider2D>();
            var bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody2D>() != null).ToArray();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            var entered = new List<Tuple<Collider2D, Collider2D>>();
            for(int i = 0; i < colliders.Length; i++) {
                for(int j = i + 1; j < colliders.Length; j++) {
                    var pair = Tuple.Create(colliders[i], colliders[j]);
                    if((bodies[i] || bodies[j]) && pair.Item1.Touches(pair.Item2)) {
                        now.Add(pair);
                        if(!touching.Contains(pair))
                            entered.Add(pair);
                    }
                }
            }
            touching = now;
            foreach(var pair in entered) {
                Enter(pair.Item1, pair.Item2);
                Enter(pair.Item2, pair.Item1);
            }
        }

        static void Enter(Collider2D self, Collider2D other) {
            if(!self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy)
                return;
            foreach(var b in self.gameObject.components.OfType<MonoBehaviour>().ToArray()) {
                b.Send("OnTriggerEnter2D", other);
            }
        }
    }
}
