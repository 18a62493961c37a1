using UnityEngine;
using UnityEngine.Networking;

// The scene's network object: each player's Ready, kept on the host and synced to the client.
public class Datas : NetworkBehaviour
{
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
}
