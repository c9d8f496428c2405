/*
 * Checks Gh's screen-to-normalised GUI coordinates, the rest positions the fifth walls move from,
 * and the opponent damage bar a police player sees in multiplayer.
 */
using UnityEngine;
using Xunit;

public class SlipTests : GameTest
{
	[Fact]
	public void ScreenHeightIsOneInNormalisedHeight()
	{
		Screen.width = 1280;
		Screen.height = 720;
		try
		{
			Gh.init();
			// Normalising makes the screen height 1, and the full width then maps to guiRadio.
			Assert.Equal(1f, Gh.ScnToNormY(Screen.height), 4);
			Assert.Equal(Gh.guiRadio, Gh.ScnToNormX(Screen.width), 4);
		}
		finally { Screen.width = 800; Screen.height = 480; Gh.init(); }
	}

	[Fact]
	public void FifthWallsMoveFromTheirOwnRestPositions()
	{
		Transform racer4 = GameObject.Find("racerWall4").transform, racer5 = GameObject.Find("racerWall5").transform;
		Transform cop5 = GameObject.Find("copWall5").transform;
		// After 600 frames each wall sits at its own rest offset: both fifth walls at x 10,
		// racerWall4 at x 8, and copWall5 at z −80.
		Frames(600);
		Assert.Equal(10f, racer5.localPosition.x, 2);
		Assert.Equal(8f, racer4.localPosition.x, 2);
		Assert.Equal(10f, cop5.localPosition.x, 2);
		Assert.Equal(20f - 100f, cop5.localPosition.z, 0);
	}

	[Fact]
	public void OpponentDamageBarColoursFollowTheDamageForAPoliceInMultiplayer()
	{
		GameData.CurrentPlayerType = PlayerType.POLICE;
		GameData.CurrentGameType = GameType.MULTI;
		GameObject camera = new GameObject("cam") { tag = "MainCamera" };
		GameObject info = new GameObject("AvatarInfo");
		AvatarInfoControl avatar = info.AddComponent<AvatarInfoControl>();
		avatar.avatarName = Scenes.Child("name", info.transform).gameObject.AddComponent<EasyFontTextMesh>();
		avatar.avatarPic = Scenes.Child("pic", info.transform).gameObject;
		avatar.healthContainer = Scenes.Child("container", info.transform).gameObject;
		avatar.healthBar = Scenes.Child("bar", info.transform);
		// Damage 0 shows a green bar, and damage 1 turns it red and halves its x scale, with no
		// frame throwing.
		MultiPlayerHelper.otherDamageCount = 0f;
		Frames(2);
		Material bar = avatar.healthBar.renderer.material;
		Assert.Equal(Color.green.g, bar.GetColor("_Color").g);
		MultiPlayerHelper.otherDamageCount = 1f;
		Frames(2);
		Assert.Equal(Color.red.r, bar.GetColor("_Color").r);
		Assert.Equal(0.5f, avatar.healthBar.localScale.x);
		Assert.Empty(PlayerLoop.errors);
	}
}
