// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Runtime.Destroy(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!obj)
            {
                return;
            }
            Runtime.AddTimer(t, null, () => Runtime.Destroy(obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.kept = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return Runtime.Instantiate(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Instantiate(original);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, kept;
        internal Func<GameObject> factory;      // set on prefab assets
        internal bool isAsset;
        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new RectTransform();
            transform.gameObjectValue = this;
            components.Add(transform);
            if (!asset)
            {
                Runtime.roots.Add(this);
            }
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !isAsset && activeSelfValue && (transform.parentValue == null || transform.parentValue.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy)
            {
                Runtime.ActiveChanged(this, !was);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in Runtime.roots.ToArray())
            {
                GameObject found = Runtime.FindActive(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Runtime.AddComponent(this, type);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;

        public override string name
        {
            get { return gameObjectValue?.name; }
            set { gameObjectValue.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            if (gameObjectValue.GetComponent<T>() is T self)
            {
                return self;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelfValue && child.GetComponentInChildren<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue)
            {
                return;
            }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            else
            {
                Runtime.roots.Remove(go);
            }
            parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!go.isAsset)
            {
                Runtime.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (was != go.activeInHierarchy)
            {
                Runtime.ActiveChanged(go, !was);
            }
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentValue?.children;
            if (list == null)
            {
                return;
            }
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    (this as MonoBehaviour)?.Refresh();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal int order;
        internal bool awoken, started, onEnabled;

        // Calls OnEnable / OnDisable when the active-and-enabled state changes.
        internal void Refresh()
        {
            bool want = awoken && !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;
            if (want != onEnabled)
            {
                onEnabled = want;
                Runtime.Call(this, want ? "OnEnable" : "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Runtime.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Runtime.Invoke(this, methodName, time);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;           // what the routine yielded last
        internal float remaining;       // for WaitForSeconds
        internal int frame;             // frame of the last step
        internal bool done;
    }
}
