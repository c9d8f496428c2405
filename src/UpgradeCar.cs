/*
 * Shows the upgrade screen for the current car: it turns the car stand to a fixed angle, draws
 * speed, brake and maneuver bars with purchase buttons, and spends credit on upgrade steps.
 * EnableMenu fetches the car definition that GuiMenu reads and changes, so EnableMenu must run
 * before the first GuiMenu call. Credit is charged and saved through GameData before the car
 * definition is changed and saved.
 */
using UnityEngine;

public class UpgradeCar : BaseMenuControl
{
	public Texture titleTexture;

	public Texture procBarBg;

	public Texture procBarPassive;

	public Texture procBarActive;

	public Texture creditTexture;

	public GUIStyle label;

	public GUIStyle button;

	public GUIStyle upgradeBtn;

	private Transform carStand;

	private PlayerCarDef playerCarDef;

	private int priceAcce;

	private int priceBrake;

	private int priceManeuver;

	private float priceCoef;

	public override void StartMenu()
	{
		this.carStand = GameObject.FindGameObjectWithTag("carStand").transform;
	}

	public override void EnableMenu()
	{
		// Set on every enable; the prices in GuiMenu scale by this value.
		this.priceCoef = 20000f;
		this.button.fontSize = (int)Gh.getX(30f);
		this.upgradeBtn.fontSize = (int)Gh.getX(25f);
		// Fetched on every enable so the screen follows whichever car the Player object holds at
		// that moment.
		this.playerCarDef = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>().playerCarDef;
	}

	public override void DisableMenu()
	{
	}

	public override void UpdateMenu()
	{
		// Eases only the stand's yaw toward 247 degrees. LerpAngle takes the shorter way round,
		// and the factor of 8 times the frame time closes part of the remaining gap each frame.
		this.carStand.localEulerAngles = new Vector3(this.carStand.localEulerAngles.x, Mathf.LerpAngle(this.carStand.localEulerAngles.y, 247f, 8f * Time.deltaTime), this.carStand.localEulerAngles.z);
		// The Android back key returns to car selection.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		}
	}

