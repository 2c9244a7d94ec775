/*
 * Holds the game's shared settings as static members of one class: gameplay tuning numbers,
 * tutorial text keys, colour palettes, drawing-depth values, resource folder names and server
 * addresses. Members marked const are copied into the code that uses them when that code is
 * compiled. The public static fields and arrays are single shared values that any script can
 * change at run time, and every later reader then sees the change. The COLORS and BK_COLORS
 * properties choose between the skin's palettes and the built-in ones each time they are read, so
 * they follow SkinManager once a skin has loaded.
 */
using UnityEngine;

public class ConstantManager : MonoBehaviour
{
  /// <summary>
  /// The server addresses below spell this name out in their own literals, so changing it here does
  /// not change them.
  /// </summary>
  public const string TEMPLATE_NAME = "slasher";

  // Monetization options
  public const bool ShowInvite = true;
	public const bool ShowStore = true;
	public const bool ShowRate = true;
	public const bool ShowOnline = true;
  /// <summary>
  /// Because it is const and false, any branch guarded only by this flag is compiled as
  /// unreachable, and flipping it needs the calling code rebuilt.
  /// </summary>
  public const bool ShowInterstitials = false;
  /// <summary>
  /// Unlike the flags above, the marketing values from here on are static fields and can be
  /// overwritten at run time.
  /// </summary>
  public static int MARKETING_FREQ = 1;
  public static string MARKETING_TYPE = "Revenue";
  public static int MARKETING_AD_DELAY = 10;
  public static int INTERSTITIAL_WAIT_TIME = 10;
  public static string MARKETING_OVERLAY_TYPE = "Stickeez";
  /// <summary>
  /// A float, unlike the other delays in this group, which are ints.
  /// </summary>
  public static float OVERLAY_DELAY = 1000;
  public static bool MARKETING_VIDEO_ADS = false;
  public static int INTERSTITIAL_PLAYS = 1;
  public static int END_POPUP_FREQUENCY = 1;
  public static int AD_TYPE = 0;

  // Paths
  public const string TAUNT_PATH = "taunts";
  public const string THEME_PATH = "themes";
  public const string LOCALIZATION_PATH = "locale";
  public const string OPPONENTS_PATH = "opponents";
  public const string SOAK_PATH = "soak_menu";
  public const string LOCAL_CHALLENGE_PATH = "challenges";

  // External web pages
  public const string SERVER_PATH = "http://www.game-site.example";
  public const string APPLE_APP_PATH = "itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID";
  public const string SAMSUNG_APP_PATH = "http://apps.samsung.com/venus/topApps/topAppsDetail.as?productId=YOUR_SAMSUNG_PRODUCT_ID";
  public const string WINDOWS_APP_PATH = "http://www.windowsphone.com/en-us/store/app/swipey-circle/YOUR_WINDOWS_APP_ID";

  /// <summary>
  /// Static rather than const, so it can be toggled while the game runs.
  /// </summary>
  public static bool GOD_MODE = false;
  // Exchange values.
  // Initial value is 3.
  public static int COIN_VALUE = 3;
  public static int COINS_SAVEME = 750;

  // Initial value is 1000.
  public static int TUTORIAL_COIN_REWARD = 1000;
  public static int VIDEO_AD_REWARD = 300;

  // Initial value is 10000.
  public static int ALLTEXTS_PRICE = 10000;

  // Facebook
  public static int FB_COIN_GIFT = 500;
  public static int CHALLENGE_COMPLETED_DIVIDER = 5;
  // Online scores.
  public static float EPS = 25f;

  // Paths.
  public const string DATABASE_PATH = "https://game-server.example/";
  public const string CONFIG_PATH = "https://game-server.example/config/slasher/";
  /// <summary>
  /// Holds the same text as CONFIG_PATH but as a separate literal, so editing one leaves the other
  /// unchanged.
  /// </summary>
  public const string SCROLLER_CONFIG_PATH = "https://game-server.example/config/slasher/";
  public const string WYVERN_PATH = "https://game-server.example/config/slasher/config.xml";
  public const string FACEBOOK_PATH = "https://game-server.example/config/slasher/facebook/";
  public const string STORAGE_PATH = "https://game-server.example/storage/slasher/";

