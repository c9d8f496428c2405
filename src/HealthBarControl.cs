using UnityEngine;

public class HealthBarControl : MonoBehaviour {

	public EasyFontTextMesh healthText;
	public Transform healthBar;
	public Transform healthBarBg;
	PlayerCarControl playerCarControl;
	private Material healthMat;
	public GameObject healthBarContainer;
	Color greenColor;
	/// <summary>
	/// Any change in damage resets visibleCount and restarts the display window.
	/// </summary>
	float oldVal;
	float visibleCount;
	float maxVisibleVal=3.0f;


	// Use this for initialization
	void Start () {
		playerCarControl = transform.root.GetComponent<PlayerCarControl>();
		healthMat = healthBar.renderer.material;
		greenColor = new Color (0.0f, 0.2f, 0.0f);
	}

	// Update is called once per frame
	void Update () {
		float newVal = 0;
		if(GameData.CurrentGameType == GameType.SINGLE){
			newVal = playerCarControl.damageCount / playerCarControl.maxDamageCount;
		}else{
			// In multiplayer, MAX_MULTI_DAMAGE_COUNT (2) hits count as full damage, so a damageCount
			// of 1 gives a half-width bar.
			newVal = playerCarControl.damageCount / GameData.MAX_MULTI_DAMAGE_COUNT;
		}
		if(newVal!=oldVal){
			oldVal = newVal;
			visibleCount = 0;
		}
		visibleCount += Time.deltaTime;
		// Shown only for maxVisibleVal seconds (3) after the last change, and only in the play
		// state. Otherwise it is hidden.
		if (visibleCount < maxVisibleVal
		    && GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
			if(!healthBarContainer.activeSelf){
				healthBarContainer.SetActive(true);
			}
			float remaining = 1 - newVal;
			healthBar.localScale = new Vector3 (remaining,
			                                    healthBar.localScale.y, healthBar.localScale.z);
			healthBar.localPosition = new Vector3 (
				newVal,
				healthBar.localPosition.y,
				healthBar.localPosition.z);
			if (playerCarControl.damageCount > 0) {
				healthMat.SetColor ("_Color", Color.red);
			} else {
				healthMat.SetColor ("_Color", greenColor);
			}
		} else {
			if(healthBarContainer.activeSelf){
				healthBarContainer.SetActive(false);
			}
		}
	}
}
