/*
 * JSON model for one kind of advertisement: its type, whether it is shown, a display pattern, the
 * advertisers to choose from and the in-house details. Newtonsoft.Json fills the private fields
 * through their JsonProperty keys, and the getters and setters give other code access to them; the
 * advertiser list can also be searched by name.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

//JSON MODEL
public class AdvertiseItem  {

	//diagram model
	[JsonProperty("advertise_type")]
	private string advertiseType;

	[JsonProperty("display_status")]
	private bool displayStatus;

	[JsonProperty("display_pattern")]
	private string displayPattern;

	/// <summary>
	/// Starts as an empty list, so a JSON document without an "advertisers" key still leaves a list
	/// rather than null.
	/// </summary>
	[JsonProperty("advertisers")]
	private List<AdvertiserItem> advertiserItems = new List<AdvertiserItem>();
	
	[JsonProperty("inhouse_detail")]
	private List<InHouseItemDetail> inhouseDetailList = new List<InHouseItemDetail>();
	
	public AdvertiseItem()
	{

	}

	/// <summary>
	/// Leaves the display pattern null and the in-house details as an empty list; each longer
	/// overload sets one more of these fields.
	/// </summary>
	public AdvertiseItem(string advertiseType, bool displayStatus, List<AdvertiserItem> advertiserItems)
	{
		this.advertiseType = advertiseType;
		this.displayStatus = displayStatus;
		this.advertiserItems = advertiserItems;
	}

	public AdvertiseItem(string advertiseType, bool displayStatus, List<AdvertiserItem> advertiserItems,string displayPattern)
	{
		this.advertiseType = advertiseType;
		this.displayStatus = displayStatus;
		this.advertiserItems = advertiserItems;
		this.displayPattern = displayPattern;
	}
	
	public AdvertiseItem(string advertiseType, bool displayStatus, List<AdvertiserItem> advertiserItems,string displayPattern,List<InHouseItemDetail> inhouseDetailList)
	{
		this.advertiseType = advertiseType;
		this.displayStatus = displayStatus;
		this.advertiserItems = advertiserItems;
		this.displayPattern = displayPattern;
		this.inhouseDetailList = inhouseDetailList;
	}

	public string getDisplayPattern()
	{
		return displayPattern;
	}
	
	public void setDisplayPattern(string displayPattern)
	{
		this.displayPattern = displayPattern;
	}

	public string getAdvertiseType()
	{
		return advertiseType;
	}

	public void setAdvertiseType(string advertiseType)
	{
		this.advertiseType = advertiseType;
	}

	public bool getDisplayStatus()
	{
		return displayStatus;
	}
	
	public List<InHouseItemDetail> getInHouseDetailList()
	{
		return inhouseDetailList;
	}
	
	public void setInhouseList(List<InHouseItemDetail> inHouseItemDetail)
	{
		this.inhouseDetailList = inHouseItemDetail;
	}

	public void setDisplayStatus(bool displayStatus)
	{
		this.displayStatus = displayStatus;
	}

	public List<AdvertiserItem> getAdvertiserItems()
	{
		return advertiserItems;
	}

	public void setAdvertiserItems(List<AdvertiserItem> advertiserItems)
	{
		this.advertiserItems = advertiserItems;
	}

	public AdvertiserItem getAdvertiserByName(string name)
	{
		// Returns the first advertiser whose name is exactly equal to the argument, or null if
		// none matches.
		return getAdvertiserItems ().Find (x => x.getName ().Equals (name));
	}
}
