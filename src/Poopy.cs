/*
 * Drives the player character in a world turned on its side: gravity and jump impulses act along
 * world x, so x is the vertical axis and falling past x = -15 loses the game. Awake loads optional
 * skin settings and sprite sets, and Start sets up physics and the floating message. Each Update
 * reads touches, runs the death animation, tweens the message, and counts down the invincibility
 * and slash timers. Trigger callbacks collect coins and kill the character on obstacles through
 * LoseGame, which leads to a save-me popup whose buttons call CollisionSaved or CollisionFailed.
 * Animate advances whichever sprite sequence is active, at a speed its caller supplies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Poopy : MonoBehaviour
{
    /// <summary>
    /// Start applies this to the x component of Physics2D.gravity, so bodies fall toward negative
    /// x.
    /// </summary>
    public const float GRAVITY = -16f;
    public const float JUMP_FORCE = 10f;
    /// <summary>
    /// Sets the starting death timer and the base message tween length, in roughly 60-per-second
    /// frame ticks.
    /// </summary>
    public const float STANDARD_DURATION = 70f;
    /// <summary>
    /// Slash length in ticks that drop by about 1 per frame at 60 fps, so about 0.67 s.
    /// </summary>
    public const float SLASH_DURATION = 40f;
    /// <summary>
    /// The ground jump counts as one, so a single extra jump is allowed in the air.
    /// </summary>
    public const int JUMPS_LIMIT = 2;

    public GameObject Ball;
    public SpriteRenderer PoopySprite;
    public SpriteRenderer DeadPoopySprite;
    public GameObject Message;

    public Rigidbody2D PhysicalPoopy;
    public Collider2D BodyCollider2D;
    public CollisionDetector FootCollider;
    public CollisionDetector HeadCollider;

    public enum Animation
    {
        Wobble,
        Animate,
        Auto,
        None
    }

    /// <summary>
    /// Awake can replace this with the skin's ANIMATION value, and Enum.Parse throws on a name that
    /// is not in the enum.
    /// </summary>
    public Poopy.Animation AnimationType = Animation.Wobble;

    public Sprite[] MoveAnimation;
    public Sprite[] DeadAnimation;
    public Sprite[] JumpAnimation;
    public Sprite[] SlashAnimation;

    /// <summary>
    /// Trigger enter sets this and trigger exit clears it. While it is false, Update eases y toward
    /// 5.
    /// </summary>
    public bool BodyInCollision = false;

    private bool m_bInvincible = false;
    /// <summary>
    /// Set to 600 by SetInvincible and lowered by about 1 per 60 fps frame, so it lasts roughly 10
    /// s.
    /// </summary>
    private float m_fInvincibleCounter = 0;
    /// <summary>
    /// Set to 12 by SetInvincible and lowered each frame by the background scroll speed, so
    /// invincibility also ends after enough distance.
    /// </summary>
    private float m_fInvincibleMeter = 0;
    private int m_nTimer = 0;
    /// <summary>
    /// Counts jumps since the last landing. Update's landing check resets it.
    /// </summary>
    private int m_nJumps = 0;
    private int m_nRedFlashDuration = 0;

    // Message Animation
    private float m_fMessageTimer = 0f;
    /// <summary>
    /// STANDARD_DURATION times the ShowMessage multiplier, or 70 after HideMessage.
    /// </summary>
    private float m_fMessageDuration = 0f;
    /// <summary>
    /// True makes the tween grow the message, false makes it shrink.
    /// </summary>
    private bool m_bMessageShow = false;
    /// <summary>
    /// Set only when the challenge has Index 0. When its tween ends, Update turns the renderer off
    /// without calling HideMessage.
    /// </summary>
    private bool m_bTutorialMessageShow = false;
    private static float MESSAGE_SHOW_SCALE = 0.2f;
    private static float MESSAGE_HIDE_SCALE = 0.01f;
    private MeshRenderer MessageRenderer = null;

    // Dead Animation 
    private bool m_bDying = false;
    private float m_fFallDuration = 50f;
    /// <summary>
    /// Lowered by the die multiplier on each dying Update. Zero at LoseGame time makes LoseGame
    /// show the popup at once.
    /// </summary>
    private float m_fDieTimer = STANDARD_DURATION;
    /// <summary>
    /// A fractional frame position in DeadAnimation, advanced by the die multiplier.
    /// </summary>
    private float m_fDieSpriteIndex = 0f;

    // Sprite Animation
    private int m_nCurrentSpriteIndex = 0;
    /// <summary>
    /// The slash, jump and walk sequences share this fractional position, so switching sequence
    /// must reset it to 0.
    /// </summary>
    private float m_fSpriteIndex = 0f;
    /// <summary>
    /// Builds up walk speed until it passes 1.1, then plays a step sound and restarts.
    /// </summary>
    private float m_fStepIndex = 0f;
    private bool m_bJumping = false;
    private bool m_bSlashing = false;
    /// <summary>
    /// The x where the first jump began. Update treats a return to within 0.03 of it as landing.
    /// </summary>
    private float m_fLastJumpPosition = 0f;

    // Custom animations speeds
    private float m_fAnimationMultiplier = 1f;
    private float m_fJumpAnimationMultiplier = 1f;
    private float m_fDieAnimationMultiplier = 1f;
    private float m_fSlashAnimationMultiplier = 1f;

    // Slash sword
    private float m_fSlashTimer = SLASH_DURATION;
    /// <summary>
    /// Frames to hold the last slash sprite before the slash plays backward.
    /// </summary>
    private float m_fSlashHoldTimer = 0;
    private int m_nCoinValue = ConstantManager.COIN_VALUE;
    /// <summary>
    /// +1 plays the slash forward and -1 plays it in reverse once the hold ends.
    /// </summary>
    private float m_fSlashMultiplier = 1f;

    /// <summary>
    /// Every skin variable is optional and keeps its default when absent.
    /// </summary>
    public void Awake()
    {
        if (SkinManager.HasVar("ANIMATION"))
        {
            AnimationType = (Poopy.Animation)System.Enum.Parse(typeof(Poopy.Animation), SkinManager.GetVar("ANIMATION"));
        }
        if (SkinManager.HasVar("ANIMATION_SPEED"))
        {
            // Invariant culture makes "1.5" parse the same under any device locale.
            m_fAnimationMultiplier = float.Parse(SkinManager.GetVar("ANIMATION_SPEED"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (SkinManager.HasVar("DIE_ANIMATION_SPEED"))
        {
            string value = SkinManager.GetVar("DIE_ANIMATION_SPEED");
            m_fDieAnimationMultiplier = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (SkinManager.HasVar("JUMP_ANIMATION_SPEED"))
        {
            string value = SkinManager.GetVar("JUMP_ANIMATION_SPEED");
            m_fJumpAnimationMultiplier = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (SkinManager.HasVar("SLASH_ANIMATION_SPEED"))
        {
            string value = SkinManager.GetVar("SLASH_ANIMATION_SPEED");
            m_fSlashAnimationMultiplier = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (SkinManager.HasVar("COIN_VALUE"))
        {
            m_nCoinValue = int.Parse(SkinManager.GetVar("COIN_VALUE"));
        }
        DeadAnimation = SkinManager.GetAllSprites("anim_die").ToArray();
        MoveAnimation = SkinManager.GetAllSprites("anim_walk").ToArray();
        JumpAnimation = SkinManager.GetAllSprites("anim_jump").ToArray();
        SlashAnimation = SkinManager.GetAllSprites("anim_slash").ToArray();
        // Assumes the skin has at least one walk sprite, or this index throws.
        PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];

        // Disable movement during intro
        MainLogic.StartMoving = false;
    }

    // Use this for initialization
    public void Start()
    {
        // Setting Gravity
        Physics2D.gravity = new Vector2(Poopy.GRAVITY, 0.0f);

        // Getting Colliders.
        PhysicalPoopy = GetComponent<Rigidbody2D>();
        BodyCollider2D = GetComponent<Collider2D>();

        // Message pre-init
        MessageRenderer = Message.GetComponent<MeshRenderer>();
        // Clears the text so nothing shows until ShowMessage. Sorting order 25 draws the message
        // over renderers with lower orders.
        Message.GetComponent<TextMesh>().text= string.Empty;
        MessageRenderer.sortingOrder = 25;
        // Sets the shrink tween state with an empty, disabled message, so nothing is visible.
        HideMessage();

        // ShowSaveMe is set when the player went to buy coins from the save-me popup. With the die
        // timer at 0, LoseGame reopens the popup immediately on return.
        if (MainLogic.ShowSaveMe)
        {
            m_fDieTimer = 0f;
            LoseGame();
            MainLogic.ShowSaveMe = false;
        }
        // SetInvincible(true) starts the same 600/12 countdown as a bought save. Update re-enables
        // it whenever god mode still holds.
        if (DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE)
        {
            SetInvincible(true);
        }
        // Also clears any dying state the ShowSaveMe branch just set, leaving only its popup.
        SetDead(false);
        m_fDieSpriteIndex = 0f;
    }

    /// <summary>
    /// The slash sequence takes priority over jump, and jump over walk. Each branch compares the
    /// integer frame with the current one so the sprite is only reassigned on a change.
    /// </summary>
    public void Animate(float speed)
    {
        if (m_bSlashing)
        {
            // Example: with 4 slash sprites, speed 0.25 and both multipliers 1, the last frame is
            // passed after 16 calls.
            m_fSpriteIndex += m_fSlashMultiplier * speed * m_fSlashAnimationMultiplier;
            if (m_fSpriteIndex >= 0 && m_fSpriteIndex < SlashAnimation.Length)
            {
                if ((int)m_fSpriteIndex != m_nCurrentSpriteIndex)
                {
                    m_nCurrentSpriteIndex = (int)m_fSpriteIndex;
                    PoopySprite.sprite = SlashAnimation[m_nCurrentSpriteIndex];
                }
                // Refilled on every in-range call, so the hold countdown only starts once the
                // index runs past the end.
                m_fSlashHoldTimer = 4;
            }
            else if (m_fSpriteIndex >= SlashAnimation.Length)
            {
                // Clamp01 limits a long frame to one tick, so a frame hitch cannot skip the hold.
                m_fSlashHoldTimer -= Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);
                m_nCurrentSpriteIndex = SlashAnimation.Length - 1;
                PoopySprite.sprite = SlashAnimation[m_nCurrentSpriteIndex];
                if (m_fSlashHoldTimer < 0)
                {
                    // The index now walks back through the frames. Below 0 it stays on frame 0
                    // until Update's slash timer ends the slash.
                    m_fSlashMultiplier = -1f;
                }
            }
            else if (m_fSpriteIndex < 0)
            {
                m_nCurrentSpriteIndex = 0;
                PoopySprite.sprite = SlashAnimation[m_nCurrentSpriteIndex];
            }
        }
        else if (m_bJumping)
        {
            m_fSpriteIndex += speed * m_fJumpAnimationMultiplier;
            if (m_fSpriteIndex < JumpAnimation.Length)
            {
                if ((int)m_fSpriteIndex != m_nCurrentSpriteIndex)
                {
                    m_nCurrentSpriteIndex = (int)m_fSpriteIndex;
                    PoopySprite.sprite = JumpAnimation[m_nCurrentSpriteIndex];
                }
            }
            else
            {
                // Holding the final jump frame is half of Update's landing test.
                m_nCurrentSpriteIndex = JumpAnimation.Length - 1;
                PoopySprite.sprite = JumpAnimation[m_nCurrentSpriteIndex];
            }
        }
        else
        {
            // Step sounds follow raw speed, not the skin's walk speed multiplier.
            m_fStepIndex += speed;
            if (m_fStepIndex > 1.1f)
            {
                SoundManager.GetInstance().PlaySound("scroll", false);
                m_fStepIndex = 0f;
            }
            m_fSpriteIndex += speed * m_fAnimationMultiplier;
            if (m_fSpriteIndex >= MoveAnimation.Length)
            {
                // Wraps the walk cycle. The fraction past the end is dropped.
                m_fSpriteIndex = 0;
            }
            if ((int)m_fSpriteIndex != m_nCurrentSpriteIndex)
            {
                m_nCurrentSpriteIndex = (int)m_fSpriteIndex;
                PoopySprite.sprite = MoveAnimation[Mathf.Clamp(m_nCurrentSpriteIndex, 0, MoveAnimation.Length - 1)];
            }
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // A kinematic body does not move under forces, which freezes the character while a popup
        // is open. Returning early also pauses the timers and stops the dying branch from
        // reopening the popup every frame.
        if (PopupManager.IsShowing())
        {
            PhysicalPoopy.isKinematic = true;
            return;
        }
        else
        {
            PhysicalPoopy.isKinematic = false;
        }
        if (!MainLogic.StartMoving)
        {
            // Movement begins on the first ground contact after Awake or a loss disabled it.
            if (FootCollider.InCollision())
            {
                MainLogic.StartMoving = true;
            }
        }

        // Landing requires being back near the jump's start x and the current frame matching the
        // last jump frame. Both jump counters reset together.
        if (PoopySprite.transform.position.x < m_fLastJumpPosition + 0.03f && m_nCurrentSpriteIndex == JumpAnimation.Length - 1)
        {
            m_bJumping = false;
            m_nJumps = 0;
        }

        // If a touch or click...
        if (Input.touches.Length > 0)
        {
            foreach(Touch t in Input.touches) {
                if (t.phase == TouchPhase.Began) {
                    // Unity measures touch y from the bottom, so only taps on the lower half
                    // count. The middle third of that half does nothing.
                    if (t.position.y < Screen.height/2) {
                        // WaitingForKey 1 allows only jump, 2 allows only slash, and a negative
                        // value allows both.
                        if (t.position.x < Screen.width*.33f && (MainLogic.WaitingForKey == 1 || MainLogic.WaitingForKey < 0)) {
                            SetJumping(Poopy.JUMP_FORCE);
                        } else if (t.position.x > Screen.width * 0.66f && (MainLogic.WaitingForKey == 2 || MainLogic.WaitingForKey < 0)) {
                            SetSlashing(true);
                        }
                    }
                }
            }
        }

        // If is Dying
        if (m_bDying)
        {
            if (m_fDieTimer > 0)
            {
                // Example with 8 death sprites and multiplier 1: frames 0 to 7 show over 8
                // Updates, then the timer is forced to 0.
                m_fDieTimer -= m_fDieAnimationMultiplier;
                DeadPoopySprite.sprite = DeadAnimation[(int)m_fDieSpriteIndex];
                if ((int)m_fDieSpriteIndex < DeadAnimation.Length - 1)
                {
                    m_fDieSpriteIndex += m_fDieAnimationMultiplier;
                }
                else
                {
                    m_fDieTimer = 0f;
                }
            }
            else { // if dying but done
                // A challenge with Index 0 does not end on death: it rolls the level back by one
                // unit of height, moves every LevelElement down 1 in y, and revives with a fresh
                // death animation.
                if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0) {
                    MainLogic.Roller.RollBack ();
                    MainLogic.CurrentHeight --;
                    foreach(LevelElement e in GameObject.FindObjectsOfType(typeof(LevelElement))) {
                        e.transform.position = new Vector3(e.transform.position.x, e.transform.position.y - 1, e.transform.position.z);
                    }
                    SetDead(false);
                    m_fDieTimer = Poopy.STANDARD_DURATION;
                    m_fDieSpriteIndex = 0f;
                } else {
                    // Reached on every dying Update after the animation, but the popup's early
                    // return above stops it from stacking.
                    ShowSavemePopup ();
                }
            }
        }

        if (m_fMessageTimer < m_fMessageDuration)
        {
            // The timer goes up by about 1 per 60 fps frame, so a duration of 70 takes about 1.2
            // s.
            m_fMessageTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);
            float startValue;
            float distance;
            AnimationManager.AnimationType type;
            if (m_bMessageShow)
            {
                startValue = Poopy.MESSAGE_HIDE_SCALE;
                // The message grows from 0.01 to 0.2 with an elastic ease-out. The else branch
                // shrinks it from 0.2 to 0.01 with a back ease-in.
                distance = Poopy.MESSAGE_SHOW_SCALE - Poopy.MESSAGE_HIDE_SCALE;
                type = AnimationManager.AnimationType.ElasticEaseO;
            }
            else
            {
                startValue = Poopy.MESSAGE_SHOW_SCALE;
                distance = Poopy.MESSAGE_HIDE_SCALE -Poopy.MESSAGE_SHOW_SCALE;
                type = AnimationManager.AnimationType.BackEaseI;
            }
            float value = AnimationManager.Tween(m_fMessageTimer, startValue, distance, m_fMessageDuration, type);
            Message.transform.localScale = new Vector3(value, value, 1f);
        }
        else if (m_bMessageShow && !m_bTutorialMessageShow)
        {
            // When a shown message finishes growing, this starts the shrink tween. When the shrink
            // ends, the branch below turns the renderer off.
            HideMessage();
        }
        else
        {
            MessageRenderer.enabled = false;
        }

        // If is invincible...
        if (m_bInvincible)
        {
            m_fInvincibleCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);
            m_fInvincibleMeter -= RollingBackground.Speed.y;
            // Time.time ping-pongs the alpha between 0 and 1 over a 2-second cycle.
            PoopySprite.color = new Color(PoopySprite.color.r, PoopySprite.color.g, PoopySprite.color.b, Mathf.PingPong(Time.time, 1f));
            if (m_fInvincibleCounter < 0 || m_fInvincibleMeter < 0)
            {
                // Turns invincibility off, unless god mode is on, in which case the counters
                // refill.
                SetInvincible(DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE);
            }
        }

        // To make poopy always face forward
        transform.rotation = Quaternion.identity;


        // Check if is falling
        if (!BodyInCollision)
        {
            // Example: from y = 3, one frame moves y to 3.1, since the step is 5% of the gap to 5.
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, 5f, .05f), transform.position.z);
        }

        // Slash Timer
        if (m_bSlashing)
        {
            m_fSlashTimer -= Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);
        }
        if (m_fSlashTimer <= 0)
        {
            // The timer is refilled here, so every slash gets the full duration.
            m_fSlashTimer = Poopy.SLASH_DURATION;
            SetSlashing(false);
            if (m_bJumping)
            {
                // A slash during a jump sends the shared index to the last jump frame, so the jump
                // branch shows its final sprite and the landing check can fire.
                m_fSpriteIndex = m_nCurrentSpriteIndex = JumpAnimation.Length - 1;
            }
        }

        // Lose because poopy is falling
		if (transform.position.x < -15 && !m_bDying) {
            SoundManager.GetInstance().PlaySound("collision");
			Handheld.Vibrate ();
            PhysicalPoopy.isKinematic = true;
            MainLogic.StartMoving = false;
            LoseGame();
		}
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        // Cleared on any trigger exit, even if another trigger still overlaps.
        BodyInCollision = false;
        if (other.transform.parent != null)
        {
            GameObject groundChao = other.transform.parent.gameObject;
            if (groundChao != null)
            {
                LevelElement groundLE = groundChao.GetComponent<LevelElement>();
                if (groundLE != null)
                {
                    if (groundLE.Type == LevelElement.ElementType.Coin)
                    {

                    }
                }
            }
        }
    }

    /// <summary>
    /// Obstacle and coin types are read from the LevelElement on the parent of the collider that
    /// was touched.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D other)
    {
        BodyInCollision = true;
        if (other.gameObject == null)
        {
            SoundManager.GetInstance().PlaySound("slow");
        }
        else
        {
            if (m_bDying)
            {
                // Contacts while dying are ignored, so a second obstacle cannot call LoseGame
                // again.
                return;
            }

			if (other.transform.parent != null)
			{
				GameObject groundChao = other.transform.parent.gameObject;
				if(groundChao != null)
				{
					LevelElement groundLE = groundChao.GetComponent<LevelElement>();
					if(groundLE != null)
					{
	                    if (groundLE.Type == LevelElement.ElementType.Coin)
	                    {
	                        Destroy(groundLE.gameObject);
	                        UserManager.AddCoins(m_nCoinValue);
                            MainLogic.Score ++;
                            SoundManager.GetInstance().PlaySound("coin");
	                    }
	                    else if (groundLE.Type == LevelElement.ElementType.NewSlashObstacle)
                        {
                            // An obstacle already playing its destroy animation neither kills nor
                            // is slashed again.
                            if (groundLE.IsAnimating() == false)
                            {
                                if (m_bSlashing == false)
                                {
                                    if (m_bInvincible == false)
                                    {
                                        LoseGame ();
                                    }
                                }
                                else
                                {
                                    groundLE.TriggerDestroyAnimation();
                                }
                            }
	                    }
	                    else if (groundLE.Type == LevelElement.ElementType.NewJumpObstacle)
	                    {
                            // Jump obstacles never kill in tutorial mode, unlike slash obstacles.
                            if (!MainLogic.TutorialMode)
                            {
                                if (m_bInvincible == false)
                                {
                                    LoseGame();
                                }
                            }
	                    }
					}
				}
			}
        }
    }

    private void LoseGame()
    {
        ShowMessage("Ouch!");
        SetDead(true);
        Handheld.Vibrate();
        // Example: at height 57.8 in a challenge that starts at 20, floor(37.8) adds 37. Outside a
        // challenge the whole height counts.
        int distanceRun = Mathf.FloorToInt(MainLogic.ChallengeData == null ? MainLogic.CurrentHeight : MainLogic.CurrentHeight - MainLogic.ChallengeData.StartingPoint);
        if (distanceRun > 0)
        {
            UserManager.LastDistance += distanceRun;
        }
        UserManager.DistanceToAdd = UserManager.LastDistance > 0;
        AchievementManager.GetInstance().Track("GAMES_PLAYED", 1, AchievementManager.TargetType.Increment);
        UserManager.CoinsToAdd = false;
        // Only true when Start came from a save-me purchase. Otherwise the popup waits for the
        // death animation in Update.
        if (m_fDieTimer <= 0)
        {
            ResetColliders();
            SetColliders(true);
            ShowSavemePopup();
        }
        AchievementManager.GetInstance().Track("SCROLLED_DISTANCE", (int)MainLogic.CurrentHeight, AchievementManager.TargetType.IfLarger);
    }

    private void CollisionSaved()
    {
        // Used when the player cannot afford the save: ShowSaveMe makes Start reopen the popup
        // after the CoinCarousel screen.
        PopupManager.PopupCallback payCallback = () =>
        {
            MainLogic.Reset = false;
            MainLogic.ShowSaveMe = true;
            ScreenManager.GetInstance().Go("CoinCarousel");
        };

        if (UserManager.CheckCanBuyWithPopup(ConstantManager.COINS_SAVEME, CollisionFailed, payCallback, true))
        {
            UserManager.Buy(ConstantManager.COINS_SAVEME);
            AchievementManager.GetInstance().Track("SAVE_ME", 1, AchievementManager.TargetType.Increment);
            OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
            SetInvincible(true);
            SetDead(false);
            // Start moving again
            m_fDieTimer = Poopy.STANDARD_DURATION;
            m_fDieSpriteIndex = 0f;
            PhysicalPoopy.isKinematic = true;
            // Puts the body at x = 10, the value of JUMP_FORCE, well above the -15 loss line. The
            // nearest platform is then found by Level.
            transform.position = new Vector3(Poopy.JUMP_FORCE, transform.position.y, transform.position.z);
            PhysicalPoopy.isKinematic = false;
            Level.GetToNearestPlatform();
        }

        // Cleared on every path, whether or not the purchase went through.
        MainLogic.WaitingForPayment = false;
    }

    private void ShowSavemePopup()
    {
        // Restores normal time before the ad and popup.
        Time.timeScale = 1f;
        MarketingManager mgr = MarketingManager.GetInstance();
        List<MarketingManager.MarketingAdType> adTypes = new List<MarketingManager.MarketingAdType>();
        adTypes.Add(MarketingManager.MarketingAdType.Mobilecore);
        mgr.ShowInterstitial(null, adTypes);
        if (MainLogic.ChallengeData == null)
        {
            // Callbacks match buttons by position: NO calls CollisionFailed and the priced button
            // calls CollisionSaved.
            PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", new object[]{string.Empty, ("$c|" + ConstantManager.COINS_SAVEME).NL(), "TXT_POPUP_CONTINUE"}, 
                 new string[]{"NO", ("$c|" + ConstantManager.COINS_SAVEME).NL()}, new PopupManager.PopupCallback[]{CollisionFailed, CollisionSaved}, 
                0, MainLogic.WaitingForPayment ? PopupManager.PopupType.SmallWithTitle : PopupManager.PopupType.Large);
        }
        else
        {
            // In a challenge, NO goes to the end screen directly, without setting LastScore or
            // CoinsToAdd.
            PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", new object[]{string.Empty, ("$c|" + ConstantManager.COINS_SAVEME).NL(), "TXT_POPUP_CONTINUE"}, 
                new string[]{"NO", ("$c|" + ConstantManager.COINS_SAVEME).NL()}, new PopupManager.PopupCallback[]{()=> { ScreenManager.GetInstance().Go("EndGameScreen"); }, CollisionSaved}, 
                0, MainLogic.WaitingForPayment ? PopupManager.PopupType.SmallWithTitle : PopupManager.PopupType.Large);
        }
    }

    private void CollisionFailed()
    {
        UserManager.LastScore = (int)MainLogic.Score;
        // Coins are kept only in a challenge run.
        UserManager.CoinsToAdd = MainLogic.ChallengeData == null ? false : true;
        MainLogic.WaitingForPayment = false;
        ScreenManager.GetInstance().Go("EndGameScreen");
    }

    private void SetInvincible(bool enabled)
    {
        m_bInvincible = enabled;
        if (m_bInvincible)
        {
            // See the invincibility fields: whichever of the two counters runs out first ends
            // invincibility.
            m_fInvincibleCounter = 600.0f;
            m_fInvincibleMeter = 12.0f;
        }
        else
        {
            // Restores full opacity, since the ping-pong may have left the sprite partly
            // transparent.
            PoopySprite.color = new Color(PoopySprite.color.r, PoopySprite.color.g, PoopySprite.color.b, 1.0f);
        }
    }

    private void ResetColliders()
    {
        foreach(BoxCollider2D b in GetComponents<BoxCollider2D>())
        {
            // Flipping the value twice restores each collider's original enabled state in one
            // frame.
            b.enabled = !b.enabled;
            b.enabled = !b.enabled;
        }
    }

    private void SetColliders(bool enabled)
    {
        foreach(BoxCollider2D b in GetComponents<BoxCollider2D>())
        {
            b.enabled = enabled;
        }
    }

    private void SetDead(bool dead)
    {
        if (dead)
        {
            // Input stays blocked while dead. Passing 0 when reviving lifts the block.
            MainLogic.BlockInput(700000);
        }
        else
        {
            MainLogic.BlockInput(0);   
        }
        m_bDying = dead;
        PoopySprite.enabled = !dead;
        DeadPoopySprite.enabled = dead;
        // Requires a non-empty die animation. The next death always starts from frame 0.
        DeadPoopySprite.sprite = DeadAnimation[0];
    }

    public void SetSlashing(bool slashing)
    {
        // Only the switch from idle to slashing restarts the animation and the hop, so repeated
        // taps mid-slash do nothing.
        if (slashing && !m_bSlashing)
        {
            m_bSlashing = true;
            m_fSlashMultiplier = 1f;
            m_fSpriteIndex = 0;
            m_nCurrentSpriteIndex = 0;
            PhysicalPoopy.isKinematic = true;
            PhysicalPoopy.isKinematic = false;
            // The impulse is half a jump along +x, which gives a small upward hop.
            PhysicalPoopy.AddForce(new Vector2(Poopy.JUMP_FORCE, 0) * 0.5f, ForceMode2D.Impulse);
            SoundManager.GetInstance().PlaySound("slash");
        }
        else if (!slashing && m_bSlashing)
        {
            m_bSlashing = false;
        }
    }

    public void SetJumping(float force)
    {
        // No jumping is allowed during a slash.
        if (m_bSlashing)
        {
            return;
        }
        if (!m_bJumping)
        {
            m_fLastJumpPosition = transform.position.x;
            m_bJumping = true;
            m_nJumps++;
            m_fSpriteIndex = 0f;
            m_nCurrentSpriteIndex = 0;
            // The first jump pushes with the full force along +x and records its start x for the
            // landing check.
            PhysicalPoopy.AddForce(new Vector2(force, 0f), ForceMode2D.Impulse);
            SoundManager.GetInstance().PlaySound("jump");
        }
        else if (m_nJumps < Poopy.JUMPS_LIMIT)
        {
            m_nJumps++;
            m_fSpriteIndex = 0f;
            m_nCurrentSpriteIndex = 0;
            PhysicalPoopy.isKinematic = true;
            PhysicalPoopy.isKinematic = false;
            // Example: with force 10, the air jump pushes 7, and a third tap is ignored until
            // landing.
            PhysicalPoopy.AddForce(new Vector2(force, 0) * 0.7f, ForceMode2D.Impulse);
            SoundManager.GetInstance().PlaySound("jump");
        }
    }

    public void ShowMessage(string text) {
        // A multiplier of 1 gives a 70-tick grow tween.
        ShowMessage(text, 1);
    }

    public void ShowMessage(string text, int multiplier)
    {
        m_bMessageShow = true;
        if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
        {
            m_bTutorialMessageShow = true;
        }
        m_fMessageDuration = Poopy.STANDARD_DURATION * multiplier;
        m_fMessageTimer = 0f;
        // Turned -90 degrees so the text reads upright in the sideways world.
        Message.transform.rotation = Quaternion.Euler(0, 0, -90f);
        Message.transform.localScale = new Vector3(Poopy.MESSAGE_HIDE_SCALE, Poopy.MESSAGE_HIDE_SCALE, 1f);
        Message.GetComponent<TextMesh>().text = text;
        MessageRenderer.enabled = true;
    }

    public void HideMessage()
    {
        m_bMessageShow = false;
        m_bTutorialMessageShow = false;
        // Starts a 70-tick shrink tween from full size. Update turns the renderer off when it
        // ends.
        m_fMessageDuration = Poopy.STANDARD_DURATION;
        m_fMessageTimer = 0f;
        Message.transform.localScale = new Vector3(Poopy.MESSAGE_SHOW_SCALE, Poopy.MESSAGE_SHOW_SCALE, 1f);
    }

    public bool IsDying() {
        return m_bDying;
    }
}
