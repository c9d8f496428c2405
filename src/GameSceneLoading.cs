/*
 * Loading screen for a match: on start it may show a banner ad, makes the target game state
 * current, resets in-game statics, sets the labels, location picture and a random tip, then loads
 * GameScene while Update spins the icon.
 */
using System;
using UnityEngine;

public class GameSceneLoading : MonoBehaviour
{
	public Transform proccessIcon;

	public GUIText loadingText;

	public GUIText tipTitleText;

	public GUIText tipText;

	public GUIText missionText;

	public GUITexture locationTexture;

	public string[] tipTexts;

	public Texture[] locationTextures;

	private void Start()
	{
		AdvertiseItem bannerAdItem = GameData.currentAdConfig.getAdvertiseItemByType("Banner");
		if (bannerAdItem.getDisplayStatus())
		{
			GameData.CallAndroidMethodCurrentActivity("showBannerAd", "1");
		}
		Application.backgroundLoadingPriority = ThreadPriority.High;
		GameStates.CURRENT_GAME_STATE = GameData.TARGET_GAMESTATE;
		InGameStatics.reset();
		this.tipTitleText.fontSize = (int)Gh.getX(35f);
		this.loadingText.fontSize = (int)Gh.getX(35f);
		this.tipText.fontSize = (int)Gh.getX(25f);
		this.missionText.fontSize = (int)Gh.getX(45f);
		this.tipTitleText.text = "TIP";
		// Locations 0 to 2 pick the matching texture; any other value keeps the texture the scene
		// already has.
		switch (GameData.SELECTED_LOCATION)
		{
		case 0:
			this.locationTexture.texture = this.locationTextures[0];
			break;
		case 1:
			this.locationTexture.texture = this.locationTextures[1];
			break;
		case 2:
			this.locationTexture.texture = this.locationTextures[2];
			break;
		}
		if (GameData.CurrentPlayerType == PlayerType.POLICE)
		{
			this.missionText.text = "Eliminate Racers";
		}
		else
		{
			this.missionText.text = "Escape From Cops";
		}
		// Random.Range with ints excludes its upper bound, so any tip index from 0 to Length-1 can
		// appear.
		this.tipText.text = this.tipTexts[UnityEngine.Random.Range(0, this.tipTexts.Length)];
		Application.LoadLevel("GameScene");
	}

	private void Update()
	{
		this.proccessIcon.Rotate(0f, 100f, 0f, Space.Self);
	}
}
