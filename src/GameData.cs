/*
 * Holds the game's shared state in static fields: ad configuration holders, player profile, credit
 * counters, control and graphics options, sound settings and tuning constants read by gameplay and
 * menu code. SaveGameData writes the persistent subset to PlayerPrefs under fixed keys, and
 * LoadGameData reads the same keys back. Any field added to one must therefore use the same key
 * and encoding in the other. Credit is never stored as a single balance; GetCredit derives it from
 * three counters. The static helpers forward calls to the current Android activity, and the
 * instance methods take one string argument, apply it to the static state and save when credit
 * changes.
 */
using System;
using UnityEngine;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// Built-in ad configuration as JSON: for each ad type, whether it shows, which networks serve
	/// it with their percentage shares, and a comma-separated display pattern.
	/// </summary>
	public const string DEFAULT_AD_CONFIG = "{\"adverts\":[{\"advertise_type\":\"Banner\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":100,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"Interstail\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"Facebook\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2\"},{\"advertise_type\":\"InterstailHome\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"Facebook\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":50,\"display_status\":true},{\"name\":\"AppLovin\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":0,\"display_status\":false}],\"display_pattern\":\"1,2\"},{\"advertise_type\":\"Video\",\"display_status\":true,\"advertisers\":[{\"name\":\"Vungle\",\"init_id\":\"XDDGFFDCCDD\",\"display_status\":true,\"display_percentage\":100}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"Reward\",\"display_status\":true,\"advertisers\":[{\"name\":\"Kiip\",\"init_id\":\"XDDGFFDCCDD\",\"display_percentage\":100,\"display_status\":true,\"soft_mode\":true,\"hard_mode\":false}],\"display_pattern\":\"1,2,2\"},{\"advertise_type\":\"InHouse\",\"display_status\":false,\"inhouse_detail\":[{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.hwracer&hl=tr\",\"inhouse_icon\":\"https://images.example/icon1.png\",\"inhouse_icon_hoover\":\"https://images.example/icon1.png\"}]},{\"advertise_type\":\"InHouseGameOver\",\"display_status\":true,\"inhouse_detail\":[{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.isflashlight\",\"inhouse_icon\":\"https://images.example/icon2.png\",\"inhouse_icon_hoover\":\"https://images.example/icon2.png\"},{\"inhouse_url\":\"https://play.google.com/store/apps/details?id=com.lanlevo.ktm\",\"inhouse_icon\":\"https://images.example/icon3.png\",\"inhouse_icon_hoover\":\"https://images.example/icon3.png\"}]}]}";

	public const string SERVER_AD_CONFIG = null;

	/// <summary>
	/// The ad server the socket clients talk to: AD_SERVER_ADDRESS from the environment when set,
	/// else the address they were written for.
	/// </summary>
	public static string AD_SERVER_ADDRESS = Environment.GetEnvironmentVariable("AD_SERVER_ADDRESS") ?? "192.168.1.177";

	public static AdvertiseConfig defaultAdConfig;

	public static AdvertiseConfig serverAdConfig;

	public static AdvertiseConfig currentAdConfig;

	public static AdvertisePropertyHolder advertisePropertyHolder;

	public static int PlayCount;

	public static int PatternCount;

	public static int HomePatternCount;

	public static int HomePatternIndex;

	public static int PatternIndex;

	public static bool isSocialEnabled;

	public static bool newSession;

	public static string meId = string.Empty;

	public static string meName = string.Empty;

	public static bool isFacebookEnabled;

	public static bool isFacebookRecommend;

	public static int CURRENT_CAR_INDEX;

	public static int TARGET_GAMESTATE;

	/// <summary>
	/// Credit is kept as three running totals (spent, earned from rewards, bought), and GetCredit
	/// turns them into the balance.
	/// </summary>
	public static int UsedCredit;

	public static int EarnedCredit;

	public static int BuyedCredit;

	public static int metricType;

	public static int Score1;

	public static int Score2;

	public static int CAMERA_TYPE = 1;

	public static SteerMode CurrentSteerMode;

	/// <summary>
	/// MANUEL is stored as 0, which is also LoadGameData's fallback, so this initializer and a
	/// fresh load agree.
	/// </summary>
	public static AcceMode CurrentAcceMode = AcceMode.MANUEL;

	public static GfxQuality CurrentGfxQuality;

	public static bool IsSound = true;

	public static bool IsMusic = true;

	public static float SoundLevel = 1f;

	public static float MusicLevel = 1f;

	/// <summary>
	/// Static, so it is true only until the first LoadGameData call of the process; later loads
	/// read the graphics option but do not reapply the quality level.
	/// </summary>
	public static bool isFirstSetGfx = true;

	public static int MAX_MULTI_TIMECOUNT = 120;

	public static int MAX_MULTI_DISTANCE = 4000;

	public const string RACER_HIGHSCORE = "LEADERBOARD_ID_RACER";

	public const string POLICE_HIGHSCORE = "LEADERBOARD_ID_POLICE";

	public const float STEERING_ACCE_SPEED = 17.5f;

	public const float STEERING_TOUCH_SPEED = 5f;

	public const float STEERING_SWIPE_SPEED = 10f;

	public const float BRAKE_SPEED = 256f;

	public const float ACCE_SPEED = 400f;

	public static GameType CurrentGameType;

	public static PlayerType CurrentPlayerType;

	public static int SELECTED_LOCATION;

	/// <summary>
	/// Miles per kilometre, so 100 km/h times this gives about 62.1 mph.
	/// </summary>
	public const float MPH_COEF = 0.62137f;

	public const float HIGH_SPEED = 150f;

	/// <summary>
	/// PlayGameLogics compares the float damage counters against this, so two hits end a
	/// multiplayer race.
	/// </summary>
	public const float MAX_MULTI_DAMAGE_COUNT = 2f;

	public static bool IsVungleVideoWatched;

	public static bool IsVungleVideoEnded;

	/// <summary>
	/// Writes every persistent field, then calls PlayerPrefs.Save so the values reach storage at
	/// once. Booleans become 1 or 0, and enum options become small integers that LoadGameData maps
	/// back.
	/// </summary>
	public static void SaveGameData()
	{
		PlayerPrefs.SetInt("isSocialEnabled", isSocialEnabled ? 1 : 0);
		PlayerPrefs.SetInt("isFacebookEnabled", isFacebookEnabled ? 1 : 0);
		PlayerPrefs.SetInt("isFacebookRecommend", isFacebookRecommend ? 1 : 0);
		PlayerPrefs.SetString("meId", meId);
		PlayerPrefs.SetString("meName", meName);
		PlayerPrefs.SetInt("CURRENT_CAR_INDEX", CURRENT_CAR_INDEX);
		PlayerPrefs.SetInt("CAMERA_TYPE", CAMERA_TYPE);
		PlayerPrefs.SetInt("UsedCredit", UsedCredit);
		PlayerPrefs.SetInt("EarnedCredit", EarnedCredit);
		PlayerPrefs.SetInt("BuyedCredit", GameData.BuyedCredit);
		PlayerPrefs.SetInt("Score1", Score1);
		PlayerPrefs.SetInt("Score2", Score2);
		// Only the three listed steer modes write a value; any other CurrentSteerMode leaves the
		// previously stored value under that key.
		switch (CurrentSteerMode)
		{
		case SteerMode.TILT:
			PlayerPrefs.SetInt("CurrentSteerMode", 0);
			break;
		case SteerMode.TOUCH:
			PlayerPrefs.SetInt("CurrentSteerMode", 1);
			break;
		case SteerMode.SWIPE:
			PlayerPrefs.SetInt("CurrentSteerMode", 2);
			break;
		}
		// Two-valued encodings: any mode other than MANUEL is stored as 1, and any quality other
		// than LOW is stored as 1. LoadGameData reads these back as AUTO and HIGH.
		PlayerPrefs.SetInt("CurrentAcceMode", (CurrentAcceMode != AcceMode.MANUEL) ? 1 : 0);
		PlayerPrefs.SetInt("CurrentGfxQuality", (CurrentGfxQuality != GfxQuality.LOW) ? 1 : 0);
		PlayerPrefs.SetInt("IsSound", IsSound ? 1 : 0);
		PlayerPrefs.SetInt("IsMusic", IsMusic ? 1 : 0);
		PlayerPrefs.SetFloat("SoundLevel", SoundLevel);
		PlayerPrefs.SetFloat("MusicLevel", MusicLevel);
		PlayerPrefs.SetInt("metricType", metricType);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Every read has a default for an absent key, so a first run gives flags off, an empty
	/// identity, car 0, camera 1, zero credit and scores, tilt steering, manual acceleration, low
	/// graphics, and sound and music on at full level.
	/// </summary>
	public static void LoadGameData()
	{
		isSocialEnabled = PlayerPrefs.GetInt("isSocialEnabled", 0) == 1;
		isFacebookEnabled = PlayerPrefs.GetInt("isFacebookEnabled", 0) == 1;
		isFacebookRecommend = PlayerPrefs.GetInt("isFacebookRecommend", 0) == 1;
		meId = PlayerPrefs.GetString("meId", string.Empty);
		meName = PlayerPrefs.GetString("meName", string.Empty);
		CURRENT_CAR_INDEX = PlayerPrefs.GetInt("CURRENT_CAR_INDEX", 0);
		CAMERA_TYPE = PlayerPrefs.GetInt("CAMERA_TYPE", 1);
		UsedCredit = PlayerPrefs.GetInt("UsedCredit", 0);
		EarnedCredit = PlayerPrefs.GetInt("EarnedCredit", 0);
		GameData.BuyedCredit = PlayerPrefs.GetInt("BuyedCredit", 0);
		Score1 = PlayerPrefs.GetInt("Score1", 0);
		Score2 = PlayerPrefs.GetInt("Score2", 0);
		// A stored value outside 0 to 2 matches no case and leaves CurrentSteerMode unchanged.
		int currentSteerMode = PlayerPrefs.GetInt("CurrentSteerMode", 0);
		switch (currentSteerMode)
		{
		case 0:
			CurrentSteerMode = SteerMode.TILT;
			break;
		case 1:
			CurrentSteerMode = SteerMode.TOUCH;
			break;
		case 2:
			CurrentSteerMode = SteerMode.SWIPE;
			break;
		}
		bool isManuel;
		if (PlayerPrefs.GetInt("CurrentAcceMode", 0) == 0)
		{
			isManuel = true;
		}
		else
		{
			isManuel = false;
		}
		CurrentAcceMode = isManuel ? AcceMode.MANUEL : AcceMode.AUTO;
		CurrentGfxQuality = ((PlayerPrefs.GetInt("CurrentGfxQuality", 0) != 0) ? GfxQuality.HIGH : GfxQuality.LOW);
		// HIGH selects quality level 1 and LOW selects level 0. This happens only once per
		// process, because isFirstSetGfx is cleared here.
		if (isFirstSetGfx)
		{
			isFirstSetGfx = false;
			if (CurrentGfxQuality == GfxQuality.HIGH)
			{
				QualitySettings.SetQualityLevel(1);
			}
			else
			{
				QualitySettings.SetQualityLevel(0);
			}
		}
		IsSound = (PlayerPrefs.GetInt("IsSound", 1) == 1);
		IsMusic = (PlayerPrefs.GetInt("IsMusic", 1) == 1);
		metricType = PlayerPrefs.GetInt("metricType", 0);
		SoundLevel = PlayerPrefs.GetFloat("SoundLevel", 1f);
		MusicLevel = PlayerPrefs.GetFloat("MusicLevel", 1f);
	}

	/// <summary>
	/// Adds earned and bought credit and subtracts used credit in 64-bit arithmetic so the sum
	/// cannot wrap, then clamps the result to 0 through int.MaxValue. Example: earned 1000, bought
	/// 25000 and used 26500 gives -500, so the method returns 0.
	/// </summary>
	public static int GetCredit()
	{
		long balance = (long)GameData.EarnedCredit + (long)GameData.BuyedCredit - (long)GameData.UsedCredit;
		if (balance < 0L)
		{
			return 0;
		}
		if (balance > (long)int.MaxValue)
		{
			return int.MaxValue;
		}
		return (int)balance;
	}

	/// <summary>
	/// On Android, gets the current activity through UnityPlayer and invokes the named Java method
	/// with one string argument, returning its int result. On any other platform nothing is called
	/// and 0 is returned. The using blocks release both Java references after the call.
	/// </summary>
	public static int CallAndroidMethodCurrentActivity(string methodName, string param)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return activity.Call<int>(methodName, param);
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Same lookup as CallAndroidMethodCurrentActivity, but returns the Java method's string
	/// result, or an empty string off Android.
	/// </summary>
	public static string CallAndroidMethodCurrentActivityStr(string methodName, string param)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return activity.Call<string>(methodName, param);
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Makes the same call as CallAndroidMethodCurrentActivityStr and returns its string result
	/// directly, or an empty string off Android.
	/// </summary>
	public static string CallAndroidMethodCurrentActivityAsync(string methodName, string param)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return activity.Call<string>(methodName, param);
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Joins the four values with '&gt;' and passes the result to the activity's trackEvent method.
	/// For example, race, start, single and 3 become race&gt;start&gt;single&gt;3. The int result
	/// is discarded, and off Android nothing is sent.
	/// </summary>
	public static void trackEvent(string category, string action, string label, long value)
	{
		CallAndroidMethodCurrentActivity("trackEvent", category + ">" + action + ">" + label + ">" + value);
	}

	/// <summary>
	/// Each of the six product ids adds its fixed amount to BuyedCredit and saves immediately. The
	/// ids are distinct, so at most one branch runs. An unknown id changes nothing, and a null
	/// creditType throws on the first Equals.
	/// </summary>
	public void setBuyedCredit(string creditType)
	{
		if (creditType.Equals("hwracer_credit_001"))
		{
			UnityEngine.Debug.Log("25.000 CREDIT ADDED");
			GameData.BuyedCredit += 25000;
			GameData.SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_002"))
		{
			UnityEngine.Debug.Log("60.000 CREDIT ADDED");
			GameData.BuyedCredit += 60000;
			GameData.SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_003"))
		{
			UnityEngine.Debug.Log("100.000 CREDIT ADDED");
			GameData.BuyedCredit += 100000;
			GameData.SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_004"))
		{
			UnityEngine.Debug.Log("150.000 CREDIT ADDED");
			GameData.BuyedCredit += 150000;
			GameData.SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_005"))
		{
			UnityEngine.Debug.Log("250.000 CREDIT ADDED");
			GameData.BuyedCredit += 250000;
			GameData.SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_006"))
		{
			UnityEngine.Debug.Log("500.000 CREDIT ADDED");
			GameData.BuyedCredit += 500000;
			GameData.SaveGameData();
		}
	}

	/// <summary>
	/// Acts only from the main menu or car selection: it marks car selection as reached from an
	/// invite and switches to it. In any other state the call has no effect.
	/// </summary>
	public void haveInvitationList(string listCount)
	{
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_MAINMENU || GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_SELECTCAR)
		{
			SelectCar.isFromInvite = true;
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		}
	}

	/// <summary>
	/// An argument of "1" marks the video as ended and watched, grants 1000 earned credit and
	/// saves. Any other value marks it ended but not watched. Both paths set IsVungleVideoEnded, so
	/// code waiting on it sees a result either way.
	/// </summary>
	public void isVungleVideoWatched(string res)
	{
		if (res.Equals("1"))
		{
			IsVungleVideoEnded = true;
			IsVungleVideoWatched = true;
			EarnedCredit += 1000;
			SaveGameData();
		}
		else
		{
			IsVungleVideoEnded = true;
			IsVungleVideoWatched = false;
		}
	}
}
