/*
 * Wraps the JSON list under "apl" and returns the first placement whose position equals the given
 * text, scanning in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class AdvertisePropertyHolder{

	[JsonProperty("apl")]
	private List<AdvertiseProperty> adPropertyHolder = new List<AdvertiseProperty>();
	
	public List<AdvertiseProperty> getPropertyHolder (){
		return adPropertyHolder;
	}
	
	public AdvertiseProperty getAdvertiseProperty(string propertyType){
		for(int i=0;i<adPropertyHolder.Count;i++){
			AdvertiseProperty p = adPropertyHolder[i];
			if(p.getAdvertisePosition().Equals(propertyType))
				return p;
		}
		// Reached when nothing matches, including on an empty list.
		return null;
	}
	
}
