/*
 * Exception that carries a ResponseMessage code and an optional text. createResponse wraps it in a
 * ServerResponse, whose constructor copies the code and the text.
 */
using System;

public class EResponseMessage : Exception
{
	private static long serialVersionUID = -209751616836564988L;
	
	private ResponseMessage responseMessage;
	private String message;
	
	public EResponseMessage(ResponseMessage responseMessage)
	{
		this.responseMessage = responseMessage;
	}
	
	public EResponseMessage(ResponseMessage responseMessage,string message)
	{
        this.responseMessage = responseMessage;
        this.message = message;
    }

    public ResponseMessage getResponseMessage(){
		return responseMessage;
	}
	
	public void setResponseMessage(ResponseMessage responseMessage){
		this.responseMessage = responseMessage;
	}
	
	/// <summary>
	/// Returns the string "0" whenever no text is stored, including after setMessage(null), so
	/// callers never get null here.
	/// </summary>
	public String getMessage(){
        if (message != null)
        {
            return message;
        }
        return "0";
    }
	
	public void setMessage(string message){
		this.message = message;
	}
	
	public ServerResponse createResponse(){
		return new ServerResponse(this);
	}
}
