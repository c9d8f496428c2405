/*
 * Drives a tag that always turns to face the main camera. It shows the multiplayer opponent's name
 * and Play Games picture, plus a health bar for rivals or when playing police. Start requests the
 * picture, and the load event sets picWWW; that event is subscribed only while enabled. Update
 * copies the texture once the download finishes, then redraws the bar.
 */
using UnityEngine;

public class AvatarInfoControl : MonoBehaviour {

	public EasyFontTextMesh avatarName;
	public GameObject avatarPic;
	public GameObject healthContainer;
	public Transform healthBar;
	private Material healthMat;
	public Texture rivalLogoTexture;
	private Texture avatarTexture;
	public WWW picWWW;
	private Transform camTrans;
	private RivalControl rivalControl;

	void OnEnable () {
		GPGManager.profileImageLoadedAtPathEvent += onImageLoaded;
	}
	
	void OnDisable () {
		GPGManager.profileImageLoadedAtPathEvent -= onImageLoaded;
	}
	void onImageLoaded(string path){
		picWWW = new WWW("file://" + path);
	} 

	// Use this for initialization
	void Start () {
		if(MultiPlayerHelper.opponentParticipant != null){
			PlayGameServices.loadProfileImageForUri(
				MultiPlayerHelper.opponentParticipant.iconImageUrl);
			avatarName.Text = MultiPlayerHelper.opponentParticipant.displayName;
		}

		camTrans = GameObject.FindGameObjectWithTag("MainCamera").transform;
		// The bar appears for rival-tagged cars or for a police player. In single play a rival
		// gets the fixed logo and the name "RACER".
		if (transform.root.tag.Equals("rival") ||
		    GameData.CurrentPlayerType == PlayerType.POLICE) {
			healthContainer.SetActive(true);
			healthMat = healthBar.renderer.material;
			if(transform.root.tag.Equals("rival")){
				rivalControl = transform.root.GetComponent<RivalControl>();
				if (GameData.CurrentGameType == GameType.SINGLE) {
					avatarPic.renderer.material.mainTexture = rivalLogoTexture;
					avatarName.Text = "RACER";
				}
			}
		} else {
			healthContainer.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The avatarTexture check makes the texture assignment happen only once.
		if (picWWW!=null && picWWW.isDone && avatarTexture == null) {
			avatarTexture = picWWW.texture;
			avatarPic.renderer.material.mainTexture = avatarTexture;
		}

		transform.LookAt (camTrans.position);

		if (rivalControl || (GameData.CurrentPlayerType == PlayerType.POLICE
		                     && GameData.CurrentGameType == GameType.MULTI)) {
			float newVal = 0;
			if(rivalControl){
				newVal = rivalControl.crashCount / rivalControl.maxCrashCount;
			}else{
				// In multiplayer, MAX_MULTI_DAMAGE_COUNT (2) hits count as full damage. One hit
				// gives 0.5, so the bar is 0.5 wide and shifted 0.5.
				newVal = MultiPlayerHelper.otherDamageCount / GameData.MAX_MULTI_DAMAGE_COUNT;
			}
			// For example, newVal 0.25 gives a bar 0.75 wide shifted 0.25 along x. It turns red at
			// any damage and is green otherwise.
			float remaining = 1 - newVal;
			healthBar.localScale = new Vector3 (remaining,
			                                           healthBar.localScale.y, healthBar.localScale.z);
			healthBar.localPosition = new Vector3 (
				newVal,
				healthBar.localPosition.y,
				healthBar.localPosition.z);
			if (newVal > 0) {
				healthMat.SetColor ("_Color", Color.red);
			} else {
				healthMat.SetColor ("_Color", Color.green);
			}
		}
	}
}
