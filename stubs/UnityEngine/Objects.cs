// Stand-in for the Unity engine, not the engine itself: a scene of live objects with their
// components, transforms and coroutines, holding only the members the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal bool destroyed;

        /// <summary>False for null and for an object that was destroyed, as in Unity.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>Puts a clone of a GameObject, with copies of its components, into the scene.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var from = (GameObject)original;
            var clone = new GameObject(from.name + "(Clone)") { tag = from.tag };
            foreach (var component in from.components.Skip(1))
                clone.Attach(component.Copy());
            clone.transform.position = position;
            return clone;
        }

        public static void Destroy(Object obj)
        {
            var gameObject = (GameObject)obj;
            GameObject.scene.Remove(gameObject);
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>The loaded scene's live objects: a new GameObject joins it, a destroyed one leaves.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();

        public string tag = "Untagged";

        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            scene.Add(this);
        }

        public Transform transform { get; }

        public Renderer renderer => GetComponent<Renderer>();

        public AudioSource audio => GetComponent<AudioSource>();

        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag);

        /// <summary>As Unity does for a new script: public arrays start empty and GUIStyles new.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) != null)
                    continue;
                if (field.FieldType.IsArray)
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType == typeof(GUIStyle))
                    field.SetValue(component, new GUIStyle());
            }
            return Attach(component);
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public AudioSource audio => GetComponent<AudioSource>();

        public Camera camera => GetComponent<Camera>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> waiting = new();

        /// <summary>Runs the coroutine to its first yield; it goes on once its wait is over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((this, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>The host calls this once a frame, after Update.</summary>
        public static void RunCoroutines()
        {
            foreach (var wait in waiting.ToArray())
            {
                if (wait.owner && Time.time < wait.resumeAt)
                    continue;
                waiting.Remove(wait);
                if (wait.owner)
                    wait.owner.StartCoroutine(wait.routine);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;

        Vector3 euler;

        Transform parentTransform;

        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        /// <summary>World position: the parent's world position plus the local one (the stand-in
        /// does not turn children with their parent).</summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 localEulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;

        /// <summary>Up turned by this transform's own angles, in Unity's order: z, then x, then y.</summary>
        public Vector3 up
        {
            get
            {
                double x = euler.x * Math.PI / 180, y = euler.y * Math.PI / 180, z = euler.z * Math.PI / 180;
                return new Vector3((float)(-Math.Sin(z) * Math.Cos(y) + Math.Cos(z) * Math.Sin(x) * Math.Sin(y)),
                    (float)(Math.Cos(z) * Math.Cos(x)),
                    (float)(Math.Sin(z) * Math.Sin(y) + Math.Cos(z) * Math.Sin(x) * Math.Cos(y)));
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void Rotate(Vector3 eulerAngles) => localEulerAngles = euler + eulerAngles;

        /// <summary>Turns the position about the point, around the axis, by the angle in degrees.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis * (1 / axis.magnitude), v = position - point;
            float cos = (float)Math.Cos(angle * Math.PI / 180), sin = (float)Math.Sin(angle * Math.PI / 180);
            var cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            position = point + v * cos + cross * sin + k * (dot * (1 - cos));
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }
}
