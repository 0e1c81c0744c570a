using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabHandler : MonoBehaviour
{
    public GameObject ContentObject;
    public string TitleOfTab = "Example";
    public Text TitleObject;

    // Use this for initialization
    void Start()
    {
        bool tabIsOn = GetComponent<Toggle>().isOn;
        ContentObject.SetActive(tabIsOn);
        if (tabIsOn)
        {
            if (TitleObject != null)
            {
                TitleObject.text = TitleOfTab;
            }
        }

        //Set Button size equal to content
        transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = this.GetComponent<RectTransform>().sizeDelta;
    }


    public void OnToggleState(bool on)
    {
        ContentObject.SetActive(on); //just set the content panel active, no need to bother with tab button's ui display changes
        if (on)
        {
            if(TitleObject != null)
            {
                TitleObject.text = TitleOfTab;
            }
        }
    }
}
