/*
 * Drives scenes frame by frame and checks visual effects through the state they leave on
 * transforms, materials and active flags. The effects covered are the garage walls and fans, the
 * police siren, and, in a race, the lens glare, sun shafts, windmills, health bars, flying score
 * text and rival labels. Wall positions and bar scales are checked only after enough frames for
 * their motion or timeout to finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
	[Fact]
	public void GarageWallsMoveFromTheRacerToTheCopGarageAndFansTurn()
	{
		Transform racerWall = GameObject.Find("racerWall1").transform, copWall = GameObject.Find("copWall1").transform;
		Transform fan = Find<FanControl>().fan;
		Frames(600);
		// After 600 frames the racer wall rests at z 0 and the cop wall at 20 − 100 = −80.
		// Choosing cop moves each wall by 100, to −100 and 20.
		Assert.Equal(0f, racerWall.localPosition.z, 1);
		Assert.Equal(20f - 100f, copWall.localPosition.z, 0);
		Assert.False(Find<PlayerCarGuiControl>().policeLamp.activeSelf);
		Click("copBtn");
		Frames(600);
		Assert.Equal(-100f, racerWall.localPosition.z, 0);
		Assert.Equal(20f, copWall.localPosition.z, 0);
		Assert.True(GameObject.Find("copBuilding").activeSelf);
		Assert.NotEqual(Quaternion.identity, fan.localRotation);
		Assert.True(Find<PlayerCarGuiControl>().policeLamp.activeSelf);
	}

	[Fact]
	public void SirenFlashesRedThenBlueInItsPattern()
	{
		GameData.CurrentPlayerType = PlayerType.POLICE;
		Frames(5);
		PoliceSirenControl siren = Find<PoliceSirenControl>();
		Material red = siren.GetComponent<MeshRenderer>().sharedMaterials[0];
		Material blue = siren.GetComponent<MeshRenderer>().sharedMaterials[1];
		bool redSeen = false, blueSeen = false, bothOn = false;
		// Over 120 frames each light must come on at least once and never both together. A lit
		// light's material must carry full red or full blue.
		for (int i = 0; i < 120; i++)
		{
			Frames(1);
			redSeen |= siren.redLight.activeSelf;
			blueSeen |= siren.blueLight.activeSelf;
			bothOn |= siren.redLight.activeSelf && siren.blueLight.activeSelf;
			if (siren.redLight.activeSelf) Assert.Equal(1f, red.GetColor("_Color").r);
			if (siren.blueLight.activeSelf) Assert.Equal(1f, blue.GetColor("_Color").b);
		}
		Assert.True(redSeen && blueSeen && !bothOn);
	}

	[Fact]
	public void InRaceEffectsGlareFlyingTextHealthBarAndLabels()
	{
		GameData.CurrentGfxQuality = GfxQuality.HIGH;
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
		PlayerLoop.LoadLevelNow("GameSceneLoading");
		Transform icon = Find<GameSceneLoading>().proccessIcon;
		Frames(1);
		Assert.NotEqual(Quaternion.identity, icon.localRotation);
		Frames(10);

		Material glare = Find<LensEffectControl>().lensMesh.renderer.material;
		Material shaft = Find<SunShaftEffect>().renderer.sharedMaterial;
		float glareAlpha = glare.GetColor("_TintColor").a, shaftAlpha = shaft.GetColor("_TintColor").a;
		Assert.True(glareAlpha > 0f);
		Assert.Equal(0.5f, shaft.GetColor("_TintColor").r);
		// Turning the player 60° about y must change both the glare alpha and the shaft alpha
		// within 60 frames.
		GameObject.FindGameObjectWithTag("Player").transform.rotation = Quaternion.Euler(0f, 60f, 0f);
		Frames(60);
		Assert.NotEqual(glareAlpha, glare.GetColor("_TintColor").a);
		Assert.NotEqual(shaftAlpha, shaft.GetColor("_TintColor").a);
		GameObject.FindGameObjectWithTag("Player").transform.rotation = Quaternion.identity;
		Assert.NotEqual(Quaternion.identity, ObjectPooling.objList.First(o => o.tag == "road" && o.activeSelf).GetComponentsInChildren<RotateMill>()[0].transform.rotation);

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		HealthBarControl health = player.GetComponentsInChildren<HealthBarControl>().Single();
		Frames(200);
		Assert.False(health.healthBarContainer.activeSelf);
		// A damage count of 1 halves the bar's x scale and tints it red; 200 idle frames later the
		// bar hides again.
		player.GetComponent<PlayerCarControl>().damageCount = 1f;
		Frames(2);
		Assert.True(health.healthBarContainer.activeSelf);
		Assert.Equal(0.5f, health.healthBar.localScale.x);
		Assert.Equal(1f, health.healthBar.renderer.material.GetColor("_Color").r);
		Frames(200);
		Assert.False(health.healthBarContainer.activeSelf);

		// The flying text is spawned straight from the car's prefab, so its own script sets the
		// label, the rise and the fade.
		GameObject text = (GameObject)UnityEngine.Object.Instantiate(player.GetComponent<PlayerCarControl>().flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
		text.GetComponent<FlyingScoreText>().scoreText = "+100";
		Frames(2);
		Assert.Equal("+100", text.GetComponent<EasyFontTextMesh>().Text);
		Assert.True(text.transform.position.y > 0f);
		Assert.True(text.GetComponent<EasyFontTextMesh>().FontColorTop.a < 1f);
		Frames(70);
		// A destroyed object converts to false, so this checks that the text removed itself within
		// the 70 frames.
		Assert.False(text);

		GameObject rival = (GameObject)UnityEngine.Object.Instantiate(Find<VehicleGenerator>().rivalsPrefab[0], Vector3.forward * 30f, Quaternion.identity);
		GameObject label = (GameObject)UnityEngine.Object.Instantiate(Find<VehicleGenerator>().avatarInfoPrefab, Vector3.zero, Quaternion.identity);
		label.transform.parent = rival.transform;
		Frames(2);
		AvatarInfoControl avatar = label.GetComponent<AvatarInfoControl>();
		Assert.Equal("RACER", avatar.avatarName.Text);
		Assert.True(avatar.healthContainer.activeSelf);
		rival.GetComponent<RivalControl>().crashCount = 1f;
		Frames(2);
		// One crash leaves the rival's bar at two thirds of its width, checked to three decimals.
		Assert.Equal(2f / 3f, avatar.healthBar.localScale.x, 3);
		Assert.Equal(1f, avatar.healthBar.renderer.material.GetColor("_Color").r);
	}
}
