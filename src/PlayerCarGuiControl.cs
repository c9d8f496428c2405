using UnityEngine;

/// <summary>
/// Garage preview of the player's car. It applies the saved paint and wheels, with the police look
/// whenever the role is not racer.
/// </summary>
public class PlayerCarGuiControl : MonoBehaviour 
{	
	public int carIndex;	
	public PlayerCarDef playerCarDef;
	public GameObject policeLamp;
	public Material bodyColorMat;
    public Material wheelMat;
	
	PlayerType playerType;
	
    int bodyColorIndex;
	
	// Use this for initialization
	void Start() 
	{		
		playerCarDef = new PlayerCarDef(carIndex);
		
		if (GameData.CurrentPlayerType == PlayerType.RACER)
		{
			PlayerCarDef.LoadCarBodyTexture(carIndex, playerCarDef.bodyColorIndex, bodyColorMat);
		}
		else
		{
        	PlayerCarDef.LoadCarBodyPoliceTexture(carIndex, playerCarDef.bodyColorIndex, bodyColorMat);
			policeLamp.SetActive(true);
		}
        
				
        PlayerCarDef.LoadWheelTexture(playerCarDef.wheelIndex, wheelMat, true);
	}
	
	public void SetBodyColor(int ColorInx)
	{
        bodyColorIndex = ColorInx;
		
		// Only racer paint is stored. Police use a fixed texture, so picking a colour as police
		// leaves the saved paint unchanged.
		if (GameData.CurrentPlayerType == PlayerType.RACER)
		{
			playerCarDef.bodyColorIndex = ColorInx;
			playerCarDef.save();
		}
        
		if (GameData.CurrentPlayerType == PlayerType.RACER)
		{
			PlayerCarDef.LoadCarBodyTexture(carIndex, ColorInx, bodyColorMat);
			policeLamp.SetActive(false);
		}
		else
		{
        	PlayerCarDef.LoadCarBodyPoliceTexture(carIndex, ColorInx, bodyColorMat);
			policeLamp.SetActive(true);
		}
	}
	
	public void SetWheel(int wheelInx)
	{
		playerCarDef.wheelIndex = wheelInx;
		playerCarDef.save();
		
        PlayerCarDef.LoadWheelTexture(wheelInx, wheelMat, true);
	}
	
	void Update()
	{
		// Re-skins when the role changes elsewhere, using the saved paint rather than the last one
		// picked.
		if (playerType != GameData.CurrentPlayerType)
		{
			playerType = GameData.CurrentPlayerType;
			
			SetBodyColor(playerCarDef.bodyColorIndex);
		}
	}
}
