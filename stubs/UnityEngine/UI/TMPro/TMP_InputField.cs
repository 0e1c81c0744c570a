// Stand-in for TextMesh Pro's TMP_InputField (TMPro): text (a change raises onValueChanged); a click or selection
// focuses it, Return while focused or DeactivateInputField (also on deselect) ends the edit, raising onEndEdit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;
        private bool m_Focused;
        private int m_CaretPosition;

        public SubmitEvent onEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
                onValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused
        {
            get { return m_Focused; }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                m_Focused = true;
            }
        }

        public void DeactivateInputField()
        {
            if (!m_Focused)
            {
                return;
            }
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        private void OnDisable()
        {
            m_Focused = false;
        }

        private void Update()
        {
            if (m_Focused && Input.GetKeyDown(KeyCode.Return))
            {
                DeactivateInputField();
            }
        }
    }
}
