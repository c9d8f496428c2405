/*
 * Signs in to Play Games and Facebook through garage buttons and checks what each sign-in saves,
 * submits and posts, through the logs in PlayGameServices and FB.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	public SocialTests()
	{
		// FB state is static, so every test starts logged out with no posted feeds.
		FB.Logout();
		FB.feeds.Clear();
	}

	[Fact]
	public void FirstSignInSavesSubmitsScoresAndOpensTheAskedScreenThenSignOutClearsIt()
	{
		// The first sign-in from the achievements button saves the flag and submits the racer
		// score 700 and a cop score 0. It then shows achievements, as asked.
		GameData.Score1 = 700;
		Click("achBtn");
		Assert.True(GameData.isSocialEnabled);
		Assert.Equal(1, PlayerPrefs.GetInt("isSocialEnabled", 0));
		Assert.Equal(new[] { "submitScore YOUR_RACER_LEADERBOARD_ID 700", "submitScore YOUR_COP_LEADERBOARD_ID 0", "showAchievements" }, PlayGameServices.log);
		Click("leaderboardBtn");
		Assert.Equal("showLeaderboards", PlayGameServices.log.Last());

		Click("Settings");
		Click("SIGN OUT");
		Assert.False(GameData.isSocialEnabled);
		Assert.Equal(0, PlayerPrefs.GetInt("isSocialEnabled", 1));
		Assert.Equal("signOut", PlayGameServices.log.Last());
	}

	[Fact]
	public void FailedSignInLeavesSocialOff()
	{
		// With sign-in refused, nothing is saved and leaderboards never open.
		PlayGameServices.acceptSignIn = false;
		Click("leaderboardBtn");
		Assert.False(GameData.isSocialEnabled);
		Assert.DoesNotContain("showLeaderboards", PlayGameServices.log);
	}

	[Fact]
	public void FacebookSignInStoresThePlayerAndShareOnGameOverPostsTheScore()
	{
		FB.userId = "555";
		FB.userName = "Dee";
		Click("Settings");
		Click("facebookBtn");
		Assert.True(GameData.isFacebookEnabled);
		Assert.True(FB.IsLoggedIn);
		Assert.Equal("555", GameData.meId);
		Assert.Equal("Dee", PlayerPrefs.GetString("meName"));
		Assert.Equal(1, PlayerPrefs.GetInt("isFacebookEnabled", 0));
		// The token expires: the failed profile request keeps the stored player.
		FB.Logout();
		new FaceBookOperations().getMeData();
		Assert.Equal("555", GameData.meId);
		Assert.Equal("Dee", PlayerPrefs.GetString("meName"));
		// Logging in again lets the share below post.
		FB.Login("public_profile,publish_actions", r => { });

		StartRace(0, PlayerType.RACER);
		InGameStatics.score = 3100;
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER_MENU;
		Frames(60);
		// A pop-up may cover the game-over menu, so it is closed first when shown.
		if (Shows("Close")) Click("Close");
		Click("SHARE");
		// The post uses the stored name and the race score 3100.
		Assert.Equal(new[] { "Dee got new high score: score :3100" }, FB.feeds);
	}
}