  // Highscores.
  public const string LEADERBOARD_PUBLISH_PATH = "https://game-server.example/config/slasher/publishscore20.php";
  public const string LEADERBOARD_REQUEST_PATH = "https://game-server.example/config/slasher/getscore20.php";
  public const string USER_PUBLISH_PATH = "https://game-server.example/config/slasher/publishuser.php";
  public const string COINS_PUBLISH_PATH = "https://game-server.example/config/slasher/publishcoins.php";
  public const string COINS_REQUEST_PATH = "https://game-server.example/config/slasher/getcoins.php";
  public const string SHARE_GENERATOR_PATH = "https://game-server.example/config/slasher/generator/swipeycircle.php";
  
  /// <summary>
  /// Same text as FACEBOOK_PATH, again written as its own literal.
  /// </summary>
  public const string FACEBOOK_PAY_PATH = "https://game-server.example/config/slasher/facebook/";
  public const string FACEBOOK_SEND_PATH = "https://game-server.example/config/slasher/facebook/sendcoins.php";
  public const string FACEBOOK_THEMES_PATH = "https://game-server.example/config/slasher/facebook/publishthemes.php";
  public const string FACEBOOK_GETTHEMES_PATH = "https://game-server.example/config/slasher/facebook/getthemes.php";
  public const string FACEBOOK_CHALLENGES_PATH = "https://game-server.example/config/slasher/facebook/publishchallenges.php";
  public const string FACEBOOK_GETCHALLENGES_PATH = "https://game-server.example/config/slasher/facebook/getchallenges.php";
  /// <summary>
  /// Same text as STORAGE_PATH, kept as a separate literal.
  /// </summary>
  public const string FACEBOOK_SCREENSHOT_PATH = "https://game-server.example/storage/slasher/";
  public const string FACEBOOK_POST_SCREENSHOT_PATH = "https://game-server.example/storage/slasher/postscreenshot.php";

  public const string FACEBOOK_ACHIEVEMENTS_PUBLISH_PATH = "https://game-server.example/config/slasher/publishachievement.php";
  public const string FACEBOOK_ACHIEVEMENTS_REQUEST_PATH = "https://game-server.example/config/slasher/getfbachievements.php"; 
  public const string ACHIEVEMENTS_REQUEST_PATH = "https://game-server.example/config/slasher/getachievements.php";
  public const string ACHIEVEMENTS_IMAGE_PATH = "https://game-server.example/config/slasher/achievements/";

  public const string THEME_TEXTURE_PATH = "https://game-server.example/config/slasher/themes";
  public const string CHALLENGE_IMAGE_PATH = "https://game-server.example/config/slasher/challenges";
  
  public const string LEADERBOARD_MULTIPLAYER_ID = "YOUR_MULTIPLAYER_LEADERBOARD_ID";
  public const string LEADERBOARD_SINGLEPLAYER_ID = "YOUR_SINGLEPLAYER_LEADERBOARD_ID";

  // Texts shown during the intro.
  public const string INTRO_TEXT_ID = "TXT_INTRO_";
  /// <summary>
  /// The text counts are const and fixed when the code is compiled, while INTRO_TEXT_DELAY below is
  /// static and can be adjusted at run time.
  /// </summary>
  public const int INTRO_TEXT_NO = 20;
  public static int INTRO_TEXT_DELAY = 90;

  // Multiplayer intro texts.
  public const string MP_INTRO_TEXT_ID = "TXT_MP_INTRO_";
  public const int MP_INTRO_TEXT_NO = 4;

  // Multiplayer variables.
  public static float MP_APPLE_AVATAR_SCALE = 0.3f;
  public static int MP_SCORE_DECREASE = 5;
  public static int MP_MAX_PING = 180;

  public static int MP_TARGET = 35;
  public static int MP_WAIT_TIME = 100;
  public static int MP_NAMELENGTH = 16;

  public static float MP_CIRCLE_RANGE = 3f;
  
  // General game constants.
  public static double DECCELERATION = 0.002;
  /// <summary>
  /// A float, while DECCELERATION above is a double, so combining the two promotes to double and
  /// storing the result back into a float needs a cast.
  /// </summary>
  public static float MAX_SPEED = 0.5f;
  public static int POPUP_EXPIRATION_DELAY = 150;
  public static float SCREEN_BOTTOM_MARGIN = 0.14f;
  
