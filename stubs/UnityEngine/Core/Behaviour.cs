// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled and disabled (OnEnable/OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    PlayerLoop.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal override bool EnabledFlag
        {
            get { return enabledValue; }
        }

        internal void CopyEnabled(Behaviour from)
        {
            enabledValue = from.enabledValue;
        }
    }
}
