/*
 * Holds a Facebook friend's id, name, picture URL and score. The picture is loaded from a PNG
 * cached under the persistent data path when one exists, and from the URL otherwise. A static
 * helper writes that cache file, and FbRequest is a plain record of a request between two users.
 */
using UnityEngine;
using System.IO;

public class FbFriend
{
	public string id;		
	public string name;
	public string pic;

	public string score;
	
	public WWW picWWW;
	public Texture picTexture;
	
	public FbFriend()
	{
		
	}
	
	public FbFriend(string _id)
	{
		id = _id;
	}
	
	/// <summary>
	/// Starts loading the picture right away, so id and pic must be set before loadPic is called.
	/// </summary>
	public FbFriend(string _id,string _name,string _pic,string _score)
	{
		id = _id;
		name = _name;
		pic = _pic;
		score = _score;
		loadPic();
	}
	
	public void loadPic()
	{
		string filepath = Application.persistentDataPath + "/" + id + ".png";
		// The cache file is named after the friend's id, which is the same name saveTextureToDisk
		// writes.
		if (File.Exists(filepath)){
			picWWW = new WWW("file://" + filepath);
		}
		else{
			picWWW = new WWW(pic);	
		}		
	}
	
	public static void saveTextureToDisk(Texture2D texture,string fId)
	{	
		string filepath = Application.persistentDataPath + "/" + fId + ".png";

		// Writes only when no cached file exists, so a later picture for the same id never
		// replaces it.
		if(!File.Exists(filepath))
		{		
			byte [] textureBytes	= texture.EncodeToPNG();
			// Create File
			FileStream stream		= File.Open(filepath, FileMode.Create);
			BinaryWriter writer		= new BinaryWriter(stream);
			writer.Write(textureBytes);
			stream.Close();	
		}
	}
	
}

public class FbRequest{
	public string requestId;
	public string fromId;
	public string fromName;
	public string toId;
	public string toName;
	public string message;
	public int characterIndex;
	public int requestType;
	public FbRequest()
	{
		
	}
	
	/// <summary>
	/// The parameters list the recipient before the sender, unlike the order of the fields.
	/// </summary>
	public FbRequest(string requestId,string toId,string toName,string fromId,string fromName,string message,int characterIndex,int requestType){
		this.requestId = requestId;
		this.fromId = fromId;
		this.fromName = fromName;
		this.toId = toId;
		this.toName = toName;
		this.message = message;
		this.characterIndex = characterIndex;
		this.requestType = requestType;
	}
}
