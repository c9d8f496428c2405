using UnityEngine;

/// <summary>
/// A tap on an in-game GUITexture button: getIsClicked() answers true once per tap.
/// </summary>
public class ButtonClickEvent : MonoBehaviour
{
	private GUITexture buttonTexture;
	private bool isClicked = false;

	void Start()
	{
		buttonTexture = GetComponent<GUITexture>();
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && buttonTexture.HitTest(touch.position))
			{
				isClicked = true;
			}
		}
	}

	public bool getIsClicked()
	{
		bool clicked = isClicked;
		isClicked = false;
		return clicked;
	}
}
