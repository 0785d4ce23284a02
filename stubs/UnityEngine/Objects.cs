// Stand-in for the Unity engine: objects, their hierarchy and the components the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy(null);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            return copy;
        }

        public static void DestroyImmediate(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            obj.Destroy();
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Objects(false).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                Add((Component)Activator.CreateInstance(type));
            }
            Engine.all.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        public static GameObject Find(string name) => Engine.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString(), typeof(Renderer), typeof(BoxCollider));

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.Copy(copy)).ToList();
            copy.transform.parent = parent;
            copy.transform.children = transform.children.Select(c => c.gameObject.Copy(copy.transform).transform).ToList();
            Engine.all.Add(copy);
            return copy;
        }

        internal void Destroy()
        {
            destroyed = true;
            Engine.all.Remove(this);
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.Destroy());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public int childCount => children.Count;

        public Vector3 position
        {
            // Unlike Unity, position here only adds local positions up the parent chain and
            // ignores the parents' rotation and localScale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };

        // bottom left, top left, top right, bottom right, around the pivot at the centre
        public void GetWorldCorners(Vector3[] corners)
        {
            for (int k = 0; k < 4; k++)
            {
                corners[k] = position + new Vector3((k / 2 - 0.5f) * sizeDelta.x, ((k + 1) % 4 / 2 - 0.5f) * sizeDelta.y, 0);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(Engine.Add(new Engine.Call { owner = this, routine = routine }));

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Add(new Engine.Call { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });

        public void CancelInvoke() => Engine.calls.RemoveAll(c => c.owner == this && c.method != null);
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        /// <summary>
        /// Unlike Unity, whose material getter gives the renderer its own copy of the shared
        /// material, this returns sharedMaterial itself and makes a new empty one only when there
        /// is none.
        /// </summary>
        public Material material { get => sharedMaterial ??= new Material(); set => sharedMaterial = value; }
    }

    public class Material
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out object v) ? (float)v : 0;
        public Color GetColor(string name) => values.TryGetValue(name, out object v) ? (Color)v : default;
    }

    public class AudioSource : Component
    {
        public bool mute;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        /// <summary>
        /// The body is empty here. Unity stops the source at the scheduled time, but this stub
        /// never does, so isPlaying stays true.
        /// </summary>
        public void SetScheduledEndTime(double time)
        {
        }
    }

    public static class AudioSettings
    {
        public static double dspTime => Environment.TickCount64 / 1000.0;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        internal Vector2 force;

        public void AddForce(Vector2 force) => this.force += force;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other) => gameObject = other;

        public GameObject gameObject { get; }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance > explosionRadius)
            {
                return;
            }
            away.y += upwardsModifier;
            // Unlike Unity, which applies the explosion as a force through the physics step and
            // treats a radius of 0 as unlimited, this stub changes velocity at once and skips any
            // object farther than the radius, even when the radius is 0.
            velocity += away * (explosionForce * (1 - distance / explosionRadius) / mass / Math.Max(away.magnitude, 0.001f));
        }
    }
}
