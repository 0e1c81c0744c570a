// Stand-in for Unity's Selectable (UnityEngine.UI): interactable flag, selection through the EventSystem, and automatic
// navigation (FindSelectableOnUp/Down pick the nearest active interactable Selectable in that direction on screen).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Animator animator
        {
            get { return GetComponent<Animator>(); }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            else
            {
                OnSelect(null);
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        public Selectable FindSelectableOnUp()
        {
            return FindSelectable(transform.rotation * Vector3.up);
        }

        public Selectable FindSelectableOnDown()
        {
            return FindSelectable(transform.rotation * Vector3.down);
        }

        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 from = transform.position;
            float maxScore = float.NegativeInfinity;
            Selectable best = null;
            foreach (Selectable candidate in FindObjectsOfType<Selectable>())
            {
                if (candidate == this || !candidate.IsActive() || !candidate.IsInteractable())
                {
                    continue;
                }
                Vector3 offset = candidate.transform.position - from;
                float dot = Vector3.Dot(dir, offset);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / offset.sqrMagnitude;
                if (score > maxScore)
                {
                    maxScore = score;
                    best = candidate;
                }
            }
            return best;
        }
    }
}
