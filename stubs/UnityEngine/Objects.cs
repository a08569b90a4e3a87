// Stand-in for the Unity engine, not the engine: objects, components and behaviours as the scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        // A component goes by its object's name.
        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { objectName = value; }
        }

        // A destroyed object compares equal to null, as the scripts expect.
        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Copy(original, parent, original.name + "(Clone)");
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            // The flag is ignored, so true also keeps the original's local position under the
            // parent, where Unity keeps the world position.
            return Instantiate(original, parent);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Instantiate(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, string name)
        {
            var copy = new GameObject(name);
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            var from = original.transform;
            copy.transform.SetParentKeepingLocal(parent);
            copy.transform.localPosition = from.localPosition;
            copy.transform.rotation = from.rotation;
            copy.transform.localScale = from.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                copy.components.Add(component.CloneFor(copy));
            }
            foreach (var child in from.children.ToList())
            {
                Copy(child.gameObject, copy.transform, child.gameObject.name);
            }
            return copy;
        }

        // Takes effect at the end of the frame, children included.
        public static void Destroy(GameObject obj)
        {
            Engine.dying.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live().Select(c => c as T).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>()
                .Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.GetComponentsInChildren<T>()))
                .ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;
        internal bool enabledNow;
        internal bool started;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal Component CloneFor(GameObject owner)
        {
            // A shallow copy: fields pointing into the original's hierarchy still point there, and
            // list fields are shared. Unity's Instantiate repoints such references to the copy and
            // gives it its own lists.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = copy.enabledNow = copy.started = false;
            return copy;
        }
    }

    // Positions are kept relative to the parent; rotation and scale are the object's own.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var keep = position;
                SetParentKeepingLocal(value);
                position = keep;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void SetParentKeepingLocal(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Schedule(this, methodName, time, repeatRate);
        }

        public void StartCoroutine(string methodName)
        {
            Engine.StartRoutine(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Does nothing here: AddComponent adds no required component, which Unity adds
        /// automatically.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
