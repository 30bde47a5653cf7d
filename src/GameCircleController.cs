/*
 * Starts the GameCircle service only when the current store is Amazon and otherwise destroys its
 * own GameObject. Start subscribes to the ready and not-ready events before calling init, and
 * OnDestroy removes both handlers. A not-ready report with one of five listed failure codes
 * destroys the GameObject, while any other code is only logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCircleController : MonoBehaviour
{
    static Dictionary<string, int> cd;
   
    void Start () {

        // CurrentStore is compared with the enum member's name as a string, so it must hold
        // exactly that name.
        if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
        {

            GameCircleManager.serviceReadyEvent += ServiceReadyHandler;
            GameCircleManager.serviceNotReadyEvent += ServiceNotReadyHandler;
            Debug.Log("Initializing GameCircle");
            GameCircle.init(false, false, true, false);
        }
        else
            Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        GameCircleManager.serviceReadyEvent -= ServiceReadyHandler;
        GameCircleManager.serviceNotReadyEvent -= ServiceNotReadyHandler;
    }

    void ServiceReadyHandler()
    {

        Debug.Log("ServiceReadyHandler receive");
    }

    void ServiceNotReadyHandler(string param)
    {

        Debug.Log("GameCircleController ServiceNotReadyHandler receive " + param);

        switch (param)
        {
            //The service failed on initialization
            case "CANNOT_AUTHORIZE":
            case "CANNOT_BIND":
            case "NOT_AUTHENTICATED":
            case "NOT_AUTHORIZED":
            case "SERVICE_NOT_OPTED_IN":

                Destroy(this.gameObject);
                break;
        }

    }

    void SyncFailHandler(string err)
    {

        Debug.Log("SyncFailHandler receive " + err);
    }

    void NewGameDataHandler()
    {

        Debug.Log("NewGameDataHandler receive");
    }

    void OnGUI2()
    {
        float y = 5f;
        float x = 5f;
        float w = 320f;
        float h = 50f;
        float lh = h + 10f;
        x = Screen.width - w - 5;
        y = 5f;
        // The button sits 5 pixels from the right edge, and y += lh moves it from 5 down to 65.
        if (GUI.Button(new Rect(x, y += lh, w, h), "Show Achievements Overlay"))
        {
            GameCircle.showAchievementsOverlay();
        }
    }
}
