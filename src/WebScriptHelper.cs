using System;
using UnityEngine;

public class WebScriptHelper
{
	public WebScriptHelper ()
	{
	}

	public void injectAd(AdvertisePropertyHolder advertisePropertyHolder,String adType){

		String localTaskName = null;

		if (adType.Equals("I")) {
			if (advertisePropertyHolder.getAdvertiseProperty("I") != null) {
				String script1 = advertisePropertyHolder.getAdvertiseProperty("I").getAdvertiseScript();
				localTaskName = script1;
			}
		} else if (adType.Equals("B")) {
			if (advertisePropertyHolder.getAdvertiseProperty("B") != null) {
				String script1 = advertisePropertyHolder
						.getAdvertiseProperty("B").getAdvertiseScript();
				localTaskName = script1;
			} 			
		} else if (adType.Equals("T")) {
			if (advertisePropertyHolder.getAdvertiseProperty("T") != null) {
				String script1 = advertisePropertyHolder
						.getAdvertiseProperty("T").getAdvertiseScript();
				localTaskName = script1;
			} 
		} else if (adType.Equals("L")) {
			if (advertisePropertyHolder.getAdvertiseProperty("L") != null) {
				String script1 = advertisePropertyHolder
						.getAdvertiseProperty("L").getAdvertiseScript();
				localTaskName = script1;
			} 
		} else if (adType.Equals("R")) {
			if (advertisePropertyHolder.getAdvertiseProperty("R") != null) {
				String script1 = advertisePropertyHolder
						.getAdvertiseProperty("R").getAdvertiseScript();
				localTaskName = script1;
			} 
		}

		if (localTaskName != null) {
			Application.ExternalEval (localTaskName);
		}
	}
}
