/*
 * Runs the core game loop and holds, in static fields, the run state that other scripts read, such
 * as CurrentHeight, ChallengeData and StartMoving, which LevelElement uses to place and scroll
 * itself. Start sets that state from ChallengeData and Reset and prepares the overlays, on-screen
 * buttons and texts. Each Update eases Time.timeScale toward TargetTimeScale, waits out any input
 * block, and advances height and background speed while StartMoving is set. A challenge is won
 * once it reaches its EndPoint, which leads through WinGame to SaveScore. In tutorial mode
 * ShowKey, UpdateKey and the OnGUI buttons step through two key prompts; otherwise the score text
 * is refreshed and pulsed.
 */
using SmartIAPLib.DataModels;
using System;
using System.IO;

using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Main logic script for game, it keeps track of hardware / software input
/// </summary>
public class MainLogic : MonoBehaviour {

    // Current height on the main logic,
    // it increments over time
    public static float  CurrentHeight;
    public static float  MaxHeight;
    public static float  Score;
    /// <summary>
    /// Counted in frames: each Update decrements it and returns early while it is above zero, so
    /// BlockInput(10) skips ten frames of movement, key fading and score updates, though the time
    /// scale still eases.
    /// </summary>
    private static int    BlockInputDuration;
    private static int    AdjustCounter;
    /// <summary>
    /// Start resets height and score only while this is true and then sets it back to true, so a
    /// false value keeps the previous run's state for exactly one Start.
    /// </summary>
    public static bool   Reset = true;
    public static Challenge ChallengeData;
    public static RollingBackground Roller;
    public static float IncreasingYSpeed;
    public static float TargetTimeScale = 1.0f;
    /// <summary>
    /// -1 means no tutorial prompt; 0 is the tutorial start or a prompt just hidden; 1 and 2 name
    /// the key currently shown by ShowKey.
    /// </summary>
    public static int WaitingForKey = -1;
    public static bool WaitingForPayment;
    public static bool ShowSaveMe;
    public static bool TouchInProgress;
    public static bool IsFalling;
    public static bool StartMoving;
    public static bool TutorialMode = false;
    public static TextMesh FirstElementText;
    public static GameObject PoopyObject;
    public static Poopy PoopyScript;
    public TextMesh ScoreText;
    public TextMesh ScoreTextShadow;
    public TextMesh PressText;
    public SpriteRenderer PressButton;

    private float[] m_arrPreviousSwipes = new float[] {
        0.1f, 0.2f
    };
    
    private const float WHEEL_MULT = 1.0f;
    private const float TOUCH_MULT = 0.02f;
    private const float TOUCH_EPS = 0.0001f;
    private const int STOP_DELAY = 5;
    private const int TAP_COUNTER_LIMIT = 20;
    
    private const float STARTING_SPEED = 0.08f;
    
    private int m_nTouchCounter = 0;
    
    private int m_nTapCounter = 0;
    private bool m_bWon = false;
    
    private PurchaseOverlay m_purchaseOverlay;

    private Rect m_leftButtonRect;
    private Rect m_rightButtonRect;
    private Texture2D m_leftSprite;
    private Texture2D m_rightSprite;
    private GUIStyle m_buttonStyle;
    
    private int m_nTutorialIndex = 0;
    
    private float m_fKeyAlpha = 0.0f;
    private float m_fBouncingAlpha = 0.0f;
    private float m_fTargetAlpha = 0.0f;
    
    private float m_fOldScore = 0.0f;
    
