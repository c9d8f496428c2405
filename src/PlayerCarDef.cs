/*
 * Holds one car's saved customisation and purchase state, with its fixed stats and price, and
 * applies body and wheel textures to materials. The constructor reads PlayerPrefs keys ending in
 * the car index, then fills the stats from a per-index table. reLoad re-reads only the stored
 * values, and save writes them back and flushes. The static helpers build Resources paths from the
 * 0-based indices plus one and assign the loaded textures to the given material.
 */
using UnityEngine;

public class PlayerCarDef
{	
	public int carIndex;
	public int wheelIndex;
	public int bodyColorIndex;
	
	public float acceUpgrade;
	public float wheelbrakeUpgrade;
	public float maneuverUpgrade;
	
	public float brake;
	public float maneuver;
	public float speed;
	
	public bool isBuyed;
	public int price;
	public bool isNew;
	
	public PlayerCarDef(int carIndex)
	{
		this.carIndex = carIndex;
		
		wheelIndex = PlayerPrefs.GetInt("wheelIndex_" + carIndex, 0);
		bodyColorIndex = PlayerPrefs.GetInt("bodyColorIndex_" + carIndex, 0);
		
		acceUpgrade = PlayerPrefs.GetFloat("acceUpgrade_" + carIndex, 0f);
		wheelbrakeUpgrade = PlayerPrefs.GetFloat("wheelbrakeUpgrade_" + carIndex, 0f);
		maneuverUpgrade = PlayerPrefs.GetFloat("maneuverUpgrade_" + carIndex, 0f);
		
		// Stored as an int: any non-zero value counts as bought, and a missing key defaults to 0,
		// so the car is unbought.
		isBuyed = PlayerPrefs.GetInt("isBuyed_" + carIndex, 0) == 0 ? false : true;
		
		// Stats and price depend only on carIndex, so they are set once here and not in reLoad.
		setCarLimits();
	}
	
	/// <summary>
	/// Refreshes only the PlayerPrefs-backed fields, leaving speed, brake, maneuver, price and
	/// isNew as the constructor set them.
	/// </summary>
	public void reLoad()
	{
		wheelIndex = PlayerPrefs.GetInt("wheelIndex_" + carIndex, 0);
		bodyColorIndex = PlayerPrefs.GetInt("bodyColorIndex_" + carIndex, 0);
		
		acceUpgrade = PlayerPrefs.GetFloat("acceUpgrade_" + carIndex, 0f);
		wheelbrakeUpgrade = PlayerPrefs.GetFloat("wheelbrakeUpgrade_" + carIndex, 0f);
		maneuverUpgrade = PlayerPrefs.GetFloat("maneuverUpgrade_" + carIndex, 0f);
		
		isBuyed = PlayerPrefs.GetInt("isBuyed_" + carIndex, 0) == 0 ? false : true;
	}
	
