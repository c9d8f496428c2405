/*
 * While the component is enabled, passes Google Play Games sign-in results to the game's saved
 * social flag. On a successful sign-in it turns the flag on, saves it, raises OnFirstLogin and
 * tracks a login event, but only when the flag was off. On a failed sign-in it turns the flag off
 * and saves.
 */
using UnityEngine;

public class GooglePlusHelper : MonoBehaviour
{
	// Events
	public delegate void GoogleLoginAction(bool success);
	public static event GoogleLoginAction OnFirstLogin;

	//Enable
	public void OnEnable ()
	{
		// The handlers are attached only while the component is enabled and are detached in
		// OnDisable, so a disabled component gets no callbacks.
		GPGManager.authenticationSucceededEvent += OnLoginSuccess;
		GPGManager.authenticationFailedEvent += OnLoginFailed;
	}

	// Disable
	public void OnDisable ()
	{
		GPGManager.authenticationSucceededEvent -= OnLoginSuccess;
		GPGManager.authenticationFailedEvent -= OnLoginFailed;
	}

	public static void Login ()
	{
		PlayGameServices.authenticate ();
	}

	public static void Logout()
	{
		PlayGameServices.signOut ();
	}

	public static void LoginSilent()
	{
		// Makes the same authenticate call as Login.
		Login ();
	}

	private void OnLoginSuccess(string param)
	{
		Debug.Log ("GooglePlus Login success :" + param);
		if (!GameData.isSocialEnabled) {
			GameData.isSocialEnabled = true;
			GameData.SaveGameData();
			
			if (OnFirstLogin != null) {
				OnFirstLogin (true);
			}

			GameData.trackEvent ("GooglePlus", "login", string.Empty, 1L);
		}
	}
	
	private void OnLoginFailed(string param)
	{
		Debug.Log ("GooglePlus Login fail :" + param);
		if (GameData.isSocialEnabled) {
			GameData.isSocialEnabled = false;
			GameData.SaveGameData();
		}
	}
}
