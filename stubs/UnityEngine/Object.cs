// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, written from the scripts' calls and Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;

        internal bool destroyed;

        public virtual string name { get { return this.objectName; } set { this.objectName = value; } }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>Clones a prefab GameObject, its children and its components into the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = Engine.Clone((GameObject)original, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.destroyed;
            var bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : false; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            this.tag = "Untagged";
            this.activeSelf = true;
            this.Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public string tag { get; set; }

        public Transform transform { get { return (Transform)this.components[0]; } }

        public bool activeSelf { get; internal set; }

        public bool activeInHierarchy
        {
            get { return this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene
        {
            get { return !this.destroyed && !this.transform.Root.gameObject.isPrefab; }
        }

        /// <summary>Finds an active object in the scene by name.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.InScene && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (value == this.activeSelf)
            {
                return;
            }

            var affected = this.transform.Descendants().Where(t => t.gameObject.activeInHierarchy == !value).ToList();
            this.activeSelf = value;
            foreach (var component in affected.SelectMany(t => t.gameObject.components))
            {
                if (value)
                {
                    Engine.Wake(component);
                }
                else if (component is Behaviour behaviour && behaviour.enabled)
                {
                    Engine.Send(component, "OnDisable");
                }
            }
        }

        public T GetComponent<T>()
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return this.components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = this.Attach(type);
            Engine.Wake(component);
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            this.components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return this.owner; } }

        public Transform transform { get { return this.owner.transform; } }

        public string tag { get { return this.owner.tag; } set { this.owner.tag = value; } }

        public override string name { get { return this.owner.name; } set { this.owner.name = value; } }

        public T GetComponent<T>()
        {
            return this.owner.GetComponent<T>();
        }

        /// <summary>Finds a component by its type's name.</summary>
        public Component GetComponent(string type)
        {
            return this.owner.components.FirstOrDefault(c => c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return this.owner.GetComponents<T>();
        }

        /// <summary>This object's and its descendants' components, active objects only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return this.transform.Descendants()
                .Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>())
                .ToArray();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        /// <summary>Enabling or disabling an awake behaviour calls its OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return this.isEnabled; }
            set
            {
                if (value == this.isEnabled)
                {
                    return;
                }

                this.isEnabled = value;
                if (this.awoken && this.gameObject.activeInHierarchy)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private Vector3 local;
        private Quaternion localRot = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return this.local; } set { this.local = value; } }

        public Quaternion localRotation { get { return this.localRot; } set { this.localRot = value; } }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        internal Vector3 LossyScale
        {
            get
            {
                var own = this.localScale;
                if (this.parentTransform == null)
                {
                    return own;
                }

                var p = this.parentTransform.LossyScale;
                return new Vector3(p.x * own.x, p.y * own.y, p.z * own.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (this.parentTransform == null)
                {
                    return this.local;
                }

                var s = this.parentTransform.LossyScale;
                return this.parentTransform.position + this.parentTransform.rotation * new Vector3(s.x * local.x, s.y * local.y, s.z * local.z);
            }
            set
            {
                if (this.parentTransform == null)
                {
                    this.local = value;
                    return;
                }

                var s = this.parentTransform.LossyScale;
                var v = Quaternion.Inverse(this.parentTransform.rotation) * (value - this.parentTransform.position);
                this.local = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return this.parentTransform == null ? this.localRot : this.parentTransform.rotation * this.localRot; }
            set { this.localRot = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return this.rotation * Vector3.forward; } }
        public Vector3 up { get { return this.rotation * Vector3.up; } }
        public Vector3 right { get { return this.rotation * Vector3.right; } }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return this.parentTransform; }
            set
            {
                var worldPosition = this.position;
                var worldRotation = this.rotation;
                if (this.parentTransform != null)
                {
                    this.parentTransform.children.Remove(this);
                }

                this.parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }

                this.position = worldPosition;
                this.rotation = worldRotation;
            }
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            this.position += this.rotation * translation;
        }

        internal Transform Root { get { return this.parentTransform == null ? this : this.parentTransform.Root; } }

        internal IEnumerable<Transform> Descendants()
        {
            return new[] { this }.Concat(this.children.SelectMany(c => c.Descendants()));
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
