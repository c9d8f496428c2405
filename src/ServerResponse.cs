/*
 * Carries the outcome of one server request, serialized under single-letter JSON keys. It holds a
 * success flag, a ResponseMessage code, a data string, an extra string and a client request id.
 * Constructors that take only a flag set the code to OK when the flag is true. Those that take
 * only a code derive the flag as code == OK, and those that take both store them as given. The
 * updates list is private and has no JsonProperty, so Newtonsoft.Json leaves it out.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class ServerResponse
{
 
	[JsonProperty("i")]
	private long ClientRequestId;
	
	[JsonProperty("s")]
    private bool success;
	
	[JsonProperty("m")]
	private ResponseMessage message;
	
	[JsonProperty("d")]
	private string data;
	
	[JsonProperty("x")]
    private string exData;
	
	private List<int> updates;
	
	public ServerResponse(){
		
	}
	
	/// <summary>
	/// When false, message keeps the enum's default value rather than a chosen failure code.
	/// </summary>
	public ServerResponse(bool success){
		this.success = success;
        if(success){
			message = ResponseMessage.OK;
		}
	}
	
	public ServerResponse(bool success,  ResponseMessage message){
        this.success = success;
        this.message = message;
	}
	
	public ServerResponse(bool success, ResponseMessage message, string data){
        this.success = success;
        this.message = message;
        this.data = data;
	}

	public ServerResponse(bool success, string data){
        this.success = success;
        this.data = data;
        if (success)
        {
            message = ResponseMessage.OK;
        }
	}

	public ServerResponse(ResponseMessage message){
		this.message = message;
		success = (message == ResponseMessage.OK);
	}
	
	/// <summary>
	/// Used by EResponseMessage.createResponse. data receives the exception's text, or "0" when it
	/// has none.
	/// </summary>
	public ServerResponse(EResponseMessage eResponseMessage){
		this.message = eResponseMessage.getResponseMessage();
		success = (this.message == ResponseMessage.OK);
        data = eResponseMessage.getMessage();
	}
	
	public ServerResponse(ResponseMessage message, string data){
        this.message = message;
        this.data = data;
        success = (this.message == ResponseMessage.OK);
	}
	
	public ServerResponse(bool success, string data, string exData){
		this.success = success;
        this.data = data;
        this.exData = exData;
        if (success)
        {
            message = ResponseMessage.OK;
        }
	}
	
	public bool isSuccess(){
		return success;
	}
	
	public void setSuccess(bool success){
		this.success = success;
	}
	
 
	 public ResponseMessage getMessage(){
		return message;
	}
	 
	public void setMessage(ResponseMessage failedMessage){
		this.message = failedMessage;
	}
	 
	public String getData(){
		return data;
	}
	 
	public void setData(String data){
		this.data = data;
	}
	 
	public List<int> getUpdates(){ 
		return updates; 
	} 
	 
	public void setUpdates(List<int> updates){
		this.updates = updates;
	}

	public string getExData(){
        return exData;
    }

    public void setExData(string exData){
        this.exData = exData;
    }

    public long getClientRequestId(){
        return ClientRequestId;
    }

    public void setClientRequestId(long clientRequestId){
        ClientRequestId = clientRequestId;
    }
}
