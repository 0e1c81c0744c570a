// Stand-in for Unity's Button (UnityEngine.UI): onClick; the host's Click() selects it and invokes onClick when the
// button is active, enabled and interactable.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public bool Click()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            Select();
            m_OnClick.Invoke();
            return true;
        }
    }
}