    /// <summary>
    /// Rests at the minimum until a score change starts the pulse in UpdateScore.
    /// </summary>
    private float m_fScoreScale =  SCORE_SCALE_MIN;
    private float m_fScoreInc = 0.02f;
    private static float SCORE_SCALE_MIN = 0.3f;
    private static float SCORE_SCALE_MAX = 0.4f;
    
    
    private bool m_bAnimateScore = false;
    
    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Start() {
        // If play is first time, default tutorial mode
        if(PlayerPrefs.GetInt("PLAYED_TUTORIAL") == 0) {
            // PLAYED_TUTORIAL is 0 until CompleteTutorial stores 1, so the tutorial runs on every
            // start until it is finished.
            TutorialMode = true;
            WaitingForKey = 0;
        } else {
            WaitingForKey = -1;
        }

        // Resets any slowdown left from a previous run, since Update only eases toward
        // TargetTimeScale.
        Time.timeScale = 1f;
        
        // Script access
        PoopyObject = GameObject.Find("Poopy");
        // Needs a scene object named Poopy with a Poopy component.
        PoopyScript = PoopyObject.GetComponent<Poopy>();
        IsFalling = false;
        
        Roller = GetComponent<RollingBackground>();

        m_purchaseOverlay = 
            OverlayManager.GetInstance()
                          .GetOverlay("PurchaseOverlay")
                          .GetComponent<PurchaseOverlay>();
        
        OverlayManager.GetInstance().SetVisible(false, "ToolOverlay");

        OverlayManager.GetInstance()
                      .SetVisible(true, "PurchaseOverlay");

        bool allowPausing = true;
        
        if(ChallengeData != null) {
            if(Reset) {
                // A challenge begins at its own StartingPoint rather than at zero.
                CurrentHeight = ChallengeData.StartingPoint;
                Score = 0.0f;
            }
            
            Reset = true;
            PlayerPrefs.SetInt("LASTCOLOR", ChallengeData.BackgroundColor);

            Camera.main.backgroundColor =
                    ConstantManager.BK_COLORS[ChallengeData.BackgroundColor];
            
            // Index 0 hides the purchase overlay; the alltexts file then shows it again and turns
            // the pause button off.
            OverlayManager.GetInstance()
                .SetVisible(ChallengeData.Index == 0 ? false : true,
                         "PurchaseOverlay");
            
            if(ChallengeData.File.Equals("alltexts")) {
                allowPausing = false;
                OverlayManager.GetInstance()
                    .SetVisible(true,
                                "PurchaseOverlay");
            }
        } else {
            // A free run starts at 0; Reset false keeps its height and score too.
            if(Reset) {
                CurrentHeight = 0.0f;
                Score = 0.0f;
            }
            
            Reset = true;
            Camera.main.backgroundColor = ConstantManager.BK_COLORS[0];
        }
            
        // Height grows by this much per frame at time scale 1, so 0.08 takes about 125 frames to
        // cover 10 units.
        IncreasingYSpeed = STARTING_SPEED;
        UserManager.NewGame = true;
        
        WaitingForPayment = false;
        
        m_purchaseOverlay.SetPauseButton(allowPausing);
        
        // Render left right keys to the screen
        // Rendering for arrow keys
        float fButtonSide =
                Screen.width * 0.16f;
        // On a 1000-pixel-wide screen each button is 160 square with a 10 margin: the left at x
        // 10, the right at x 830, both at y height minus 170.
        float fButtonOffset =
                Screen.width * 0.01f;
        
        m_leftButtonRect =
                new Rect(fButtonOffset,
                         Screen.height - fButtonOffset - fButtonSide,
                         fButtonSide,
                         fButtonSide);
        
        m_rightButtonRect =
                new Rect(Screen.width - fButtonOffset - fButtonSide,
                         Screen.height - fButtonOffset - fButtonSide,
                         fButtonSide,
                         fButtonSide);
        
        m_leftSprite = SkinManager.GetTexture("btn_jump");
        m_rightSprite = SkinManager.GetTexture("btn_attack");

		m_buttonStyle = ScreenManager.GetInstance()
				.GetDefaultSkin().GetStyle("Title");

        // Initialize texts
        // Hide PressText and PressButton
        PressText.text = string.Empty;
        PressButton.sprite = null;
        PressButton.transform.localScale = Vector2.one * 0.5f;
        // 1000 puts the prompt above the score at 320 and level texts at 319.
        PressText.renderer.sortingOrder = 
                PressButton.sortingOrder = 1000;
                
        // Set Time scale again.
        TargetTimeScale = 1.0f;
        
        // Set text to the score text
        ScoreText.text = ScoreTextShadow.text = string.Empty;
        ScoreText.renderer.sortingOrder = 320;
        ScoreTextShadow.renderer.sortingOrder = 319;
    }
    
    public void OnDestroy() {
        // Pausing stays off once this scene is gone.
        m_purchaseOverlay.SetPauseButton(false);   
    }
    
    /// <summary>
    /// Wins the game, Checks if the player is logged in
    /// then displays achievement
    /// </summary>
    public void WinGame() {
        
        SoundManager.GetInstance().PlaySound("applause", false);
        
        // Only the distance covered in this run counts: a challenge starting at 100 and won at
        // height 350.7 adds 250.
        int nDifference = Mathf.FloorToInt(ChallengeData == null ?
                                                  CurrentHeight :
                                                  MainLogic.CurrentHeight
                                                  - ChallengeData.StartingPoint);
        
        if(nDifference > 0) {
            UserManager.LastDistance += nDifference;
        }

        UserManager.DistanceToAdd = UserManager.LastDistance > 0;
        
        string allTextsScreen = "AllTextsScreen";

        // Runs before ChallengeData.Complete, so SaveScore reads Completed as it stood before that
        // call.
        SaveScore();

        if(ChallengeData != null) {
            ChallengeData.Complete(this);
        }

        // A run started from AllTextsScreen returns there; any other goes to EndGameScreen.
        ScreenManager.GetInstance()
            .Go(
                ScreenManager.GetInstance().GetScreenName()
                     == allTextsScreen
                     ? allTextsScreen
                     : "EndGameScreen");
    }

