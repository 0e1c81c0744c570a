using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipDisplay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject Tooltip;

    public GameObject SourceObject;
    public bool TrackObject;
    public Vector3 TrackObjectOffset;

    private void Awake()
    {
        Tooltip.SetActive(false);
    }

    private void Start()
    {
       
    }

    private void Update()
    {

        if (TrackObject && SourceObject != null)
        {
            PositionTooltip();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tooltip.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tooltip.SetActive(false);
    }

    private void PositionTooltip()
    {
        //default is to be directly over the object
        //  btw directly over tooltip is the text specified b/c of the object order in heirarchy
        Tooltip.transform.position = SourceObject.transform.position + TrackObjectOffset;
    }

}
