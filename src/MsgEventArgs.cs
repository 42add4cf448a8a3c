/*
 * Event arguments carrying a single message string that can also be changed after construction.
 */
using System;
using UnityEngine;

public class MsgEventArgs : EventArgs
{
    public MsgEventArgs(string msg){
        this.Msg = msg;
    }

    public string Msg{get;set;}
}
