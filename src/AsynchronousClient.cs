using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Each request runs on its own background thread. The events hand each step's completion from the
/// socket callbacks back to that thread.
/// </summary>
public class AsynchronousClient {
    private const int port = 5017;

	/// <summary>
	/// These events and response are static, so every request thread shares them.
	/// </summary>
	static ManualResetEvent connectDone = new ManualResetEvent(false);
	static ManualResetEvent sendDone = new ManualResetEvent(false);
	static ManualResetEvent receiveDone = new ManualResetEvent(false);
	static String response = String.Empty;
	
	/// <summary>
	/// Returns at once, and the result is applied on the worker thread. obj must be a
	/// ClientRequest, otherwise the cast throws and the exception is only logged.
	/// </summary>
	public static void sendData(object obj){
		Thread thread = new Thread (StartClient);
		thread.Start (obj);
	}
	
	// One request at a time: the events and the reply are shared, so each request starts them unset and empty; a
	// second request would otherwise pass every wait at once, or apply the first reply again.
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	static void StartClient(object data) {
		connectDone.Reset();
		sendDone.Reset();
		receiveDone.Reset();
		response = String.Empty;
		Socket client = null;
		// Connect to a remote device.
		try {
			IPAddress ipAddress = IPAddress.Parse (GameData.AD_SERVER_ADDRESS);
			IPEndPoint remoteEP = new IPEndPoint(ipAddress,port);
			// Create a TCP/IP socket.
			client = new Socket(AddressFamily.InterNetwork, 
			                           SocketType.Stream, ProtocolType.Tcp );
			
			// Connect to the remote endpoint.
			client.BeginConnect( remoteEP, 
			                    new AsyncCallback(ConnectCallback), client);
			connectDone.WaitOne();
			
			// Send the request to the remote device.
			String requestData = JsonConvert.SerializeObject((ClientRequest)data);
			
			Send(client,requestData);
			sendDone.WaitOne();
			
			// Receive the response from the remote device.
			Receive(client);
			// Completes only after the server closes its side, because the reply has no length
			// prefix.
			receiveDone.WaitOne();
			
			// Write the response to the console.
			Debug.Log(response);
			ServerResponse serverResponse = JsonConvert.DeserializeObject<ServerResponse>(response);
			// Both commands read their payload from the data field of the ServerResponse wrapper.
			if(((ClientRequest)data).getCommand()==RequestCommand.LOAD_AD_CONFIG){
				GameData.serverAdConfig = JsonConvert.DeserializeObject<AdvertiseConfig>(serverResponse.getData());
				if(GameData.serverAdConfig != null){
					GameData.currentAdConfig =  GameData.serverAdConfig;
					// Only hidden interstitial advertisers are removed here. Unlike ADListener, no
					// Android flags are sent.
					GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().
						RemoveAll(x => x.getDisplayStatus().Equals(false));
				}
			}else if(((ClientRequest)data).getCommand() == RequestCommand.ADVERTISE_CODE){
				AdvertiseProperty property = JsonConvert.DeserializeObject<AdvertiseProperty>(serverResponse.getData());
				Debug.Log(property.getAdvertiseName());
				Debug.Log(property.getAdvertiseId());
				Debug.Log(property.getAdvertiseHeight());
			}
			// Release the socket.
			client.Shutdown(SocketShutdown.Both);
			client.Close();
		} 
		catch (Exception e) {
			Debug.Log(e.ToString());
			if (client != null) {
				client.Close();
			}
		}
	}

	
	static void ConnectCallback(IAsyncResult ar) {
		try {
			// Retrieve the socket from the state object.
			Socket client = (Socket) ar.AsyncState;
			
			// Complete the connection.
			client.EndConnect(ar);
			
			Debug.Log("Socket connected to " +  client.RemoteEndPoint.ToString() );            
			// Signal that the connection has been made.
			connectDone.Set();
		}
		catch (Exception e) {
			Debug.Log(e.ToString() );
			// The request thread goes on, fails on the unconnected socket and closes it.
			connectDone.Set();
		}
	}
	
	/// <summary>
	/// Reads into state.buffer StateObject.BufferSize bytes at a time. ReceiveCallback starts the
	/// next read until the server sends zero bytes.
	/// </summary>
	static void Receive(Socket client) {
		try {
			// Create the state object.
			StateObject state = new StateObject();
			state.workSocket = client;
			
			// Begin receiving the data from the remote device.
			client.BeginReceive( state.buffer, 0, StateObject.BufferSize, 0,
			                    new AsyncCallback(ReceiveCallback), state);
		}
		catch (Exception e) {
			Debug.Log(e.ToString() );
			receiveDone.Set();
		}    
	}
	
	static void ReceiveCallback( IAsyncResult ar ) {
		try {
			// Retrieve the state object and the client socket 
			// from the asynchronous state object.
			StateObject state = (StateObject) ar.AsyncState;
			Socket client = state.workSocket;
			
			// Read data from the remote device.
			int bytesRead = client.EndReceive(ar);
			
			if (bytesRead > 0) {
				state.sb.Append(Encoding.UTF8.GetString(state.buffer,0,bytesRead));
				// Get the rest of the data.
				client.BeginReceive(state.buffer,0,StateObject.BufferSize,0,
				                    new AsyncCallback(ReceiveCallback), state);
			}
			else {
				// All the data has arrived; put it in response.
				if (state.sb.Length > 1) {
					response = state.sb.ToString();
				}
				// Signal that all bytes have been received.
				receiveDone.Set();
			}
		}
		catch (Exception e) {
			Debug.Log(e.ToString());
			// No reply: the request thread finds the response empty.
			receiveDone.Set();
		}
	}
	   
	
	private static void Send(Socket client, String data) {
		// Convert the string data to byte data using UTF8 encoding.
		byte[] byteData = Encoding.UTF8.GetBytes(data);
		// Begin sending the data to the remote device.
		client.BeginSend(byteData, 0, byteData.Length, 0,
		                 new AsyncCallback(SendCallback), client);
	}
	
	private static void SendCallback(IAsyncResult ar) {
		try {
			// Retrieve the socket from the state object.
			Socket client = (Socket) ar.AsyncState;
			// Complete sending the data to the remote device.
			int bytesSent = client.EndSend(ar);
			// Signal that all bytes have been sent.
			sendDone.Set();
		} catch (Exception e) {
			Debug.Log(e.ToString());
			sendDone.Set();
		}
	}
    
   
}
