/*
 * Drives the Facebook login flow through a lazily created shared instance. Init either starts
 * FB.Init or, once the SDK is ready or a user is logged in, goes straight to requesting publish
 * permissions. Every login path ends in WritePermissionCallback or a /me/permissions query, and
 * all of them funnel into writePermissionsOperations, which stores GameData.isFacebookEnabled.
 * OnFirstLogin fires only on the change from disabled to enabled.
 */
using Facebook;
using UnityEngine;

public class FacebookHelper {
	
	private static FacebookHelper facebookHelper;
	public delegate void FacebookInitAction();
	public static event  FacebookInitAction OnFirstLogin;
	
	private FaceBookOperations fbOps     = new FaceBookOperations();
	
	public  FacebookHelper(){
	}
	
	public static  FacebookHelper getInstance() {
		if (facebookHelper == null) {
			facebookHelper = new FacebookHelper ();
		}
		return facebookHelper;
	}
	/// <summary>
	/// Static, so once initialization has completed, any later Init call, even through another
	/// instance, skips FB.Init.
	/// </summary>
	private static bool isFbInit = false;
	public  void Init() {
		if (isFbInit || FB.IsLoggedIn) {
			getWritePermissions();
		}else{
			FB.Init(OnInitComplete,OnHideUnity);
		}
	}

	private void writePermissionsOperations(bool res){

		if(res){
			if(!GameData.isFacebookEnabled){				
				GameData.isFacebookEnabled = true;
				GameData.SaveGameData();
				if(OnFirstLogin!=null){
					OnFirstLogin();
				}
			}
		}else{
			// A failure always clears and saves the flag, even when it was already false.
			GameData.isFacebookEnabled = false;
			GameData.SaveGameData();
		}
	}
	
	private  void OnHideUnity(bool isGameShown) {
		Debug.Log("Is game showing? " + isGameShown);
	}

	private  void OnInitComplete() {
		isFbInit = true;
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);		
		
		if(FB.IsLoggedIn){
			fbOps.getMeData();
			FB.API("/me/permissions", HttpMethod.GET, delegate(FBResult response) { 
				// The permissions response is checked as raw text: any occurrence of
				// public_profile counts as granted. Otherwise the session is dropped and a fresh
				// login is requested.
				if(response.Text.Contains("public_profile")){
					//It's ok to share
					writePermissionsOperations(true);
				}else{
					//Need to re login
					FB.Logout();
					FB.Login("public_profile", WritePermissionCallback);
				}
			}, null);
		}else{
			FB.Login("public_profile", WritePermissionCallback);
		}
	}
	
	public void getWritePermissions(){
		if(FB.IsLoggedIn){
			
			FB.API("/me/permissions", HttpMethod.GET, delegate(FBResult response) { 
				// Here publish_actions is required, so a session that has only public_profile is
				// logged out and asked again for both permissions.
				if(response.Text.Contains("publish_actions")){
					//It's ok to share
					writePermissionsOperations(true);
				}else{
					//Need to re login
					FB.Logout();
					FB.Login("public_profile,publish_actions", WritePermissionCallback);
				}
			}, null);
		}else{
			FB.Login("public_profile,publish_actions", WritePermissionCallback);
		}
	}
	
	private  void WritePermissionCallback(FBResult res)
    {
        Debug.Log("WritePermissionCallback res:" + res.Text + " err:" + res.Error);
        if (res.Error == null)
        {
            if (FB.IsLoggedIn)
            {
				FB.API("/me/permissions", HttpMethod.GET, delegate(FBResult response) {
					Debug.Log("responsive:"+response.Text);
					if(response.Text.Contains("public_profile")){
						//It's ok to share
						writePermissionsOperations(true);
					}else{
						writePermissionsOperations(false);
					}
				}, null);
				 
					// getMeData starts right after the permissions query without waiting for its
					// answer, so both requests run at the same time.
					fbOps.getMeData();
            } else {
				writePermissionsOperations(false); 
            }
        }
        else
        {
			writePermissionsOperations(false); 
        }
    }
	
	public void shareScoreOnFacebook(int score){
		fbOps.shareScore(score);
	}
}
