// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current system and the selected object; changing the
// selection sends OnDeselect to the old object's handlers and OnSelect to the new one's.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private GameObject m_LastSelected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(system => system == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        [Obsolete("lastSelectedGameObject is no longer supported")]
        public GameObject lastSelectedGameObject
        {
            get { return m_LastSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected)
            {
                return;
            }
            m_SelectionGuard = true;
            GameObject previous = m_CurrentSelected;
            if (previous != null)
            {
                foreach (Component component in previous.GetComponents<Component>())
                {
                    (component as IDeselectHandler)?.OnDeselect(pointer);
                }
            }
            m_LastSelected = previous;
            m_CurrentSelected = selected;
            if (selected != null)
            {
                foreach (Component component in selected.GetComponents<Component>())
                {
                    (component as ISelectHandler)?.OnSelect(pointer);
                }
            }
            m_SelectionGuard = false;
        }

        private void OnEnable()
        {
            s_Systems.Add(this);
        }

        private void OnDisable()
        {
            s_Systems.Remove(this);
        }
    }
}
