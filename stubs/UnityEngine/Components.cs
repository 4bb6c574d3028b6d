// Stand-in for the game engine (not the engine): physics, animation, sound, text and camera
// components, with only the members the scripts call. There is no renderer and no sound device:
// a sound prints the clip it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Force }

    /// <summary>
    /// A body of mass one with no gravity. Forces added since the last physics step are applied in
    /// the next one.
    /// </summary>
    public class Rigidbody2D : Component {
        public Vector2 velocity { get; set; }
        private Vector2 force;

        public void AddForce(Vector2 value, ForceMode2D mode) {
            force += value;
        }

        internal void Step(float dt) {
            velocity += force * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    /// <summary>
    /// A trigger box of the given size around the object's position, scaled by the object's scale.
    /// </summary>
    public class Collider2D : Component {
        public Vector2 size = new Vector2(1, 1);

        internal bool Touches(Collider2D other) {
            var a = transform.lossyScale;
            var b = other.transform.lossyScale;
            var d = transform.position - other.transform.position;
            return a.x * a.y * b.x * b.y != 0
                && Math.Abs(d.x) * 2 < size.x * Math.Abs(a.x) + other.size.x * Math.Abs(b.x)
                && Math.Abs(d.y) * 2 < size.y * Math.Abs(a.y) + other.size.y * Math.Abs(b.y);
        }
    }

    /// <summary>
    /// Plays one state at a time. The host gives a state its events: a method name with an
    /// optional argument, sent to the object's behaviours when the state reaches that time.
    /// </summary>
    public class Animator : Component {
        private Dictionary<string, List<Tuple<float, string, object>>> events = new Dictionary<string, List<Tuple<float, string, object>>>();
        private string state;
        private float stateTime;

        public void AddEvent(string stateName, float time, string method, object argument = null) {
            if(!events.ContainsKey(stateName))
                events[stateName] = new List<Tuple<float, string, object>>();
            events[stateName].Add(Tuple.Create(time, method, argument));
        }

        public void Play(string stateName) {
            if(stateName != state) {
                state = stateName;
                stateTime = 0;
            }
        }

        internal void Advance(float dt) {
            var playing = state;
            var from = stateTime;
            stateTime += dt;
            if(playing == null || !events.ContainsKey(playing))
                return;
            foreach(var e in events[playing].Where(e => e.Item1 >= from && e.Item1 < from + dt)) {
                foreach(var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()) {
                    behaviour.Send(e.Item2, e.Item3);
                }
            }
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public float volume;
        public bool playOnAwake;
        public bool loop;
        public float spatialBlend;
        public float pitch;
        public AudioClip clip;

        public void Play() {
            Console.WriteLine("sound: " + (clip == null ? "none" : clip.name));
        }
    }

    public class TextMesh : Component {
        public string text;
    }

    public class Renderer : Component {
        public int sortingOrder;
        public string sortingLayerName;
    }

    public class ParticleSystem : Component {
        public void Simulate(float t) {
        }
    }

    /// <summary>
    /// An orthographic camera that sees 5 units above and below its centre, and as far across as
    /// the screen's shape gives.
    /// </summary>
    public class Camera : Component {
        static float Height { get { return 10; } }
        static float Width { get { return Height * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 p) {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / Height + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) {
            var c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * Width, c.y + (p.y - 0.5f) * Height, c.z + p.z);
        }
    }
}
