/*
 * Wraps Facebook SDK calls used by the game: it posts feed stories through FB.Feed and reads the
 * signed-in user's profile through FB.API. Every call is asynchronous, so results reach GameData
 * only inside the delegates, after the SDK answers. Each success that changes GameData is
 * persisted with SaveGameData.
 */
using Facebook;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class FaceBookOperations {

	public FaceBookOperations () {

	}

	public void recommendFacebook(){
		
		string url = "https://play.google.com/store/apps/details?id=com.lanlevo.ktm2";

		// Only an error-free response grants the reward: it marks the recommendation done, adds
		// 5000 to EarnedCredit, then saves so the credit survives a restart.
		FacebookDelegate callback = delegate(FBResult response) {

			if (response.Error == null) {
				GameData.isFacebookRecommend =true;
				GameData.EarnedCredit+=5000;
				GameData.SaveGameData();
			}

			return;
		};

		FB.Feed (
			"",
			url,
			"Kids The Menace",
			"LanleVo",
			"Brand new runner game",
			"http://203.0.113.10:81/images/ktm2_256.png",
			"",
			"",
			"",
			"",
			new Dictionary<string, string[] > (),
			callback
		);
	}
	
	public void shareScore(int score){

		string url = "https://play.google.com/store/apps/details?id=com.lanlevo.highwayracersvscops";
		
		FacebookDelegate callback = delegate(FBResult response) {

			if (response.Error == null) {
			}
			
			return;
		};
		
		FB.Feed (
			"",
			url,
			"Highway Racer",
			GameData.meName+" got new high score",
			"score :"+score,
			"https://lh3.ggpht.com/dobj2PUKDXq0h-OBty18zqnk23pPrn7p1KeSt8-E6Pr6T4wLjd2rEcnaZVyAUuBS45L8=w300",
			"",
			"",
			"",
			"",
			new Dictionary<string, string[] > (),
			callback
		);
		// The event is tracked right after the feed dialog is requested, before the callback
		// reports whether the post went through.
		GameData.trackEvent("facebook", "share", "", 1);
	}

	public void shareBeatedScore(string friendName){
	}

	public void getMeData(){		
		Debug.Log ("Try to get me data");

		FB.API ("/me?fields=picture,name,id", Facebook.HttpMethod.GET, delegate(FBResult response) {
		
			Debug.Log(response.Text);
			// A failed request keeps the stored user.
			if (response.Error != null) {
				return;
			}
			// The parsed id and name overwrite the stored user in GameData, and shareScore later
			// reads that name for its caption.
			JSONNode node = JSON.Parse(response.Text);			
			GameData.meId = node["id"];
			GameData.meName =   node["name"];
			string meUrl  =   node["picture"]["data"]["url"];
			GameData.SaveGameData();
			
			Debug.Log("USERID :"+GameData.meId);
			
		}, null);
	}

	public void getFriendsScoreList(){

	}

	public void getRequestList(){

	}
}