    /// <summary>
    /// Saves the score system, handles anything that has to be calculated
	/// for achievement screen.
    /// </summary>
    public void SaveScore() {

        UserManager.CoinsToAdd = true;

        // A free run rewards its score; a challenge gives CompletedReward if already completed,
        // else Reward.
        UserManager.LastReward =
            ChallengeData == null
                ? ((int) Score)
                : (ChallengeData.Completed
                       ? ChallengeData.CompletedReward
                       : ChallengeData.Reward);

        UserManager.LastScore = (int) Score;
        
        // The tutorial challenge pays its reward only while PLAYED_TUTORIAL is still 0.
        if(ChallengeData != null && ChallengeData.Index == 0) {
            UserManager.LastReward =
                (PlayerPrefs.GetInt("PLAYED_TUTORIAL") == 0)
                    ? ChallengeData.Reward
                    : 0;
        }

        int nTotalScore = PlayerPrefs.GetInt("MAX_SCORE", 0);
        
        if(nTotalScore < UserManager.LastScore) {
            PlayerPrefs.SetInt("MAX_SCORE", UserManager.LastScore);
        }
        
        if(ChallengeData == null) {
        	AchievementManager.GetInstance().Track("GAMES_PLAYED",
				                                       1,
				                                       AchievementManager.TargetType.Increment);
        }
        
        if(Social.localUser.authenticated) {
		   Social.ReportScore(UserManager.LastScore,
                              "LEADERBOARD_ID",
                              null);
        }
        
        // A zero score is still reported to the leaderboard but skips achievements and
        // PublishScore.
        if(UserManager.LastScore == 0) {
            return;
        }
        
		AchievementManager
				.GetInstance().Track("SCORE_CURRENT",
				                     UserManager.LastScore,
				                     AchievementManager.TargetType.Overwrite);

		// Must run before SCORE_HIGH is updated below, or the new score would be compared with
		// itself.
		if(AchievementManager
              .GetInstance()
              .Get("SCORE_HIGH") < UserManager.LastScore) {
			AchievementManager.GetInstance()
					.Track("SCORE_CONSECUTIVE_HIGH",
					       1,
					       AchievementManager.TargetType.Increment); 
		}

	    AchievementManager.GetInstance()
			.Track("SCORE_HIGH",
			       UserManager.LastScore,
			       AchievementManager.TargetType.IfLarger);

        if(AchievementManager.GetInstance()
                .Get("PW_BOUGHT_GAME") <= 0) {
            AchievementManager.GetInstance()
            	.Track("SCORE_HIGH_NOPOWERUPS",
					UserManager.LastScore,
					AchievementManager.TargetType.IfLarger);
        }
        
        MultiplayerManager.GetInstance().PublishScore();
    }

    /// <summary>
    /// Updates this instance.
    /// </summary>
    public void Update() {

        if(PopupManager.IsShowing()) {
            return;
        }
        
        float fDifference = 
                MainLogic.TargetTimeScale - Time.timeScale;
            
        // Closes a fifth of the gap per frame: from 1.0 toward a target of 0.5 the next frame is
        // 0.9, then 0.82.
        Time.timeScale +=
                    fDifference / 5.0f;
        
        if(BlockInputDuration > 0) {
            BlockInputDuration--;
            return;
        }
        
        if(StartMoving) {
            // LevelElement adds this vector to its position each frame, so level elements scroll
            // at the rate height grows.
            RollingBackground.Speed = new Vector3(0.0f,
                                                  IncreasingYSpeed * Time.timeScale);
            
            CurrentHeight += IncreasingYSpeed * Time.timeScale;
            
            // A challenge is won once its end point is reached.
            if(ChallengeData != null && !m_bWon && CurrentHeight >= ChallengeData.EndPoint) {
                m_bWon = true;
                WinGame();
            }
        }
        
        // Standard 
        UpdateKey();
        
        if(TutorialMode) {
            // m_nTutorialIndex makes each prompt fire once, the jump prompt past 10.5 and the
            // attack prompt past 23.
            if(CurrentHeight > 10.5f && m_nTutorialIndex == 0) {
                ShowKey("PRESS NOW!", "btn_jump", 1);
                m_nTutorialIndex ++;
            }
            
            if(CurrentHeight > 23.0f && m_nTutorialIndex == 1) {
                ShowKey("PRESS NOW!", "btn_attack", 2);
                m_nTutorialIndex ++;
            }
        } else {
            UpdateScore();
        }
    }
    
