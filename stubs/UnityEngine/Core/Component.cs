// Stand-in for Unity's Component (UnityEngine): a part attached to a GameObject; its name is the GameObject's.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedTo;
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public GameObject gameObject
        {
            get { return attachedTo; }
        }

        public Transform transform
        {
            get { return attachedTo?.transform; }
        }

        public override string name
        {
            get { return attachedTo != null ? attachedTo.name : base.name; }
            set
            {
                if (attachedTo != null)
                {
                    attachedTo.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return attachedTo.tag; }
            set { attachedTo.tag = value; }
        }

        // Behaviours answer their `enabled`; other components are always enabled.
        internal virtual bool EnabledFlag
        {
            get { return true; }
        }

        public bool CompareTag(string tag)
        {
            return attachedTo.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return attachedTo.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return attachedTo.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return attachedTo.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return attachedTo.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return attachedTo.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return attachedTo.GetComponentInParent<T>(includeInactive);
        }
    }
}
