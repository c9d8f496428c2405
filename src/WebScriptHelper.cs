/*
 * Looks up the ad script for one of the type codes I, B, T, L or R in an AdvertisePropertyHolder
 * and runs it in the hosting browser page through Application.ExternalEval.
 */
using System;
using UnityEngine;

public class WebScriptHelper
{
	public WebScriptHelper ()
	{
	}

	public void injectAd(AdvertisePropertyHolder advertisePropertyHolder,String adType){

		String script = null;

		// Any other code, or a code with no stored property, leaves script null, and then nothing
		// is evaluated. adType itself must not be null, because Equals is called on it.
		if (adType.Equals("I")) {
			if (advertisePropertyHolder.getAdvertiseProperty("I") != null) {
				script = advertisePropertyHolder.getAdvertiseProperty("I").getAdvertiseScript();
			}
		} else if (adType.Equals("B")) {
			if (advertisePropertyHolder.getAdvertiseProperty("B") != null) {
				script = advertisePropertyHolder
						.getAdvertiseProperty("B").getAdvertiseScript();
			} 			
		} else if (adType.Equals("T")) {
			if (advertisePropertyHolder.getAdvertiseProperty("T") != null) {
				script = advertisePropertyHolder
						.getAdvertiseProperty("T").getAdvertiseScript();
			} 
		} else if (adType.Equals("L")) {
			if (advertisePropertyHolder.getAdvertiseProperty("L") != null) {
				script = advertisePropertyHolder
						.getAdvertiseProperty("L").getAdvertiseScript();
			} 
		} else if (adType.Equals("R")) {
			if (advertisePropertyHolder.getAdvertiseProperty("R") != null) {
				script = advertisePropertyHolder
						.getAdvertiseProperty("R").getAdvertiseScript();
			} 
		}

		if (script != null) {
			Application.ExternalEval (script);
		}
	}
}
