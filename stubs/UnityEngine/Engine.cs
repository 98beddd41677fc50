// Stand-in for the Unity engine's scene objects: GameObject, Component, Transform, MonoBehaviour, their messages
// (Awake, Start, Update, OnDestroy, OnApplicationQuit, SendMessage), frames and coroutines. Unity is a host these
// machines lack; the host program calls Engine.Frame for each frame and Engine.Quit at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // as in Unity, a destroyed object equals null
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Plain reference equality, unlike Unity, whose Equals follows the same rule as == and
        /// treats a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public static T FindObjectOfType<T>() where T : Component { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) (component as MonoBehaviour)?.Wake();
            return component;
        }
        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is sent here and in AddComponent; Unity also sends OnEnable when a script
            // becomes active and OnDisable when it becomes inactive, and this stub sends neither.
            if (activeInHierarchy) Wake();
        }
        // Awake for each script that becomes active for the first time
        void Wake()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Wake();
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.Wake();
        }

        // a name, or a path of names (LoginPanel/btn_Close); inactive objects are found too
        public static GameObject Find(string name)
        {
            // Unlike Unity's GameObject.Find, which returns only active objects; the path is
            // matched from its last name upward through the parents.
            string[] names = name.Trim('/').Split('/');
            return all.FirstOrDefault(g =>
            {
                Transform t = g.transform;
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.gameObject.name != names[i]) return false;
                return true;
            });
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        // calls the method on each script of this object whatever its access; a value is turned into the parameter's type
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToList())
            {
                MethodInfo method = Engine.FindMethod(component.GetType(), methodName, value == null ? 0 : 1);
                if (method == null) continue;
                received = true;
                object[] args = value == null ? new object[0]
                    : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                Engine.Safe(() => method.Invoke(component, args));
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Transform parent
        {
            get { return _parent; }
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Engine.Message(this, "Awake");
        }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float waited;
        internal bool done;
    }

    // the host's part of the engine
    public static class Engine
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // true while a coroutine waits on a web request
        public static bool WaitingOnWeb
        {
            get { return coroutines.Any(c => !c.done && (c.waitFor is AsyncOperation || c.waitFor is WWW)); }
        }

        // one frame: Start for new scripts, Update for active ones, then the coroutines whose wait is over
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (!behaviour.started) { behaviour.started = true; Message(behaviour, "Start"); }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (behaviour.started) Message(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
                else if (Ready(coroutine, deltaTime)) Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // the program ends: OnApplicationQuit, then OnDestroy, and every object is gone
        public static void Quit()
        {
            List<MonoBehaviour> awake = GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
            foreach (MonoBehaviour behaviour in awake) Message(behaviour, "OnApplicationQuit");
            // Unity sends OnDisable to active scripts before OnDestroy; this stub never does.
            foreach (MonoBehaviour behaviour in awake) Message(behaviour, "OnDestroy");
            foreach (GameObject obj in GameObject.all)
            {
                obj.destroyed = true;
                obj.components.ForEach(c => c.destroyed = true);
            }
            GameObject.all.Clear();
            coroutines.Clear();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            Step(coroutine);
            if (!coroutine.done) coroutines.Add(coroutine);
            return coroutine;
        }

        static bool Ready(Coroutine coroutine, float deltaTime)
        {
            switch (coroutine.waitFor)
            {
                case WaitForSeconds wait: return (coroutine.waited += deltaTime) >= wait.seconds;
                case Coroutine other: return other.done;
                case AsyncOperation operation: return operation.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        // runs the coroutine to its next yield; a yielded IEnumerator runs nested
        static void Step(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more = false;
                Safe(() => more = top.MoveNext());
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitFor = top.Current;
                coroutine.waited = 0;
                return;
            }
            coroutine.done = true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (; type != null; type = type.BaseType)
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.Name == name && method.GetParameters().Length == parameterCount) return method;
            return null;
        }

        internal static void Message(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name, 0);
            if (method != null) Safe(() => method.Invoke(behaviour, null));
        }

        // as in Unity, an exception in a script is logged and the frame goes on
        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }
    }
}
