/*
 * Drives the garage scene by clicking named buttons and checks the resulting game state, saved
 * preferences, credit and native requests. Native requests such as purchases, ad display and
 * in-house links are seen through the call log in AndroidJavaObject.calls. Credit starts at zero
 * here, as the refused purchase shows, so credit comes only from what a test sets or earns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	[Fact]
	public void MainMenuPicksRacerOrCopAndUsesTheSavedAdConfig()
	{
		// The cop and racer buttons both lead to car selection, and the chosen side is kept in
		// GameData.CurrentPlayerType.
		Click("copBtn");
		Assert.Equal(GameStates.GAME_STATE_SELECTCAR, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(PlayerType.POLICE, GameData.CurrentPlayerType);
		Click("Back");
		Click("racerBtn");
		Assert.Equal(PlayerType.RACER, GameData.CurrentPlayerType);

		// The stored config is read when returning to the main menu. Banner is off, the only
		// Interstail advertiser is marked false so its list comes out empty, and InHouse supplies
		// the link the in-house button opens.
		PlayerPrefs.SetString("ad_config", "{\"adverts\":[{\"advertise_type\":\"Banner\",\"display_status\":false,\"advertisers\":[]},{\"advertise_type\":\"Interstail\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"display_percentage\":100,\"display_status\":false}]},{\"advertise_type\":\"InterstailHome\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"display_percentage\":100,\"display_status\":true}]},{\"advertise_type\":\"InHouse\",\"display_status\":true,\"inhouse_detail\":[{\"inhouse_url\":\"market://x\",\"inhouse_icon\":\"file:///none.png\"}]}]}");
		// Cleared so the checks below see only the calls made by going back and by the in-house
		// click.
		AndroidJavaObject.calls.Clear();
		Click("Back");
		Assert.False(GameData.currentAdConfig.getAdvertiseItemByType("Banner").getDisplayStatus());
		Assert.Empty(GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems());
		// With Banner's display_status false, no banner request reaches the activity.
		Assert.DoesNotContain("showBannerAd(0)", AndroidJavaObject.calls);
		Click("inhouseButton");
		Assert.Contains("gotoInhouse(market://x)", AndroidJavaObject.calls);
	}

	[Fact]
	public void SettingsChangeEachOptionAndFinishSavesAndReturns()
	{
		Click("Settings");
		Assert.Equal(GameStates.GAME_STATE_SETTINGS, GameStates.CURRENT_GAME_STATE);
		// Each click advances one option: TILT moves steering to SWIPE, which Finish saves as 2.
		Click("TILT");
		Assert.Equal(SteerMode.SWIPE, GameData.CurrentSteerMode);
		Click("MANUEL");
		Click("METER");
		// Two ON clicks leave both music and sound off.
		Click("ON");
		Click("ON");
		Assert.False(GameData.IsMusic);
		Assert.False(GameData.IsSound);
		// Changing graphics quality first raises an alert. Only after Continue does quality become
		// HIGH, with QualitySettings.level at 1.
		Click("NORMAL");
		Assert.True(Shows("Alert!"));
		Click("Continue");
		Assert.Equal(GfxQuality.HIGH, GameData.CurrentGfxQuality);
		Assert.Equal(1, QualitySettings.level);
		Click("horizontalslider");
		Assert.Equal(0.5f, GameData.MusicLevel, 2);
		// Finish writes every option to PlayerPrefs. Each getter default differs from the expected
		// value, so a key that was not saved makes its assert fail.
		Click("Finish");
		Assert.Equal(GameStates.GAME_STATE_MAINMENU, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentSteerMode", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentAcceMode", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("metricType", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("IsSound", 1));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentGfxQuality", 0));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicLevel", 1f), 2);
	}

	[Fact]
	public void CarSelectionBrowsesBuysWithCreditAndRefusesWithoutIt()
	{
		Click("racerBtn");
		// The D key steps to the next car, as the right arrow does.
		Do("press D");
		Assert.Equal(1, GameData.CURRENT_CAR_INDEX);
		Click("rightArrowBtn");
		Assert.Equal(2, GameData.CURRENT_CAR_INDEX);
		Click("leftArrowBtn");
		Assert.Equal(1, GameData.CURRENT_CAR_INDEX);
		// Car 1 is not owned, so its price, 5000, is shown as a button.
		Assert.True(Shows("5000"));

		// With no credit the purchase is refused and the credit store opens. BUY 1$ only asks the
		// activity for hwracer_credit_001 and adds nothing by itself.
		Click("5000");
		Assert.True(Shows("Not Enough Credit!"));
		Click("BUY 1$");
		Assert.Contains("buyCoin(hwracer_credit_001)", AndroidJavaObject.calls);
		Assert.Equal(0, GameData.GetCredit());

		// 7000 earned minus the 5000 price leaves 2000. Ownership is saved with car 1, and the
		// credit survives a reload from PlayerPrefs.
		GameData.EarnedCredit = 7000;
		Click("5000");
		Assert.Equal(2000, GameData.GetCredit());
		Assert.True(new PlayerCarDef(1).isBuyed);
		GameData.LoadGameData();
		Assert.Equal(2000, GameData.GetCredit());
		// An owned car shows Race instead of its price.
		Assert.True(Shows("Race"));
	}

	[Fact]
	public void BodyColourAndWheelsAreSavedPerCar()
	{
		Click("racerBtn");
		Click("Body Color");
		Assert.Equal(GameStates.GAME_STATE_SELECT_CARCOLOR, GameStates.CURRENT_GAME_STATE);
		Click("blueBtn");
		Click("Finish");
		Click("Wheels");
		Click("wheel4Btn");
		Click("Finish");
		// Colour and wheels are stored per car index: blueBtn gives colour 2 and wheel4Btn gives
		// wheel 3 on car 0, while car 1 keeps colour 0.
		PlayerCarDef saved = new PlayerCarDef(0);
		Assert.Equal(2, saved.bodyColorIndex);
		Assert.Equal(3, saved.wheelIndex);
		Assert.Equal(0, new PlayerCarDef(1).bodyColorIndex);
	}

	[Fact]
	public void UpgradesAreBoughtWithCredits()
	{
		GameData.EarnedCredit = 1000;
		Click("racerBtn");
		Click("Upgrades");
		// The first acceleration step costs 500 of the 1000 and adds 0.025, after which the next
		// step is priced 1000.
		Click("500");
		Assert.Equal(500, GameData.GetCredit());
		Assert.Equal(0.025f, new PlayerCarDef(0).acceUpgrade, 4);
		Assert.True(Shows("1000"));
		// The other upgrade still priced 500 takes the remaining credit and sets wheelbrakeUpgrade
		// to 0.025.
		Click("500");
		Assert.Equal(0, GameData.GetCredit());
		// With 0 credit the 1000 step is refused, so acceUpgrade stays 0.025 and credit does not
		// go negative.
		Click("1000");
		PlayerCarDef saved = new PlayerCarDef(0);
		Assert.Equal(0.025f, saved.acceUpgrade, 4);
		Assert.Equal(0.025f, saved.wheelbrakeUpgrade, 4);
		Assert.Equal(0, GameData.GetCredit());
	}

	[Fact]
	public void BuyCreditDialogAsksTheStoreWhichAnswersUnpaid()
	{
		Click("racerBtn");
		// Disable Ads opens the credit store dialog.
		Click("Disable Ads");
		Assert.True(Shows("Buy credit and disable all ads in the game!"));
		Click("BUY 10$");
		Assert.Contains("buyCoin(hwracer_credit_006)", AndroidJavaObject.calls);
		// Plays the native store calling back into GameData with this product id, which the test
		// expects to add nothing.
		Do("send GameData setBuyedCredit hwracer_credit_006");
		Assert.Equal(0, GameData.GetCredit());
		Assert.Equal(0, GameData.BuyedCredit);
	}

	[Fact]
	public void FreeCreditsWindowLikesWatchesAndInvites()
	{
		Click("racerBtn");
		Click("freeCreditBtn");
		// The like is paid on the resume that follows it: 5000 once, and a second pause and resume
		// pays nothing more.
		Click("likeBtn");
		Assert.Contains("likeFacebook()", AndroidJavaObject.calls);
		Do("pause");
		Do("resume");
		Assert.Equal(5000, GameData.GetCredit());
		Assert.True(Shows("You earn 5000 credit."));
		Click("Continue");
		Do("pause");
		Do("resume");
		Assert.Equal(5000, GameData.GetCredit());

		Click("freeCreditBtn");
		Click("vungleBtn");
		Assert.Contains("showVungleAdVideo()", AndroidJavaObject.calls);
		// The video pays only for a watched flag of 1: 0 leaves 5000, and 1 adds 1000.
		Do("send GameData isVungleVideoWatched 0");
		Assert.Equal(5000, GameData.GetCredit());
		Do("send GameData isVungleVideoWatched 1");
		Assert.Equal(6000, GameData.GetCredit());
		Click("Continue");
		Click("freeCreditBtn");
		// Inviting signs in to the social service, which submits the single-player score 0, then
		// opens the Multiplayer menu.
		Click("inviteBtn");
		Assert.True(GameData.isSocialEnabled);
		Assert.Contains("submitScore YOUR_SINGLE_PLAYER_LEADERBOARD_ID 0", PlayGameServices.log);
		Assert.True(Shows("Multiplayer"));
	}

	[Fact]
	public void RaceGoesThroughLocationAndLoadingScreenToTheGame()
	{
		GameData.CurrentPlayerType = PlayerType.POLICE;
		Click("copBtn");
		Click("Race");
		Click("singlePlayerBtn");
		Assert.Equal(GameStates.GAME_STATE_SELECT_PLACE, GameStates.CURRENT_GAME_STATE);
		// After the right arrow, place2Btn picks location index 1, and the choice goes through the
		// loading screen into GameScene in the play state.
		Click("rightArrowBtn");
		Click("place2Btn");
		Assert.Equal(1, GameData.SELECTED_LOCATION);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(GameStates.GAME_STATE_PLAY, GameStates.CURRENT_GAME_STATE);
	}
}
