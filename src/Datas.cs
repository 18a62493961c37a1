using UnityEngine;
using UnityEngine.Networking;

// The scene's network object: each player's Ready, kept on the host and synced to the client.
// Once both are set, each device's scene controller starts the match, once.
public class Datas : NetworkBehaviour
{
    bool started;

    [SyncVar]
    public bool matchreadyserver;
    [SyncVar]
    public bool matchreadyclient;

    public bool Networkmatchreadyserver
    {
        get { return matchreadyserver; }
        set { SetSyncVar("matchreadyserver", value); }
    }

    public bool Networkmatchreadyclient
    {
        get { return matchreadyclient; }
        set { SetSyncVar("matchreadyclient", value); }
    }

    void Update()
    {
        if (matchreadyserver && matchreadyclient && !started)
        {
            started = true;
            FindObjectOfType<SceneControllerOnlineFinal>().ready();
        }
    }
}