  // Game constants.
  public const int GAME_CIRCLES_WITH_ARROWS = 12;
  public static int SCORE_MULTIPLIER = 1;
  public static int GAME_POWERUP_FREQUENCY = 2;
  /// <summary>
  /// Computed once when the class is first initialised. GAME_POWERUP_FREQUENCY is declared earlier,
  /// so it is already set: 0.065 × 2 = 0.13. Changing GAME_POWERUP_FREQUENCY later leaves this
  /// value as it was.
  /// </summary>
  public static float GAME_SPEED_INC = 0.065f * GAME_POWERUP_FREQUENCY;
  public static float GAME_INITIAL_SPEED = 1f;
	public static float GAME_MAX_SPEED = 2.8f;
	public static int STARTING_COLOR_1 = 0;
	public static int STARTING_COLOR_2 = 1;
  public static int GAME_STARTING_LIVES = 3;
  public static int GAME_MAX_LIVES = 2;
  public static int INCREASE_SCORE_DELAY = 10;
  public static int GAME_SLOWDOWN_DELAY = 100;
  public static int GAME_BLIND_DELAY = 200;
  public static int GAME_MAGNET_DELAY = 500;
  public static int GAME_WILDCARD_DELAY = 100;
  public static float GAME_SLOWDOWN_MULT = 0.3f;
  public static float GAME_FASTFORWARD_MULT = 1.8f;
  
  /// <summary>
  /// The vertical range runs from -6.5 to 6.5, symmetric around zero.
  /// </summary>
  public const float MAIN_MIN_Y = -6.5f;
  public const float MAIN_MAX_Y = 6.5f;
  public const float MAIN_CENTER_MAX_X = 1.5f;
  /// <summary>
  /// The horizontal centre range runs from -3 to 1.5, and MAIN_MP_CENTER_MAX_X below raises the
  /// upper bound to 3.
  /// </summary>
  public const float MAIN_CENTER_MIN_X = -3f;
  public const float MAIN_MP_CENTER_MAX_X = 3f;
  public const float MAIN_DISTANCE_EPS = 0.0001f;
	public static float MAIN_ANIM_SPEED = 30f;
	public static int MAIN_MAX_COLORS = 3;
	public const float MAIN_SCORE_OFFSET = 0.25f;
  public const float MAIN_SCORE_ALT_OFFSET = 0.3f;
  public const float MAIN_SCORE_100_OFFSET = 0.1f;
	public const float MAIN_CIRCLE_Y_POS = -2.2f;
	public const float MAIN_CIRCLE_Z_POS = 0.1f;
	public const float MAIN_CIRCLE_RADIUS = 2.65f;
	public const float MAIN_SCORE_Y_POS = 0.82f;
  public const float MAIN_CHANGE_Y_POS = 1.3f;
  public const int MAIN_INITIAL_CIRCLES = 1;
  public const int MAIN_INITIAL_SCORE = 1;
  public const float MAIN_SCORE_SIZE = 130f;
  public const float MAIN_LIFE_SCALE_OFFSET = 0.1f;
  /// <summary>
  /// Vector3 is a struct, so reading this field yields a copy. Assigning to a component through
  /// ConstantManager.MAIN_LIFE_OFFSET, however, changes the shared value.
  /// </summary>
  public static Vector3 MAIN_LIFE_OFFSET = new Vector3(0, -0.5f, 1f);

  // Powerups.
  public static int[] POWERUP_PRICES = new int[]{40, 30, 20, 10, 10};
  /// <summary>
  /// Has five entries, the same count as POWERUP_PRICES. Arrays are shared references, so writing
  /// an element changes it for every reader.
  /// </summary>
  public static int[] POWERUP_TIMERS = new int[]{300, 300, 300, 100, 100}; 

  // Fingers.
  public const float FINGER_X_SPEED = 0.07f;
  /// <summary>
  /// The x range runs from -2 to 2.
  /// </summary>
  public const float FINGER_MAX_X = 2f;
  public const float FINGER_MIN_X = -2f;
  /// <summary>
  /// The span from FINGER_MIN_ALPHA to FINGER_MAX_ALPHA is 0.5, which is 25 steps of this
  /// increment.
  /// </summary>
  public const float FINGER_ALPHA_INC = 0.02f;
  public const float FINGER_MAX_ALPHA = 1.0f;
  public const float FINGER_MIN_ALPHA = 0.5f;
  
