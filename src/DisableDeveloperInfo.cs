using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;

public class DisableDeveloperInfo : MonoBehaviour
{
    /// <summary>
    /// List of Developer Info to disable when not in developer state.
    /// 
    /// List should end in the debug console gameObject.
    /// </summary>
    [SerializeField] private GameObject[] StuffToDisable;
    public GameObject DebugConsole;

    //If true sets debug console and info active. Mainly for server control.
    //Player control should be done within this script.
    public bool DisplayDebugInfo;
    private bool AdminLoggedIn;

    void Start()
    {
        Debug.Log($"{Time.fixedTime} DisableDeveloperInfo start");
        //this keeps the debug console on from other scene inits
        if (PersistentData.IngameDebugConsole == null)
        {
            PersistentData.IngameDebugConsole = DebugConsole;
        }

        StuffToDisable[StuffToDisable.Length - 1] = PersistentData.IngameDebugConsole;
        AdminLoggedIn = PersistentData.IsPlayerAdmin; // an admin already logged in: the persistent flag manages the display

        ToggleStuffToDisable(DisplayDebugInfo || PersistentData.DebugInfoDisplayed);
    }

    void Update()
    {
        //Have to press ALT + ` to turn Debug stuff on and off
        if (PersistentData.IsPlayerAdmin && InputHandler.AltKeyPressed() &&
            Input.GetKeyDown(KeyCode.BackQuote))
        {
            PersistentData.DebugInfoDisplayed = !PersistentData.DebugInfoDisplayed;
            Debug.LogWarning($"{Time.fixedTime} Toggled DebugInforDisplayed to " +
                $"{PersistentData.DebugInfoDisplayed}");
            ToggleStuffToDisable(PersistentData.DebugInfoDisplayed);
        }

        //Turns on Debug stuff if admin logs in peristentData bool will then manage
        if (!DisplayDebugInfo && PersistentData.IsPlayerAdmin && !AdminLoggedIn)
        {
            Debug.Log($"{Time.fixedTime} ** DisableDeveloperInfo Admin Logged in! ");
            AdminLoggedIn = true;
            PersistentData.DebugInfoDisplayed = true;
            ToggleStuffToDisable(PersistentData.DebugInfoDisplayed);
        }
    }
    void ToggleStuffToDisable(bool state)
    {
        DisplayDebugInfo = state;
        for (int i = 0; i < StuffToDisable.Length; i++)
        {
            if (StuffToDisable[i] != null)
            {
                StuffToDisable[i].SetActive(state);
            }
        }
    }

}
