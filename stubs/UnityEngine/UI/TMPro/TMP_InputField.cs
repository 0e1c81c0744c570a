// Stand-in for TextMesh Pro's TMP_InputField (TMPro): the legacy InputField's text, events and editing (built on it
// here so both share them), plus a caret; a click also focuses it, and Return while focused ends the edit.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : InputField, IPointerClickHandler
    {
        private int m_CaretPosition;

        public override string text
        {
            get { return base.text; }
            set
            {
                base.text = value;
                m_CaretPosition = Mathf.Min(m_CaretPosition, base.text.Length);
            }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, text.Length); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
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
