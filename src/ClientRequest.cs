/*
 * Request sent to the ad server as JSON with short keys. The command is written by its enum name
 * through StringEnumConverter, not as a number.
 */
using System.Net.Sockets;
using Newtonsoft.Json;

public class ClientRequest{
	
	[JsonProperty("c")]
	[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	private RequestCommand command;
	[JsonProperty("pck")]
	private string packageName;
	[JsonProperty("curl")]
	private string clientUrl;
	[JsonProperty("vc")]
	private int versionCode=9;
	
	/// <summary>
	/// This is the only constructor, so the caller always provides the version code and the field
	/// default is replaced.
	/// </summary>
	public ClientRequest(int versionCode){
		this.versionCode = versionCode;
	}
	
	public RequestCommand getCommand (){
		return command;
	}
	
	public void setCommand (RequestCommand command){
		this.command = command;
	}
	
	public string getPackageName (){
		return packageName;
	}
	
	public void setPackageName (string packageName){
		this.packageName = packageName;
	}
	
	public int getVersionCode (){
		return versionCode;
	}
	
	public void setVersionCode (int versionCode){
		this.versionCode = versionCode;
	}
	
	public string getClientUrl (){
		return clientUrl;
	}
	
	public void setClientUrl (string clientUrl){
		this.clientUrl = clientUrl;
	}
	
}
