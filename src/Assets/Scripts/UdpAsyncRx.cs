/*
 * Receives UDP datagrams on a thread-pool thread and queues each one, as ASCII text, on a shared
 * list. Construction starts the loop at once, and it runs until StopWork is set or a receive
 * throws. Readers must lock Messages while reading or removing entries.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Assets.Scripts;

namespace Assets.Scripts
{
    public class UdpAsyncRx
    {
        protected UdpClient ClientUDP;

        public ObjectControlCommand latestPosCmd;



        public bool StopWork { get; set; } = false;
  
        public List<string> Messages = new List<string>(); 

        public UdpAsyncRx(UdpClient clientUDP)
        {
            StopWork = false;
            ClientUDP = clientUDP;       
            ThreadPool.QueueUserWorkItem(new WaitCallback(UdpRxThreadHandler));
        }

        public void UdpRxThreadHandler(System.Object stateInfo)
        {
            Debug.Log("**** UdpAsyncRx START: ");
            // StopWork is checked only between datagrams, so setting it does not end a Receive
            // that is already blocked. Closing the socket makes Receive throw, which ends the loop
            // through the catch.
            while (!StopWork)
            {
                try
                {
                    IPEndPoint e = new IPEndPoint(IPAddress.Any, 0);
                    Byte[] data = ClientUDP.Receive(ref e);

           
                    // With ASCII decoding, bytes above 127 become '?'.
                    string strData = Encoding.ASCII.GetString(data);

                    Debug.Log("UDP from " + e.ToString() + " is " + strData);

                    lock (Messages)
                        Messages.Add(strData);

                }
                catch (Exception e)
                {
                    Debug.Log("**** UdpAsyncRx failed: " + e);
                    break;
                }
            }
            Debug.Log("**** UdpAsyncRx EXIT: ");
        }
    }
}
