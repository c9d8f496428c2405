/*
 * Picks one advertiser at random, each with a chance in proportion to its display percentage, and
 * returns null when the walk finds no index. Both methods use the same cumulative-weight walk; the
 * second one first removes advertisers with a given name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdHelper : MonoBehaviour
{
	public static AdvertiserItem getWeightedRandomAd(List<AdvertiserItem> ads)
	{
		// The weights are summed so that the random draw can be scaled to the range from 0 up to
		// the total; for example, weights 20, 30 and 50 give 100.
		double totalWeight = 0;
		foreach (AdvertiserItem req in ads)
		{
			totalWeight += req.getDisplayPercentage();
		}
		
		int randomIndex = -1;
		System.Random random = new System.Random();
		double randomWeightValue = random.NextDouble() * totalWeight;
		Debug.Log ("ads count:" + ads.Count);
		Debug.Log ("random:" + randomWeightValue);
		Debug.Log ("total weight:" + totalWeight);
		
		// Subtracts each weight in list order until the remainder is zero or less; with weights
		// 20, 30 and 50 and a draw of 45, 45-20=25 and then 25-30=-5, so index 1 is chosen.
		for (int i = 0; i < ads.Count; i++) {
			randomWeightValue-= ads [i].getDisplayPercentage ();
			
			if (randomWeightValue <= 0)
			{
				randomIndex = i;
				break;
			}
		}

		Debug.Log ("random index:" + randomIndex);
		// An empty list or a total of 0 picks no ad: there is none to show.
		if (randomIndex == -1)
		{
			return null;
		}
		AdvertiserItem item = ads [randomIndex];
		return item;
	}
	
	public static AdvertiserItem getWeightedRandomAdWithExclude(List<AdvertiserItem> ads,string exclude)
	{
		// Removes the matches from the caller's own list, so they stay removed after the call; the
		// name comparison is case-sensitive.
		ads.RemoveAll (x => x.getName ().Equals (exclude));

		double totalWeight = 0;
		foreach (AdvertiserItem req in ads)
		{
			totalWeight += req.getDisplayPercentage();
		}

		int randomIndex = -1;
		System.Random random = new System.Random();
		double randomWeightValue = random.NextDouble() * totalWeight;
		Debug.Log ("ads count:" + ads.Count);
		Debug.Log ("random:" + randomWeightValue);
		Debug.Log ("total weight:" + totalWeight);
		
		for (int i = 0; i < ads.Count; i++) {
			randomWeightValue-= ads [i].getDisplayPercentage ();
			
			if (randomWeightValue <= 0)
			{
				randomIndex = i;
				break;
			}
		}
		
		Debug.Log ("random index:" + randomIndex);
		if (randomIndex == -1)
		{
			return null;
		}
		AdvertiserItem item = ads [randomIndex];
		return item;
	}
}
