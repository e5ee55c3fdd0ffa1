// Stand-in for the Unity engine (UnityEngine), which cannot be had here: a plain scene graph of
// objects, components and transforms, with no renderer, physics or input device. Engine.RunFrame
// plays the engine's part, one frame at a time. Transforms add up positions and z turns only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Unity also accepts a component and defers destruction until the end of the frame. Here
        /// the argument is cast to GameObject, so a component fails, and the object is detached and
        /// marked destroyed with its children at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject target = (GameObject)obj;
            target.transform.Detach();
            target.MarkDestroyed();
        }

        /// <summary>Every prefab here is a blank asset, so a copy is simply built again.</summary>
        public static Object Instantiate(Object original)
        {
            // Unity clones the original with its current state; here the prefab's build runs
            // again, so each copy starts blank, and build is carried over so the copy can be
            // instantiated in turn.
            GameObject prefab = (GameObject)original;
            GameObject copy = prefab.build();
            copy.build = prefab.build;
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        internal static void Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal Func<GameObject> build;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Transform.roots.Add(transform);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            // Unity's overload without includeInactive skips inactive objects; this search checks
            // the object itself and then, depth first, every child whether active or not.
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Calls the method of that name, public or not, on each component that has one.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Unity's default logs an error when no component has the method; here that case
                // is skipped silently.
                if (method != null)
                {
                    Call(component, method, new object[method.GetParameters().Length]);
                }
            }
        }

        /// <summary>The first root object of that name, or a path below it ("Root/Child").</summary>
        public static GameObject Find(string name)
        {
            // Unity's Find returns active objects only; this one also finds inactive ones,
            // matching the first root by name and then the rest of the path below it.
            string[] parts = name.Split(new[] { '/' }, 2);
            Transform root = Transform.roots.Find(t => t.name == parts[0]);
            Transform found = root == null || parts.Length == 1 ? root : root.Find(parts[1]);
            return found == null ? null : found.gameObject;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Unity keeps the world position when the parent changes; here the local position
                // and rotation stay, so the world position shifts with the new parent.
                Detach();
                parentTransform = value;
                (value == null ? roots : value.children).Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : Quaternion.Euler(parent.rotation.eulerAngles + localRotation.eulerAngles); }
            set { localRotation = parent == null ? value : Quaternion.Euler(value.eulerAngles - parent.rotation.eulerAngles); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A child by name, or a path of names joined by '/'.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.Find(t => t.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        internal void Detach()
        {
            (parentTransform == null ? roots : parentTransform.children).Remove(this);
            parentTransform = null;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>The engine's part: frames that call Start, Update and the coroutines.</summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
        }

        static readonly List<Routine> routines = new List<Routine>();

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.wait = wait == null ? 0 : wait.seconds;
        }

        /// <summary>
        /// One frame of that length: Start once on each new active behaviour, then Update on the active
        /// ones, then the coroutines that were waiting.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Input.NextFrame();
            Routine[] waiting = routines.ToArray();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (Transform root in Transform.roots.ToArray())
            {
                Collect(root, behaviours);
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Live(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in waiting)
            {
                if (!Live(routine.owner))
                {
                    routines.Remove(routine);
                }
                else if ((routine.wait -= deltaTime) <= 0)
                {
                    Step(routine);
                }
            }
        }

        static void Collect(Transform node, List<MonoBehaviour> behaviours)
        {
            if (!node.gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in node.gameObject.components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Add(behaviour);
                }
            }
            foreach (Transform child in node.children)
            {
                Collect(child, behaviours);
            }
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                Object.Call(behaviour, method, null);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// A field that RunFrame sets, where Unity's Time.deltaTime is a read-only property.
        /// </summary>
        public static float deltaTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>Between min and max, max excluded.</summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    /// <summary>Holds the Euler angles: the code here turns objects about z alone.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Euler(new Vector3(x, y, z));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Camera : Component
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; }

        public Vector3 center { get; set; }
    }

    /// <summary>Draws nothing; its bounds are a unit box scaled by its object.</summary>
    public class Renderer : Component
    {
        public Bounds bounds
        {
            get { return new Bounds { size = transform.localScale }; }
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