    private void UpdateScore() {
        // Score is compared with the last shown value, so the text is rebuilt and the pulse
        // started only on change.
        if(Score != m_fOldScore) {
            ScoreText.text = 
                ScoreTextShadow.text = string.Empty + Score;
            
            m_fOldScore = Score;
            m_bAnimateScore = true;
        }

        if(m_bAnimateScore) {
            // With steps of 0.02 from 0.3 the scale climbs to about 0.42, turns, falls to about
            // 0.28 and stops; the next pulse starts from there. Only ScoreText is scaled, not its
            // shadow.
            m_fScoreScale += m_fScoreInc;

            if(m_fScoreScale > SCORE_SCALE_MAX) {
                m_fScoreInc = -m_fScoreInc;
            }

            if(m_fScoreScale < SCORE_SCALE_MIN) {
                m_fScoreInc = -m_fScoreInc;
                m_bAnimateScore = false;
            }
        }

        ScoreText.transform.localScale = Vector2.one * m_fScoreScale;
    }
    
    /// <summary>
    /// Blocks the input.
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    public static void BlockInput(int duration) {
        BlockInputDuration = duration;
    }

    /// <summary>
    /// Raises the GU event.
    /// </summary>
    public void OnGUI() {

        GUI.color = Color.white;
        
        if(GUI.Button(m_leftButtonRect,
                       m_leftSprite, m_buttonStyle)) {
            // Buttons act only while the matching tutorial prompt is shown, since the index is
            // already advanced past the ShowKey call.
            if(m_nTutorialIndex == 1) {
                HideKey();
            }
        }
        
        if(GUI.Button(m_rightButtonRect,
                      m_rightSprite, m_buttonStyle)) {
            // The attack press is the last tutorial step, so it also finishes the tutorial and
            // clears WaitingForKey.
            if(m_nTutorialIndex == 2) {
                HideKey();
                CompleteTutorial();
                WaitingForKey = -1;
            }
        }
    }
	
	/// <summary>
	/// Updates the key.
	/// </summary>
	public void UpdateKey() {
        float fDifference = m_fTargetAlpha - m_fKeyAlpha;
        // Alpha moves a tenth of the way to its target each frame; targets of 1.1 and -0.1 lie
        // past the visible range so it actually reaches full and zero.
        m_fKeyAlpha += fDifference / 10.0f;
        
        // The ping-pong value is subtracted from the alpha, making a shown prompt flicker between
        // full and partly faded.
        m_fBouncingAlpha =
                Mathf.PingPong(Time.realtimeSinceStartup,
                               ConstantManager.MAX_BOUNCE_ALPHA);
        PressButton.color =
            PressText.color = new Color(PressText.color.r,
                                 PressText.color.g,
                                 PressText.color.b,
                                 m_fKeyAlpha - m_fBouncingAlpha);
        
        // Slowdown starts only once the prompt is fully faded in; HideKey restores time scale 1.
        if(m_fKeyAlpha >= 1.0f) {
            // Key is shown
            TargetTimeScale = ConstantManager.TIMESCALE_ON_KEY_WAIT;
        }
	}

    /// <summary>
    /// Pauses the timeScale and shows key.
    /// </summary>
    public void ShowKey(string text, string texture, int key) {
        PressText.text = text;
        PressButton.sprite = SkinManager.GetTexture(texture).ToSprite();
        m_fTargetAlpha = 1.1f;
        // UpdateKey does the fading and slowdown; this only sets the targets.
        WaitingForKey = key;
    }
    
    /// <summary>
    /// Continues the game by moving timescale to normal
    /// </summary>
    public void HideKey() {
        m_fTargetAlpha = -0.1f;
        TargetTimeScale = 1.0f;
        // 0 rather than -1, so later tutorial prompts can still set it.
        WaitingForKey = 0;
    }

    /// <summary>
    /// Completes the tutorial.
    /// </summary>
    public void CompleteTutorial() {
        TutorialMode = false;
        // Start reads this key to skip the tutorial on later runs.
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        AchievementManager.GetInstance().Track("TUTORIAL", 1, AchievementManager.TargetType.Overwrite);
    }
}
