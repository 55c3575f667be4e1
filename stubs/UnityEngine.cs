// A stand-in for the Unity engine, which is not here: only what this project, its example and
// its tests call. There is no frame loop: the caller sends "Update" to an object as each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// The copy keeps the original name, while Unity appends (Clone) to it.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name);
            copy.activeSelf = original.activeSelf;
            copy.transform.position = original.transform.position;
            foreach (Component component in original.components)
            {
                copy.Attach((Component)component.MemberwiseClone());
            }
            return copy;
        }

        /// <summary>
        /// This takes effect at once here, while Unity waits until the end of the frame; a
        /// destroyed GameObject is only deactivated, and it then tests false.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component) component.gameObject.components.Remove(component);
            else ((GameObject)obj).SetActive(false);
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
        }

        public bool activeSelf { get; internal set; } = true;

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                foreach (Component component in components.ToArray())
                {
                    component.Call(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        /// <summary>
        /// Awake and OnEnable run only if the object is active now. A later SetActive(true) calls
        /// only OnEnable, whereas Unity runs a pending Awake on first activation, so components
        /// added to the inactive quest never get Awake here.
        /// </summary>
        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (activeSelf)
            {
                component.Call("Awake");
                component.Call("OnEnable");
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the method, private ones too, on each enabled component of an active object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                if (activeSelf && (!(component is Behaviour behaviour) || behaviour.enabled)) component.Call(methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            T found = GetComponent<T>();
            if (found == null && transform.parent != null) found = transform.parent.GetComponentInParent<T>();
            return found;
        }

        internal void Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// This is a fixed field here; in Unity it follows the transform's rotation.
        /// </summary>
        public Vector3 right = new Vector3(1, 0, 0);
        public Transform parent;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude
        {
            get { return MathF.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            // A zero vector gives NaN components here, while Unity returns the zero vector when
            // the magnitude is near zero.
            get { return this * (1 / magnitude); }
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

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            if (toTarget.magnitude <= maxDistanceDelta) return target;
            return current + toTarget.normalized * maxDistanceDelta;
        }

        public override string ToString()
        {
            return $"({x:F1}, {y:F1}, {z:F1})";
        }
    }

    public struct Ray
    {
        Vector3 origin;
        Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public static class Random
    {
        public static int Range(int minInclusive, int maxExclusive)
        {
            return System.Random.Shared.Next(minInclusive, maxExclusive);
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.02 here, while Unity measures each frame, so AICharacter.Follow moves
        /// exactly 0.02 times speed per call.
        /// </summary>
        public static float deltaTime = 0.02f;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0, T1>
    {
        Action<T0, T1> calls;

        public void AddListener(Action<T0, T1> call)
        {
            calls += call;
        }

        public void RemoveListener(Action<T0, T1> call)
        {
            calls -= call;
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            calls?.Invoke(arg0, arg1);
        }
    }
}
