/*
 * Shows three consecutive selection boxes from SelectionBoxes at the three BoxPositions slots, and
 * slides that window one step at a time from the arrow buttons. ShiftLeft and ShiftRight move the
 * shared CurrentLeftBox index. PositionBoxes then redraws the window, and EnableArrows disables
 * whichever arrow would push it past either end.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignedInCarousel : MonoBehaviour
{
    public GameObject[] SelectionBoxes;
    public Transform[] BoxPositions;
    /// <summary>
    /// Index of the box in the leftmost slot. It stays between 0 and SelectionBoxes.Length - 3 only
    /// because EnableArrows disables the arrow that would leave that range.
    /// </summary>
    int CurrentLeftBox;

    public GameObject LeftButton;
    public GameObject RightButton;
    public GameObject LeftButtonGlow;
    public GameObject RightButtonGlow;

    // Start is called before the first frame update
    void Start()
    {
        CurrentLeftBox = 0;
        LeftButton.GetComponent<Button>().interactable = false;
        LeftButtonGlow.SetActive(false);

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShiftRight()
    {
        CurrentLeftBox++;
        PositionBoxes();
        EnableArrows();
    }

    public void ShiftLeft()
    {
        CurrentLeftBox--;
        PositionBoxes();
        EnableArrows();
    }

    void PositionBoxes()
    {
        foreach (GameObject box in SelectionBoxes)
        {
            box.SetActive(false);
        }

        // For example, with 5 boxes and CurrentLeftBox 2, boxes 2, 3 and 4 are shown, so at least
        // three boxes are needed.
        SelectionBoxes[CurrentLeftBox].SetActive(true);
        SelectionBoxes[CurrentLeftBox + 1].SetActive(true);
        SelectionBoxes[CurrentLeftBox + 2].SetActive(true);
        SelectionBoxes[CurrentLeftBox].transform.position = BoxPositions[0].position;
        SelectionBoxes[CurrentLeftBox + 1].transform.position = BoxPositions[1].position;
        SelectionBoxes[CurrentLeftBox + 2].transform.position = BoxPositions[2].position;
    }

    void EnableArrows()
    {
        if (CurrentLeftBox == 0)
        {
            LeftButton.GetComponent<Button>().interactable = false;
            LeftButtonGlow.SetActive(false);
        }
        else
        {
            LeftButton.GetComponent<Button>().interactable = true;
            LeftButtonGlow.SetActive(true);
        }

        if (CurrentLeftBox == (SelectionBoxes.Length - 3))
        {
            RightButton.GetComponent<Button>().interactable = false;
            RightButtonGlow.SetActive(false);
        }
        else
        {
            RightButton.GetComponent<Button>().interactable = true;
            RightButtonGlow.SetActive(true);
        }
    }
}
