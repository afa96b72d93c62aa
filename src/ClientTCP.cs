using UnityEngine;

using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using Ionic.Zlib;



public class ClientTCP
{
	NetState st;
	/// <summary>
	/// This receive buffer is shared by every ClientTCP instance.
	/// </summary>
	static byte[] buff = new byte[8192];

	public Socket s;
	int port;
	public int curLen;
	public MemoryStream ms = new MemoryStream();
	/// <summary>
	/// packetLen only holds the size of the last fragment received, not the size of a full packet.
	/// </summary>
	public int packetLen = -1;

	public void setupTCPClient(string ip, int port)
	{
	   if (NetworkSettings.useIPV6Hack())
		{
			this.port = port;

			// Only IPv6 enabled devices supports this.
			// This allows the game to use on both IPv4 and IPv6.
			s = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				//Android IOS with ipv6
				s.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, 0);
				Debug.Log("TCP - SetSocketOption");
			}
			catch
			{
				// SetsockOpt is not supported on Mac and Linux.
				// IPv6 is enabled on those platforms by default.
				Debug.Log("setupTCPClient: Failed to unset IPv6Only. Linux and Mac have this option off by default.");
			}
   
			// With a non-blocking socket, Connect throws while the connection is still in
			// progress. updateTCP finishes the connect by polling.
			s.Blocking = false;

			st = NetState.Connecting;

			try
			{
				IPAddress serverIpAddress = IPAddress.Parse(ip);
		  		IPAddress ipv6ServerIpAddress = NetExtensions.MapToIPv6(serverIpAddress);

				s.Connect(new IPEndPoint(ipv6ServerIpAddress, port));
				Debug.Log("TCP - CONNECTING");
			}
			catch (Exception e)
			{
				Debug.Log("TCP - CONNECTING EXCEPTION " + e.Message + ", " + e.ToString() + ", " + e.Source + ", " + e.StackTrace + ", " + e.Source);
			}
		}
		else
		{
			this.port = port;

			// Default case: plain IPv4 connection.
			s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			s.Blocking = false;

			st = NetState.Connecting;

			try
			{
				s.Connect(new IPEndPoint(IPAddress.Parse(ip), port));
			}
			catch (Exception)
			{
				// Do not worry, this will never delay on 'nice' networks.
			}     
		}
	}

	public void closeTCPClient()
	{
		// Has this one already been closed/unset?
		if (s == null) return;

		s.Close();
		s = null;
	}

	/// <summary>
	/// Reads at most 8192 bytes each call; anything left over waits for the next update.
	/// </summary>
	public void receivePackets()
	{
		int avail = s.Available;

		if (avail > 0)
		{
			Core.DebugLog("TCP - DATA RECEIVED ");

			int receivedLen = s.Receive(buff);
					
			onDataReceived(buff, receivedLen);




		}
	}

	public virtual void onDataReady()
	{
	}

	public virtual void onDataReceived(byte[] data, int len)
	{
		packetLen = len;

		Core.DebugLog("Fragment size - "+len+" cur ofs "+curLen+" packet size "+packetLen);

		// The data is appended to ms before onDataReady, so subclasses see everything buffered so
		// far.
		curLen += len;	
		ms.Write(data, 0, len);
	
		onDataReady();



	}

	public virtual void onConnected()
	{
	}

	public virtual void onError()
	{
	}

	public void updateTCP()
	{
		if (st == NetState.Ready)
		{
			receivePackets();
		}
		else if (st == NetState.Connecting)
		{
			// Poll waits 1 microsecond, so this barely blocks the frame. The socket becoming
			// writable, or in error (some systems show a failed connect only so), means the
			// connect finished, either way.
			bool connectFinished = s.Poll(1, SelectMode.SelectWrite) || s.Poll(1, SelectMode.SelectError);

			if (connectFinished == true)
			{
				if (s.Connected == true)
				{
					Core.DebugLog("TCP - CONNECTED ");
					st = NetState.Ready;
					onConnected();

		
				}
				else
				{

					Core.DebugLog("TCP - failed (port "+port+")");
					st = NetState.ConnectionFailed;
					onError();
				}
			}
			else
			{
				Core.DebugLog("TCP - NOT ready ");
			}
		}
	}
}