  // Tutorial data.
  public static int TUTORIAL_INITIAL_CIRCLES = 1;
  public static int TUTORIAL_SWIPE_DELAY = 1;
  public static int TUTORIAL_FREEZE_TIMER = 140;
  public static bool SHORT_TUTORIAL = true;
  public static int TUTORIAL_SWIPE_INTERVAL = 60;
  // Pulse depth of the "PRESS NOW!" prompt's alpha while the tutorial waits for a key.
  public static float MAX_BOUNCE_ALPHA = 0.4f;
  // Time scale the game slows to while the tutorial waits for a key.
  public static float TIMESCALE_ON_KEY_WAIT = 0.1f;
  public static string[] TUTORIAL_INTRO = new string[]{"TXT_INTROTUTORIAL_1", "TXT_INTROTUTORIAL_2", "TXT_INTROTUTORIAL_3", string.Empty};
  public static bool TUTORIAL_NAME_SET = false;
  /// <summary>
  /// Fifteen slots. Only indices 4, 5, 6, 9, 11 and 13 hold texts, with two keys each, and the rest
  /// are null, so a reader must check a slot for null before indexing into it.
  /// </summary>
  public static string[][] TUTORIAL_POWERUPS = new string[][]{null, null, null, null, new string[]{"TXT_POWERUPS_1", "TXT_POWERUPS_2"}, new string[]{"TXT_POWERUPS_3", "TXT_POWERUPS_4"}, new string[]{"TXT_POWERUPS_5", "TXT_POWERUPS_6"},
                                                                                             null, null, new string[]{"TXT_POWERUPS_7", "TXT_POWERUPS_8"}, null, new string[]{"TXT_POWERUPS_9", "TXT_POWERUPS_10"},
                                                                                             null, new string[]{"TXT_POWERUPS_11", "TXT_POWERUPS_12"}, null};
  /// <summary>
  /// Eleven entries holding one or two keys each. Unlike TUTORIAL_POWERUPS, no entry is null.
  /// </summary>
  public static string[][] TUTORIAL_CORRECT_SWIPES = new string[][]{new string[]{string.Empty},
                                                                     new string[]{"TXT_CORRECT_SWIPES_1"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_2"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_3", "TXT_CORRECT_SWIPES_4"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_5", "TXT_CORRECT_SWIPES_6"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_7", "TXT_CORRECT_SWIPES_8"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_9", "TXT_CORRECT_SWIPES_10"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_12"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_13"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_14"},
                                                                     new string[]{"TXT_CORRECT_SWIPES_15"}};
  /// <summary>
  /// Fourteen keys in a flat array.
  /// </summary>
  public static string[] TUTORIAL_WRONG_SWIPES = new string[]{"TXT_WRONG_SWIPES_1",
                                                             "TXT_WRONG_SWIPES_2",
                                                             "TXT_WRONG_SWIPES_3",
                                                             "TXT_WRONG_SWIPES_4",
                                                             "TXT_WRONG_SWIPES_5",
                                                             "TXT_WRONG_SWIPES_6",
                                                             "TXT_WRONG_SWIPES_7",
                                                             "TXT_WRONG_SWIPES_8",
                                                             "TXT_WRONG_SWIPES_9",
                                                             "TXT_WRONG_SWIPES_10",
                                                             "TXT_WRONG_SWIPES_11",
                                                             "TXT_WRONG_SWIPES_12",
                                                             "TXT_WRONG_SWIPES_13",
                                                             "TXT_WRONG_SWIPES_14"};

	// Gameplay circle constants.
	public const float CIRCLE_MAX_SCALE = 0.56f;
	/// <summary>
	/// The scale span from 0.5 to 0.56 is 0.06, which is 20 steps of CIRCLE_SCALE_INC.
	/// </summary>
	public const float CIRCLE_MIN_SCALE = 0.5f;
	public const float CIRCLE_TINY_SCALE = 0.02f;
	public const float CIRCLE_SCALE_INC = 0.003f;
  public const float CIRCLE_ARROW_MAX_SCALE = 2.2f;
  /// <summary>
  /// The arrow scale span from 1.9 to 2.2 is 0.3, which is six steps of CIRCLE_ARROW_SCALE_INC.
  /// </summary>
  public const float CIRCLE_ARROW_MIN_SCALE = 1.9f;
  public const float CIRCLE_ARROW_SCALE_INC = 0.05f;
  public const int CIRCLE_WILDCARD_TIMER = 100;

  // Texts on the all text powerup.
  public static float ALLTEXTS_ROTATION_SPEED = 0.7f;
  public static float WILDCARD_ROTATION_SPEED = 5f;

  // Shadow
  public static Color SHADOW_COLOR = new Color(0, 0, 0, 0.4f);
  public static Vector3 SHADOW_OFFSET = new Vector3(0.07f, -0.07f, -0.5f);
  public static float SHADOW_SCALE = 0.1f;
  
