/*
 * Cycles a text component's colour through a list, blending each colour into the next over
 * TimeToFade seconds. It drives a legacy UI Text if one is attached, otherwise a TextMeshPro text.
 * If no colour array is set, Awake fills in red, magenta and green.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FlashingText : MonoBehaviour
{
    public float TimeToFade = 3;
    public Color[] ColorsToFlashBetween;
    Text myText;
    TMP_Text myTextMesh;
    float colorTimer;
    int currentColor;

    private void Awake()
    {
        if (ColorsToFlashBetween == null)
        {
            ColorsToFlashBetween = new Color[3];
            ColorsToFlashBetween[0] = Color.red;
            ColorsToFlashBetween[1] = Color.magenta;
            ColorsToFlashBetween[2] = Color.green;
        }

        myText = GetComponent<Text>();
        //if null try mesh text
        if (myText == null)
        {
            myTextMesh = GetComponent<TMP_Text>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        colorTimer += Time.deltaTime;
        // Once the timer reaches TimeToFade the index advances and wraps to 0 past the last
        // colour, and no colour is written on that frame.
        if (colorTimer >= TimeToFade)
        {
            colorTimer = 0;
            currentColor++;
            if (currentColor >= ColorsToFlashBetween.Length)
            {
                currentColor = 0;
            }
        }
        else
        {
            // The blend target wraps too, so the last colour fades back into the first.
            int nextColor = currentColor + 1;
            if (nextColor >= ColorsToFlashBetween.Length)
            {
                nextColor = 0;
            }

            if (myText == null)
            {
                // Example: TimeToFade 3 and a timer of 1.5 give the colour halfway between the
                // current and next entries.
                myTextMesh.color = Color.Lerp(ColorsToFlashBetween[currentColor], ColorsToFlashBetween[nextColor], colorTimer / TimeToFade);
            }
            else
            {
                myText.color = Color.Lerp(ColorsToFlashBetween[currentColor], ColorsToFlashBetween[nextColor], colorTimer / TimeToFade);
            }
        }
    }
}
