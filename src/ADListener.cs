/*
 * Receives an ad configuration as a JSON string, stores its data payload in PlayerPrefs under
 * "ad_config", and makes the parsed config current in GameData. It then tells the Android activity
 * whether to disable AdMob interstitials and banners. Awake keeps the component across scene
 * loads.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ADListener : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Awake(){
		DontDestroyOnLoad (transform.gameObject);
	}
	
	public void updateCurrentAdConfig(string config){
		// A null or empty string changes nothing: no prefs write, no config swap and no Android
		// call.
		if (config != null && !config.Equals(string.Empty)) {
			ServerResponse response = JsonConvert.DeserializeObject<ServerResponse>(config);
			if(response.getData() !=null){
				PlayerPrefs.SetString("ad_config",response.getData());
				PlayerPrefs.Save();
				Debug.Log("loaded from disk changed");
				GameData.serverAdConfig = JsonConvert.DeserializeObject<AdvertiseConfig>(response.getData());
				if(GameData.serverAdConfig != null){
					GameData.currentAdConfig =  GameData.serverAdConfig;
					// Interstitials get "false" only when this item exists, is shown, and has a
					// shown ADMob advertiser; every other case sends "true".
					AdvertiseItem ai = GameData.currentAdConfig.getAdvertiseItemByType("Interstail");
					if(ai != null && ai.getDisplayStatus()){
						if(ai.getAdvertiserByName("ADMob") != null && ai.getAdvertiserByName("ADMob").getDisplayStatus()){
							Debug.Log("disableinterfalse");
							GameData.CallAndroidMethodCurrentActivity("setADMobInterstailDisable","false");
						}
						else{
							Debug.Log("disableintertrue");
							GameData.CallAndroidMethodCurrentActivity("setADMobInterstailDisable","true");
						}
					}
					else{
						GameData.CallAndroidMethodCurrentActivity("setADMobInterstailDisable","true");
					}
					if(ai != null){
						// Hidden advertisers are dropped from the interstitial item only after the
						// AdMob decision above has been made.
						ai.getAdvertiserItems().RemoveAll(x => x.getDisplayStatus().Equals(false));
					}
					// Banners follow the same rule, but no advertisers are removed from them.
					AdvertiseItem bi = GameData.currentAdConfig.getAdvertiseItemByType("Banner");
					if(bi != null && bi.getDisplayStatus()){
						if(bi.getAdvertiserByName("ADMob") != null && bi.getAdvertiserByName("ADMob").getDisplayStatus()){
							GameData.CallAndroidMethodCurrentActivity("setADMobBannerDisable","false");
						}
						else{
							GameData.CallAndroidMethodCurrentActivity("setADMobBannerDisable","true");
						}
					}
					else{
						GameData.CallAndroidMethodCurrentActivity("setADMobBannerDisable","true");
					}
				}
			}
		}
		
	}
}
