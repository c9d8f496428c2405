using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class SynchronousSocketClient {

	/// <summary>
	/// Blocks the caller's thread until the reply is read and returns it. Only argument-null and socket
	/// errors are caught here, and give null; other exceptions reach the caller.
	/// </summary>
	public static string Connect (ClientRequest clientRequest){
		Socket sender = null;
		try{
			//Flash socket policy file connection
			Security.PrefetchSocketPolicy("localhost", 843);
			IPAddress ipAddress = IPAddress.Parse (GameData.AD_SERVER_ADDRESS);
			// Connect the socket to the remote endpoint. Catch any errors.
			IPEndPoint remoteEP = new IPEndPoint(ipAddress,5017);
			// Create a TCP/IP socket.
			sender = new Socket(AddressFamily.InterNetwork, 
			                           SocketType.Stream, ProtocolType.Tcp );
			sender.Connect(remoteEP);
			Debug.Log("before sending...");
			// The length is counted in UTF-8 bytes, the same encoding used for msg.
			int count = Encoding.UTF8.GetByteCount(JsonConvert.SerializeObject(clientRequest));
			// send the clientrequest
			byte[] msg = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(clientRequest));
			byte[] bytes = BitConverter.GetBytes(count);
			// The 4-byte length goes before the body, in the machine byte order of BitConverter, as the reply's does.
			sender.Send(bytes);
			sender.Send(msg);


			Debug.Log("before reading...");
			
			// get the length of the data waiting for us
			// read x bytes into an array
			byte[] receivedData = new byte[4];
			sender.Receive(receivedData);
			int length = BitConverter.ToInt32(receivedData,0);
			MemoryStream clientData = new MemoryStream();
			byte[] chunk = new byte[1024];
			// Each read asks only for the bytes still missing. If the server closes early, the
			// loop stops and response is shorter.
			while (clientData.Length < length) {
				int toRead = (int)Math.Min(chunk.Length, length - clientData.Length);
				int read = sender.Receive(chunk, 0, toRead, SocketFlags.None);
				if (read <= 0) {
					break;
				}
				clientData.Write(chunk, 0, read);
			}
			
			// read the bytes into a string and then pass the string off to be decoded
			string response = Encoding.UTF8.GetString(clientData.ToArray());
			Debug.Log("Client received: " + response);
			sender.Close();
			return response;
		}catch(ArgumentNullException ane)
		{
			Debug.Log (string.Format("ArgumentNullException: {0}", ane));
		}
		catch(SocketException se) {
			Debug.Log (string.Format("SocketException: {0}", se));
		}
		finally {
			if (sender != null) {
				sender.Close();
			}
		}
		return null;
	}
	
	/// <summary>
	/// Unlike Connect, this sends UTF-16 text with no length and reads a single reply of up to 1024
	/// bytes as ASCII.
	/// </summary>
	static void StartClient(object clientRequest) {
		// Data buffer for incoming data.
		byte[] bytes = new byte[1024];
		try {
			IPAddress ipAddress = IPAddress.Parse (GameData.AD_SERVER_ADDRESS);
			IPEndPoint remoteEP = new IPEndPoint(ipAddress,5017);
			// Create a TCP/IP socket.
			Socket sender = new Socket(AddressFamily.InterNetwork, 
			                           SocketType.Stream, ProtocolType.Tcp );
			
			// Connect the socket to the remote endpoint. Catch any errors.
			try {
				sender.Connect(remoteEP);
				
				Debug.Log("Socket connected to " +sender.RemoteEndPoint.ToString());
				
				// Encode the data string into a byte array.
				Debug.Log(JsonConvert.SerializeObject((ClientRequest)clientRequest));
				byte[] msg = Encoding.Unicode.GetBytes(
					JsonConvert.SerializeObject((ClientRequest)clientRequest));
				
				// Send the data through the socket.
				int bytesSent = sender.Send(msg);
				
				// Receive the response from the remote device.
				int bytesRec = sender.Receive(bytes);
				Debug.Log("Echoed test = "+
				          Encoding.ASCII.GetString(bytes,0,bytesRec));
				
				// Release the socket.
				sender.Shutdown(SocketShutdown.Both);
				sender.Close();
				
			} catch (ArgumentNullException ane) {
				Debug.Log("ArgumentNullException : "+ane.ToString());
			} catch (SocketException se) {
				Debug.Log("SocketException : "+se.ToString());
			} catch (Exception e) {
				Debug.Log("Unexpected exception : " + e.ToString());
			} finally {
				sender.Close();
			}
			
		} catch (Exception ae) {
			Debug.Log( ae.ToString());
		}
	}

}
