/*
 * JSON model whose "adverts" array is deserialized into a list of advertise items, which can be
 * looked up by their advertise type.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

//JSON MODEL
public class AdvertiseConfig  {
	
	//diagram model
	[JsonProperty("adverts")]
	private List<AdvertiseItem> advertiseItems = new List<AdvertiseItem>();
	
	public AdvertiseConfig()
	{
		
	}

	public AdvertiseConfig(List<AdvertiseItem> advertiseItems)
	{
		this.advertiseItems = advertiseItems;
	}
	
	public List<AdvertiseItem> getAdvertiseItems()
	{
		return advertiseItems;
	}

	public AdvertiseItem getAdvertiseItemByType(string type)
	{
		// Returns the first item whose type is exactly equal to the argument, or null when none
		// matches.
		return getAdvertiseItems().Find (item => item.getAdvertiseType().Equals (type));
	}
	
	public void setAdvertiseItems(List<AdvertiseItem> advertiseItems)
	{
		this.advertiseItems = advertiseItems;
	}
}
