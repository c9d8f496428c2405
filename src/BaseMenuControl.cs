using UnityEngine;

/// <summary>
/// Base of every menu. The scene logic only switches a menu on for its game state; the menu calls
/// StartMenu once, EnableMenu each time it is switched on, and switches itself off (DisableMenu) once
/// the game state moves on. menuDeltaTime is real time, so menus run while Time.timeScale is 0.
/// </summary>
public abstract class BaseMenuControl : MonoBehaviour
{
	protected float menuDeltaTime;
	// The slide-in: menus draw at animYOffset, which starts one screen height up and settles at 0.
	protected float animYOffset;

	private float oldMenuTime;
	private int menuGameState;
	private bool isMenuStarted = false;

	public abstract void StartMenu();
	public abstract void EnableMenu();
	public abstract void DisableMenu();
	public abstract void UpdateMenu();
	public abstract void GuiMenu();

	void OnEnable()
	{
		menuGameState = GameStates.CURRENT_GAME_STATE;
		oldMenuTime = Time.realtimeSinceStartup;
		menuDeltaTime = 0;
		animYOffset = -480f;
		if (!isMenuStarted)
		{
			isMenuStarted = true;
			StartMenu();
		}
		EnableMenu();
	}

	void OnDisable()
	{
		DisableMenu();
	}

	void Update()
	{
		menuDeltaTime = Time.realtimeSinceStartup - oldMenuTime;
		oldMenuTime = Time.realtimeSinceStartup;
		if (GameStates.CURRENT_GAME_STATE != menuGameState)
		{
			gameObject.SetActive(false);
			return;
		}
		animYOffset = Mathf.Lerp(animYOffset, 0f, 10f * menuDeltaTime);
		if (Mathf.Abs(animYOffset) < 0.5f)
		{
			animYOffset = 0;
		}
		UpdateMenu();
	}

	void OnGUI()
	{
		GuiMenu();
	}
}
