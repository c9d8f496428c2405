/*
 * Holds one ad placement's name, id, position, width, height and script, mapped to short JSON
 * keys. The fields are private, so the JsonProperty attributes are what let Json.NET read and
 * write them. Other code reaches the values through the get and set pairs.
 */
using UnityEngine;
using Newtonsoft.Json;

public class AdvertiseProperty{

	[JsonProperty("an")]
	private string AdvertiseName;
	[JsonProperty("ac")]
	private string AdvertiseId;
	[JsonProperty("ap")]
	private string AdvertisePosition;
	[JsonProperty("aw")]
	private int AdvertiseWidth;
	[JsonProperty("ah")]
	private int AdvertiseHeight;
	[JsonProperty("as")]
	private string AdvertiseScript;

	public string getAdvertiseScript (){
		return AdvertiseScript;
	}
	
	public void setAdvertiseScript (string advertiseScript){
		AdvertiseScript = advertiseScript;
	}
	
	public string getAdvertiseName (){
		return AdvertiseName;
	}
	
	public void setAdvertiseName (string advertiseName){
		AdvertiseName = advertiseName;
	}

	public string getAdvertiseId (){
		return AdvertiseId;
	}
	
	public void setAdvertiseId (string advertiseId){
		AdvertiseId = advertiseId;
	}

	/// <summary>
	/// AdvertisePropertyHolder.getAdvertiseProperty compares its argument against this value to
	/// pick a placement.
	/// </summary>
	public string getAdvertisePosition (){
		return AdvertisePosition;
	}
	
	public void setAdvertisePosition (string advertisePosition){
		AdvertisePosition = advertisePosition;
	}

	public int getAdvertiseWidth (){
		return AdvertiseWidth;
	}
	
	public void setAdvertiseWidth (int advertiseWidth){
		AdvertiseWidth = advertiseWidth;
	}

	public int getAdvertiseHeight (){
		return AdvertiseHeight;
	}
	
	public void setAdvertiseHeight (int advertiseHeight){
		AdvertiseHeight = advertiseHeight;
	}
	
}