	public override void GuiMenu()
	{
		// Price is 20000 times the current upgrade level plus 500, so levels 0, 0.025 and 0.05
		// cost 500, 1000 and 1500. Prices are recomputed on every call, so they reflect a purchase
		// at once.
		this.priceAcce = (int)Mathf.Round(this.priceCoef * this.playerCarDef.acceUpgrade) + 500;
		this.priceBrake = (int)Mathf.Round(this.priceCoef * this.playerCarDef.wheelbrakeUpgrade) + 500;
		this.priceManeuver = (int)Mathf.Round(this.priceCoef * this.playerCarDef.maneuverUpgrade) + 500;
		GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + this.animYOffset), Gh.getX(300f), Gh.getY(60f)), this.titleTexture);
		this.label.fontSize = (int)Gh.getX(50f);
		GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "UPGRADES", this.label);
		this.label.fontSize = (int)Gh.getX(25f);
		this.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(new Rect(Gh.getX(745f), Gh.getY(20f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), GameData.GetCredit().ToString(), this.label);
		GUI.DrawTexture(new Rect(Gh.getX(755f), Gh.getY(10f + this.animYOffset), Gh.getX(26f), Gh.getY(26f)), this.creditTexture);
		// Bars are 255 units wide at a value of 1. The passive bar shows the cap of base plus
		// 0.075, the active bar shows base plus the bought upgrade, and the full-width background
		// is drawn last over both. Example: speed 0.6 with one upgrade gives an active width of
		// 159.4 and a passive width of 172.1.
		float speedTotal = this.playerCarDef.speed + this.playerCarDef.acceUpgrade;
		float brakeTotal = this.playerCarDef.brake + this.playerCarDef.wheelbrakeUpgrade;
		float maneuverTotal = this.playerCarDef.maneuver + this.playerCarDef.maneuverUpgrade;
		float speedMax = this.playerCarDef.speed + 0.075f;
		float brakeMax = this.playerCarDef.brake + 0.075f;
		float maneuverMax = this.playerCarDef.maneuver + 0.075f;
		this.label.fontSize = (int)Gh.getX(25f);
		this.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(new Rect(Gh.getX(90f), Gh.getY(160f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "Speed", this.label);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(150f + this.animYOffset), Gh.getX(255f * speedMax), Gh.getY(30f)), this.procBarPassive);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(150f + this.animYOffset), Gh.getX(255f * speedTotal), Gh.getY(30f)), this.procBarActive);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(150f + this.animYOffset), Gh.getX(255f), Gh.getY(30f)), this.procBarBg);
		// The button is drawn only while the upgrade is below 0.075. The credit check comes after
		// the click, so an unaffordable button still shows and clicking it does nothing. Each
		// purchase adds one 0.025 step.
		if (this.playerCarDef.acceUpgrade < 0.075f && GUI.Button(new Rect(Gh.getX(355f), Gh.getY(150f + this.animYOffset), Gh.getX(100f), Gh.getY(30f)), this.priceAcce.ToString(), this.upgradeBtn) && this.priceAcce <= GameData.GetCredit())
		{
			GameData.UsedCredit += this.priceAcce;
			GameData.SaveGameData();
			this.playerCarDef.acceUpgrade += 0.025f;
			this.playerCarDef.save();
		}
		GUI.Label(new Rect(Gh.getX(90f), Gh.getY(210f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "Break", this.label);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(255f * brakeMax), Gh.getY(30f)), this.procBarPassive);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(255f * brakeTotal), Gh.getY(30f)), this.procBarActive);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(255f), Gh.getY(30f)), this.procBarBg);
		// Same rules as the speed upgrade, applied to wheelbrakeUpgrade and priceBrake.
		if (this.playerCarDef.wheelbrakeUpgrade < 0.075f && GUI.Button(new Rect(Gh.getX(355f), Gh.getY(200f + this.animYOffset), Gh.getX(100f), Gh.getY(30f)), this.priceBrake.ToString(), this.upgradeBtn) && this.priceBrake <= GameData.GetCredit())
		{
			GameData.UsedCredit += this.priceBrake;
			GameData.SaveGameData();
			this.playerCarDef.wheelbrakeUpgrade += 0.025f;
			this.playerCarDef.save();
		}
		GUI.Label(new Rect(Gh.getX(90f), Gh.getY(260f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "Maneuver", this.label);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(250f + this.animYOffset), Gh.getX(255f * maneuverMax), Gh.getY(30f)), this.procBarPassive);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(250f + this.animYOffset), Gh.getX(255f * maneuverTotal), Gh.getY(30f)), this.procBarActive);
		GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(250f + this.animYOffset), Gh.getX(255f), Gh.getY(30f)), this.procBarBg);
		// Same rules again, applied to maneuverUpgrade and priceManeuver.
		if (this.playerCarDef.maneuverUpgrade < 0.075f && GUI.Button(new Rect(Gh.getX(355f), Gh.getY(250f + this.animYOffset), Gh.getX(100f), Gh.getY(30f)), this.priceManeuver.ToString(), this.upgradeBtn) && this.priceManeuver <= GameData.GetCredit())
		{
			GameData.UsedCredit += this.priceManeuver;
			GameData.SaveGameData();
			this.playerCarDef.maneuverUpgrade += 0.025f;
			this.playerCarDef.save();
		}
		this.label.alignment = TextAnchor.MiddleLeft;
		// Finish returns to car selection without a further save, since each purchase has already
		// been stored.
		if (GUI.Button(new Rect(Gh.getX(300f), Gh.getY(410f + this.animYOffset), Gh.getX(175f), Gh.getY(50f)), "Finish", this.button))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		}
	}
}
