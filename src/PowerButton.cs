/*
 * Toggles a tooltip, hidden at start, moving it last among siblings so it draws on top.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class PowerButton : MonoBehaviour
{
	public GameObject toolTip;
	void Start()
	{
		toolTip.SetActive(false);
	}

	public void EnableToolTip(bool on)
	{
		toolTip.transform.SetAsLastSibling();
		toolTip.SetActive(on);

	}
}