  // Color lists for the circles fronts and backs.
  public static Color[] BACK_COLORS = new Color[]{
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF"),
    Util.FromHex("59B4FF")
  };

  /// <summary>
  /// Re-evaluated on every read. Once SkinManager reports a loaded skin it returns the skin's front
  /// palette; before that it returns the built-in FRONT_COLORS array itself, so writing into that
  /// returned array changes the shared field.
  /// </summary>
  public static Color[] COLORS
  {
    get { return SkinManager.IsLoaded() ? SkinManager.GetColors("front") : FRONT_COLORS; }
  }

  /// <summary>
  /// Applies the same switch to the back palette, with BACK_COLORS as the fallback. Every entry of
  /// BACK_COLORS holds one value, so without a skin each index gives the same back colour.
  /// </summary>
  public static Color[] BK_COLORS
  {
    get { return SkinManager.IsLoaded() ? SkinManager.GetColors("back") : BACK_COLORS; }
  }

  /// <summary>
  /// Twenty-one entries, with the first four values repeated at indices 10 to 13.
  /// </summary>
  public static Color[] FRONT_COLORS = new Color[]{
    Util.FromHex("E9573E"),
    Util.FromHex("F6BB43"),
    Util.FromHex("36BC9B"),
    Util.FromHex("967BDC"),
    Util.FromHex("DB4453"),
    Util.FromHex("8CC051"),
    Util.FromHex("3BAED8"),
    Util.FromHex("D870AD"),
    Util.FromHex("554D56"),
    Util.FromHex("EAC300"),
    Util.FromHex("E9573E"),
    Util.FromHex("F6BB43"),
    Util.FromHex("36BC9B"),
    Util.FromHex("967BDC"),
    Util.FromHex("25fff0"),
    Util.FromHex("136fff"),
    Util.FromHex("1850ac"),
    Util.FromHex("6f3f89"),
    Util.FromHex("8e3c70"),
    Util.FromHex("c95b82"),
    Util.FromHex("f38861")
  };
  
  //re-purpose the color constants for the opponent replacement colors list
  public static Color[] REPLACEMENT_COLORS = new Color[]{
  Util.FromHex("4d8cb3"), // 1.45 245 D0 blue
  Util.FromHex("15743C"), // 1.44 25 GD green
  Util.FromHex("FB930C"), // 1.56 30 3D orange
  Util.FromHex("D33D58"), // 1.49 45 GD magenta
  Util.FromHex("B13A22"), // 1.55 30 GD Vivid orange
  Util.FromHex("989C2E"), // 1.57 50 3D  yellow / dark
  Util.FromHex("4E0E31"),  // 1.48 50 3D magenta dark
  Util.FromHex("13818E") // 1.57 50 3D turquoise dark
  };

  /// <summary>
  /// Eight entries, the same count as REPLACEMENT_COLORS above.
  /// </summary>
  public static Color[] MC_COLORS = new Color[]{
    Util.FromHex("000000"),
    Util.FromHex("999999"),
    Util.FromHex("333333"),
    Util.FromHex("666666"),
    Util.FromHex("555555"),
    Util.FromHex("444444"),
    Util.FromHex("888888"),
    Util.FromHex("222222")
  };

  /// <summary>
  /// MENU and GAMEPLAY_BACKGROUND share the value 0, so they compare equal, and converting 0 back
  /// to a name can yield either one.
  /// </summary>
  public enum GUIDepth
  {
    MENU = 0,
    SPRITE = -100,
    POPUP = -1000,
    POPUP_TIMER = -1001,
    GAMEPLAY_BACKGROUND = 0,
    GAMEPLAY_ELEMENTS = 10,
    GAMEPLAY_BALL = 20,
    GAMEPLAY_FIRE = 150,
    GAMEPLAY_ENEMY = 300,
    GAMEPLAY_ENEMY_FIRE = 500,
    GAMEPLAY_EXPLOSIONS = 1200,
    GAMEPLAY_OVERLAY = 5000
  }

  /// <summary>
  /// Static rather than const, so other code can change the scene name at run time.
  /// </summary>
  public static string IntroScene = "MainScreen";

  // Carousel scale.
  public static float LARGE_CAROUSEL_ITEM_SCALE = 1.3f;
  public static float SMALL_CAROUSEL_ITEM_SCALE = 1f;
  public static float DISTANCE_BETWEEN_CARDS = 5f;

  // Store.
  public const float STORE_SPACING = 0.23f;
}
