using UnityEngine;
using UnityEngine.Networking;

// On each FakePlayer: what one device does in the match is sent to the other through the local
// player's copy, the client's as commands to the host and the host's as RPCs to the client.
public class InterfaceDatas : NetworkBehaviour
{
    public void CallCmdUpdate()
    {
        SendCommand("CmdUpdate");
    }

    [Command]
    public void CmdUpdate()
    {
    }

    public void CallCmdUpdate2()
    {
        SendCommand("CmdUpdate2");
    }

    [Command]
    public void CmdUpdate2()
    {
    }

    public void CallCmdmessage(int m1, int jj)
    {
        SendCommand("Cmdmessage", m1, jj);
    }

    [Command]
    public void Cmdmessage(int m1, int jj)
    {
    }

    public void CallCmdmessage2(int m1, int jj)
    {
        SendCommand("Cmdmessage2", m1, jj);
    }

    [Command]
    public void Cmdmessage2(int m1, int jj)
    {
    }

    public void CallCmdplayer2toss()
    {
        SendCommand("Cmdplayer2toss");
    }

    [Command]
    public void Cmdplayer2toss()
    {
    }

    public void CallCmdplayer2serve()
    {
        SendCommand("Cmdplayer2serve");
    }

    [Command]
    public void Cmdplayer2serve()
    {
    }

    public void CallCmdplayer2serve5()
    {
        SendCommand("Cmdplayer2serve5");
    }

    [Command]
    public void Cmdplayer2serve5()
    {
    }

    public void CallCmdplayer2serve6()
    {
        SendCommand("Cmdplayer2serve6");
    }

    [Command]
    public void Cmdplayer2serve6()
    {
    }

    public void CallCmdplayer2serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendCommand("Cmdplayer2serve7", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [Command]
    public void Cmdplayer2serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
    }

    public void CallCmdtest()
    {
        SendCommand("Cmdtest");
    }

    [Command]
    public void Cmdtest()
    {
    }

    public void CallCmdplayer2return()
    {
        SendCommand("Cmdplayer2return");
    }

    [Command]
    public void Cmdplayer2return()
    {
    }

    public void CallCmdplayer2return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendCommand("Cmdplayer2return2", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [Command]
    public void Cmdplayer2return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
    }

    public void CallCmdwin1()
    {
        SendCommand("Cmdwin1");
    }

    [Command]
    public void Cmdwin1()
    {
    }

    public void CallCmdwin3()
    {
        SendCommand("Cmdwin3");
    }

    [Command]
    public void Cmdwin3()
    {
    }

    public void CallCmdwin4()
    {
        SendCommand("Cmdwin4");
    }

    [Command]
    public void Cmdwin4()
    {
    }

    public void CallCmdmatchreadyclient()
    {
        SendCommand("Cmdmatchreadyclient");
    }

    [Command]
    public void Cmdmatchreadyclient()
    {
    }

    public void CallRpcplayer1toss()
    {
        SendRPC("Rpcplayer1toss");
    }

    [ClientRpc]
    public void Rpcplayer1toss()
    {
    }

    public void CallRpcplayer1serve()
    {
        SendRPC("Rpcplayer1serve");
    }

    [ClientRpc]
    public void Rpcplayer1serve()
    {
    }

    public void CallRpcplayer1serve5()
    {
        SendRPC("Rpcplayer1serve5");
    }

    [ClientRpc]
    public void Rpcplayer1serve5()
    {
    }

    public void CallRpcplayer1serve6()
    {
        SendRPC("Rpcplayer1serve6");
    }

    [ClientRpc]
    public void Rpcplayer1serve6()
    {
    }

    public void CallRpcplayer1serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendRPC("Rpcplayer1serve7", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [ClientRpc]
    public void Rpcplayer1serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
    }

    public void CallRpcplayer1return()
    {
        SendRPC("Rpcplayer1return");
    }

    [ClientRpc]
    public void Rpcplayer1return()
    {
    }

    public void CallRpcplayer1return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendRPC("Rpcplayer1return2", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [ClientRpc]
    public void Rpcplayer1return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
    }

    public void CallRpcwin1()
    {
        SendRPC("Rpcwin1");
    }

    [ClientRpc]
    public void Rpcwin1()
    {
    }

    public void CallRpcwin3()
    {
        SendRPC("Rpcwin3");
    }

    [ClientRpc]
    public void Rpcwin3()
    {
    }

    public void CallRpcwin4()
    {
        SendRPC("Rpcwin4");
    }

    [ClientRpc]
    public void Rpcwin4()
    {
    }
}
