/*
 * Every frame, shows this object only while GameController.GameParametersSetup is false and hides
 * it once setup completes.
 */
using UnityEngine;

public class CanvasStartupErrors : MonoBehaviour
{
    void Start()
    {
        if (transform != null && transform.gameObject != null)
        {
            transform.gameObject.SetActive(GameController.GameParametersSetup == false);
        }
    }
    void Update()
    {
        if (transform != null && transform.gameObject != null)
        {
            transform.gameObject.SetActive(GameController.GameParametersSetup == false);
        }
    }
}