	public void save()
	{
		PlayerPrefs.SetInt("wheelIndex_" + carIndex, wheelIndex);
		PlayerPrefs.SetInt("bodyColorIndex_" + carIndex, bodyColorIndex);
		
		PlayerPrefs.SetFloat("acceUpgrade_" + carIndex, acceUpgrade);
		PlayerPrefs.SetFloat("wheelbrakeUpgrade_" + carIndex, wheelbrakeUpgrade);
		PlayerPrefs.SetFloat("maneuverUpgrade_" + carIndex, maneuverUpgrade);
		
		PlayerPrefs.SetInt("isBuyed_" + carIndex, isBuyed ? 1 : 0);
		
		// Flushes all six keys written above to storage right away.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// An index outside 0–12 matches no case, so speed, brake, maneuver and price stay 0 and isNew
	/// stays false. Cases 0–7 never set isNew, so it keeps its false default there, and only case
	/// 12 sets it true.
	/// </summary>
	private void setCarLimits()
	{
		switch(carIndex)
		{
			case 0:
				speed = 0.50f;
				brake = 0.30f;
				maneuver = 0.40f;
				price = 0;
			break;
			case 1:
				speed = 0.525f;
				brake = 0.35f;
				maneuver = 0.42f;
				price = 5000;
			break;
			case 2:
				speed = 0.535f;
				brake = 0.4f;
				maneuver = 0.41f;
				price = 10000;
			break;
			case 3:
				speed = 0.55f;
				brake = 0.42f;
				maneuver = 0.45f;
				price = 20000;
				break;
			case 4:
				speed = 0.6f;
				brake = 0.55f;
				maneuver = 0.44f;
				price = 30000;				
				break;
			case 5:
				speed = 0.6125f;
				brake = 0.5f;
				maneuver = 0.45f;
				price = 40000;
				break;
			case 6:
				speed = 0.675f;
				brake = 0.6f;
				maneuver = 0.46f;
				price = 50000;		
				break;
			case 7:
				speed = 0.7f;
				brake = 0.65f;
				maneuver = 0.47f;
				price = 60000;
				break;
			case 8:
				speed = 0.75f;
				brake = 0.75f;
				maneuver = 0.55f;
				price = 70000;
				isNew = false;
				break;
			case 9:
				speed = 0.8f;
				brake = 0.8f;
				maneuver = 0.57f;
				price = 150000;
				isNew = false;
				break;
			case 10:
				speed = 0.81f;
				brake = 0.8f;
				maneuver = 0.59f;
				price = 250000;
				isNew = false;
				break;
			case 11:
				speed = 0.79f;
				brake = 0.8f;
				maneuver = 0.59f;
				price = 100000;
				isNew = false;
				break;
			case 12:
				speed = 0.8f;
				brake = 0.8f;
				maneuver = 0.59f;
				price = 150000;
				isNew = true;
				break;
		}
	}
	
	public static void LoadCarBodyTexture(int carIndex, int colorIndex, Material mat)
	{
		// For example, carIndex 2 with colorIndex 1 gives "car3Textures/green_car3". A colorIndex
		// outside 0–4 leaves only the folder path.
		string colorStr = "car" + (carIndex + 1) + "Textures/";
		
	    const float My255 = 1f / 255f;
		// 128 / 255 ≈ 0.502 on each channel, which is mid grey with alpha 1.
		var halfColor = new Color(128f * My255, 128f * My255, 128f * My255);
		
		switch (colorIndex)
		{
			case 0:
				colorStr = colorStr + "red_car" + (carIndex + 1);
			break;
		case 1:
			colorStr = colorStr + "green_car" + (carIndex + 1);
			break;
		case 2:
			colorStr = colorStr + "blue_car" + (carIndex + 1);
			break;
		case 3:
			colorStr = colorStr + "gunmetal_car" + (carIndex + 1);
			break;
		case 4:
			colorStr = colorStr + "silver_car" + (carIndex + 1);
			break;
		}
		
		mat.SetColor("_MainTint", halfColor);
		// Resources.Load returns null when no asset exists at the path, so the material then gets
		// a null texture.
		mat.SetTexture("_MainTex", Resources.Load(colorStr) as Texture);
	}
	
	public static void LoadCarBodyPoliceTexture(int carIndex, int colorIndex, Material mat)
	{		
		string colorStr = "car" + (carIndex + 1) + "Textures/";
		
	    const float My255 = 1f / 255f;
		var halfColor = new Color(128f * My255, 128f * My255, 128f * My255);
		
		// carIndex 0 gives "car1Textures/cop_car1".
		colorStr = colorStr + "cop_car" + (carIndex + 1);
		
		mat.SetColor("_MainTint", halfColor);
		mat.SetTexture("_MainTex", Resources.Load(colorStr) as Texture);
	}
	
	public static void LoadWheelTexture(int wheelIndex, Material mat, bool isHighQuality)
	{
		// wheelIndex 0 gives "wheels/wheel1", "wheels/wheel1_NORM" and "wheels/wheel1_SPEC".
		var diffuseTxt = "wheels/wheel" + (wheelIndex + 1);
		var bumpTxt = "wheels/wheel" + (wheelIndex + 1) + "_NORM";
		var specTxt = "wheels/wheel" + (wheelIndex + 1) + "_SPEC";
		
		mat.SetTexture("_MainTex", Resources.Load(diffuseTxt) as Texture);
		
		// At low quality, only the diffuse texture changes, and the bump and spec slots keep
		// whatever the material already held.
		if (isHighQuality)
		{
			mat.SetTexture("_BumpMap", Resources.Load(bumpTxt) as Texture);
			mat.SetTexture("_SpecMap", Resources.Load(specTxt) as Texture);
		}
	}
}
