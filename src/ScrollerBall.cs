/*
 * Drives the player ball, which stays pinned at its starting height while the world scrolls, and
 * decides what each trigger contact does. Kickers start a float whose length grows with the square
 * of the shared RollingBackground.Speed; slow-down pads cut a float short, and ditches play a
 * shrink-out. Other contacts slow the scroll, then either roll the level back one unit (challenge
 * index 0) or open the game-over popup. That popup's buy path spends coins and grants a short
 * invincibility with colliders off. Update also animates a message and a red flash, and the flash
 * suspends the rest of the per-frame work.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScrollerBall : MonoBehaviour
{
	#region PublicVariables
	public GameObject Ball = null;
	public SpriteRenderer Top = null;
	public SpriteRenderer Center = null;
	public SpriteRenderer Bottom = null;
	public GameObject Shadow = null;
	public SpriteRenderer ShadowTop = null;
	public SpriteRenderer ShadowCenter = null;
	public SpriteRenderer ShadowBottom = null;
	public GameObject Message = null;
	#endregion


	#region PrivateVariables
	private bool m_bFloating = false;
	/// <summary>
	/// Counts down from m_fAmplitude by about one per frame; the float ends when it drops below 0.
	/// </summary>
	private float m_fFloatCounter = 0;
	private float m_fAmplitude = 0;
	private bool m_bInvincible = false;
	private float m_fInvincibleCounter = 0;
	/// <summary>
	/// Scroll distance left on invincibility: starts at 2 and drops by Speed.y each frame.
	/// </summary>
	private float m_fInvincibleMeter = 0;
	private float m_fHeight = 0;
	
	private bool m_bFalling = false;
	private bool m_bLanding = false;
	/// <summary>
	/// Number of Update calls the fall shrink lasts.
	/// </summary>
	private float m_fFallDuration = 50f;
	private float m_fTimer = 0f;
	/// <summary>
	/// Frames of red flash left; while above 0, Update does nothing past the message tween.
	/// </summary>
	private int m_nRedFlashDuration = 0;
	private float m_fMessageTimer = 0f;
	private float m_fMessageDuration = 0f;
	private bool m_bMessageShow = false;

	
	/// <summary>
	/// Kickers already used; each can start a float only once, since nothing in this class clears
	/// the list.
	/// </summary>
	private List<LevelElement> m_arrKickers = null;
	/// <summary>
	/// Static, so it holds the scale of whichever instance ran Start last.
	/// </summary>
	private static Vector3 s_InitialScale;
	#endregion

	#region PrivateConstants
	private static Vector3 SHADOW_POSITION = new Vector3(0.1f, -0.07f, 0f);
	/// <summary>
	/// 1500 · sin(80°), about 1477.2; SetFloating multiplies this by Speed.y squared.
	/// </summary>
	private static float s_fJumpRange = JUMP_UNIT * Mathf.Sin(2f * JUMP_ANGLE * Mathf.Deg2Rad);
	#endregion

	#region Constants
	private const float START_SCALE = 1f;
	private const float JUMP_UNIT = 1500f;
	private const float JUMP_ANGLE = 40f;
	private const float MAX_JUMP_AMPLITUDE = 50f;
	private const float ALPHA_OFFSET = 0.4f;
	private const float SHADOW_DISTANCE = 0.3f;
	#endregion
	private static float MESSAGE_SHOW_SCALE = 0.2f;
	private static float MESSAGE_HIDE_SCALE = 0.01f;

	public void Start()
	{
		// The message starts empty and in the hiding state, so nothing shows until ShowMessage.
		Message.GetComponent<TextMesh>().text = string.Empty;
		HideMessage();
		m_fHeight = transform.position.y;

		// ShowSaveMe is set by the purchase callback in CollisionSaved. If it is still set here,
		// the game-over popup reopens at once and the flag is cleared.
		if(MainLogic.ShowSaveMe)
		{
			LoseGame();
			MainLogic.ShowSaveMe = false;
		}

		Center.color = Color.white;
		Top.color = Bottom.color = new Color(1f,1f,1f,ALPHA_OFFSET);
		ShadowBottom.color = ShadowCenter.color = ShadowTop.color = ConstantManager.SHADOW_COLOR;

		Ball.transform.position = transform.position;
		
		m_arrKickers = new List<LevelElement>();
		
		if(DebugManager.Get<bool>("GodMode"))
		{
			SetInvincible(true);
		}
		
		// Taken after setup; LoseGame restores it to undo a fall shrink.
		s_InitialScale = transform.localScale;
	}
	
	public void Update()
	{
		if(PopupManager.IsShowing())
		{
			return;
		}

		if(m_fMessageTimer < m_fMessageDuration)
		{
			// Adds about one per frame at 60 fps and never more than one, so durations count
			// roughly in frames. Showing runs 100 steps from 0.01 to 0.2 with an elastic ease;
			// hiding runs 25 steps from 0.2 back to 0.01.
			m_fMessageTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60f);
			float startScl = (m_bMessageShow) ? MESSAGE_HIDE_SCALE : MESSAGE_SHOW_SCALE;
			float differenceScl = (m_bMessageShow) ? (MESSAGE_SHOW_SCALE - MESSAGE_HIDE_SCALE) : (MESSAGE_HIDE_SCALE - MESSAGE_SHOW_SCALE);
			AnimationManager.AnimationType type = (m_bMessageShow) ? AnimationManager.AnimationType.ElasticEaseO : AnimationManager.AnimationType.BackEaseI;
			float scl = AnimationManager.Tween(m_fMessageTimer, startScl, differenceScl, m_fMessageDuration, type);
			Message.transform.localScale = new Vector3(scl,scl,1f);
		}
		else
		{
			// Once a tween has run out, the text is switched off, whether it was growing or
			// shrinking.
			Message.GetComponent<MeshRenderer>().enabled = false;
		}

		if(m_nRedFlashDuration > 0)
		{
			// sin(0.2·n) swings green and blue between red and white, with a period of about 31
			// steps, while n counts down from 100.
			float alpha = Mathf.Sin(0.2f * m_nRedFlashDuration);
			TextMesh tm = Message.GetComponent<TextMesh>();
			tm.color = ShadowBottom.color = ShadowTop.color = ShadowCenter.color = Bottom.color = Top.color = Center.color = new Color(1f,alpha,alpha,1f);
			m_nRedFlashDuration--;
			// During a flash, the float, fall, invincibility and position pin below are all
			// skipped.
			return;
		}
		else if(m_bMessageShow)
		{
			// After the flash, a shown message turns white again and starts hiding. With no flash
			// running, this happens on the first Update after ShowMessage.
			Message.GetComponent<TextMesh>().color = new Color(1f,1f,1f);
			HideMessage();
		}

		if(m_bFloating)
		{
			DrawFloatingBall();
		}
		else
		{
			// When not floating, the ball and shadow return to normal scale and the shadow to its
			// fixed offset.
			m_bLanding = false;
			Ball.transform.localScale = Vector3.one * START_SCALE;
			Shadow.transform.localScale = Vector3.one * START_SCALE;
			Shadow.transform.position = transform.position + SHADOW_POSITION;
		}

		if(m_bFalling)
		{
			// Each step multiplies the scale by 0.95, so 50 steps leave about 0.077 of the size.
			if(m_fTimer < m_fFallDuration)
			{
				m_fTimer++;
				transform.localScale = new Vector3(transform.localScale.x * 0.95f, transform.localScale.y * 0.95f, transform.localScale.z);
			}
			else
			{
				if(m_fTimer > 0)
				{
					// m_bFalling is cleared first because LoseGame returns at once while it is
					// set.
					m_bFalling = false;
					m_fTimer = 0f;
					LoseGame();
				}
			}
		}
		
		if(m_bInvincible)
		{
			m_fInvincibleCounter-= Mathf.Clamp01(Time.smoothDeltaTime * 60f);
			// Invincibility ends after 2 units of scroll or about 100 frames, whichever comes
			// first; at Speed.y 0.05 the meter runs out after 40 frames.
			m_fInvincibleMeter -= RollingBackground.Speed.y;
			Top.color = Bottom.color = Center.color = new Color(1f,1f,1f,Mathf.PingPong(Time.time, 1f));
			
			if(m_fInvincibleCounter < 0f || m_fInvincibleMeter < 0)
			{
				// With GodMode on, this re-arms invincibility instead of ending it.
				SetInvincible(DebugManager.Get<bool>("GodMode"));
			}
		}
		else
		{
			// Faster scrolling brightens the bottom sprite and fades the top: at Speed.y 0.01,
			// alphaB = 0.4 + 0.42 = 0.82 and alphaT = 0.38. From Speed.y 0.2 the top is fully
			// transparent, and shadow alphas are capped at SHADOW_COLOR's alpha.
			float alphaB = ALPHA_OFFSET + Mathf.Clamp01(ALPHA_OFFSET + RollingBackground.Speed.y * 2);
			float alphaT = Mathf.Clamp01(ALPHA_OFFSET - RollingBackground.Speed.y * 2);

			Bottom.color = new Color (1f, 1f, 1f, alphaB);
			ShadowBottom.color = new Color(ConstantManager.SHADOW_COLOR.r, ConstantManager.SHADOW_COLOR.g, ConstantManager.SHADOW_COLOR.b, Mathf.Clamp(alphaB,0f,ConstantManager.SHADOW_COLOR.a));

			Top.color = new Color(1f, 1f, 1f, alphaT);
			ShadowTop.color = new Color(ConstantManager.SHADOW_COLOR.r, ConstantManager.SHADOW_COLOR.g, ConstantManager.SHADOW_COLOR.b, Mathf.Clamp(alphaT,0f,ConstantManager.SHADOW_COLOR.a));

			Center.color = new Color(1f, 1f, 1f, 1f);
		}
		
		// Pins the ball at x 0, its starting height and no rotation; only the world moves.
		transform.position = new Vector3(0,m_fHeight, transform.position.z);
		transform.rotation = Quaternion.identity;
	}

	private void DrawFloatingBall()
	{
		m_fFloatCounter-= Mathf.Clamp01(Time.smoothDeltaTime * 60f);
		// x runs from 0 to the amplitude A, and pwr is a parabola peaking at x = A/2 with value
		// A·sms/16. For A = 50, sms is 0.275 and the ball grows to about 1.86 times; for A = 14.8
		// it peaks near 1.11.
		float sms = Mathf.Lerp(0.05f, 0.5f, m_fAmplitude / 100f);
		float x = m_fAmplitude - m_fFloatCounter;
		float pwr = (x*(sms/4f))*(1f - (x/m_fAmplitude));
		Ball.transform.localScale = Vector3.one * (START_SCALE + pwr * START_SCALE);
		
		// normalizedX goes 0 → 1 → 0 across the float, so the shadow drifts out to
		// SHADOW_POSITION·A·0.3 at mid-flight and back; for A = 50 that is (1.5, -1.05).
		float normalizedX = 1f-Mathf.Abs(2f * x/m_fAmplitude - 1);
		Shadow.transform.position = transform.position + new Vector3(Mathf.Lerp(SHADOW_POSITION.x,SHADOW_POSITION.x * m_fAmplitude * SHADOW_DISTANCE,normalizedX),Mathf.Lerp(SHADOW_POSITION.y,SHADOW_POSITION.y * m_fAmplitude * SHADOW_DISTANCE,normalizedX),SHADOW_POSITION.z);
		
		if(m_fFloatCounter < 0)
		{
			SetFloating(false);
			ResetColliders();
		}
		
		if(m_bLanding)
		{
			// After a slow-down pad mid-float, each frame cuts scroll speed by 15% and the
			// remaining float by 15% on top of the normal countdown, so the float ends sooner.
			RollingBackground.Speed.y *= 0.85f;
			m_fFloatCounter -= m_fFloatCounter * 0.15f;
		}
	}
	
	public void OnTriggerEnter2D(Collider2D other)
	{
		// While invincible, every contact is ignored.
		if(m_bInvincible || other.gameObject == null) return;
		
		GameObject parent = other.transform.parent.gameObject;
		if( parent != null)
		{
			LevelElement element = parent.GetComponent<LevelElement>();
			// Kickers return here, so they never slow the scroll or end the run; touching a kicker
			// already used does nothing.
			if(element != null && element.Type == LevelElement.ElementType.StaticKicker)
			{
				if(!m_arrKickers.Contains(element))
				{
					m_arrKickers.Add (element);
					SetFloating(true);
				}
				return;
			}
			else if( m_bFloating )
			{
				// While floating, every non-kicker contact is ignored; a slow-down pad only marks
				// the landing.
				if(element != null && element.Type == LevelElement.ElementType.SlowDown)
				{
					m_bLanding = true;
				}
				
				return;
			}
			else if( !m_bFloating )
			{
				// On the ground, a slow-down pad is harmless.
				if(element != null && element.Type == LevelElement.ElementType.SlowDown)
				{
					return;
				}
				else if(element != null && element.Type == LevelElement.ElementType.Ditch)
				{
					// A ditch also falls through to the penalty below, where LoseGame returns at
					// once because m_bFalling is set. Game over therefore waits for the shrink to
					// finish.
					m_bFalling = true;
					MainLogic.BlockInput(50);
				}
			}
		}
		
		// Any other contact, including a collider whose parent has no LevelElement, cuts the
		// scroll to 10%.
		RollingBackground.Speed.y *= 0.1f;
		
		// In the challenge with index 0, a hit costs one unit instead of the run. Scrolling stops,
		// floors and every LevelElement move down one unit, the height drops by one and the red
		// flash starts.
		if(MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
		{
			RollingBackground.Speed.y = 0f;
			MainLogic.Roller.RollBack();
			MainLogic.CurrentHeight--;
			
			LevelElement[] elements = (LevelElement[])GameObject.FindObjectsOfType(typeof(LevelElement));
			foreach(LevelElement elem in elements)
			{
				elem.transform.position= new Vector3(elem.transform.position.x, elem.transform.position.y-1, elem.transform.position.z);
			}
			
			SetWrongAction();
		}
		else
		{
			LoseGame();
		}
	}

	private void LoseGame()
	{
		if(m_bFalling) return;
		
		transform.localScale = s_InitialScale;

		// In a challenge, distance counts from its starting point; only a positive distance adds
		// to LastDistance.
		int distance = Mathf.FloorToInt(MainLogic.ChallengeData == null ? MainLogic.CurrentHeight : MainLogic.CurrentHeight - MainLogic.ChallengeData.StartingPoint);
		if(distance > 0)
		{
			UserManager.LastDistance += distance;
		}
		UserManager.DistanceToAdd = UserManager.LastDistance > 0;

		OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
		UserManager.CoinsToAdd = false;
		if(MainLogic.ChallengeData == null)
		{
			// Button 0 ("NO") ends the run through CollisionFailed, and button 1 tries the save-me
			// purchase; the alert type is used while a payment is pending.
			PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", new object[] { string.Empty, LocalizationExtension.NL("$c|"+ConstantManager.COINS_SAVEME), "TXT_POPUP_CONTINUE" }, new string[] {"NO", LocalizationExtension.NL("$c|"+ConstantManager.COINS_SAVEME)}, new PopupManager.PopupCallback[] {CollisionFailed, CollisionSaved}, 0, MainLogic.WaitingForPayment? PopupManager.PopupType.AlertPopup : PopupManager.PopupType.ActionPopup);
		}
		else
		{
			// This challenge variant sends "NO" straight to the end screen, skipping the score
			// bookkeeping in CollisionFailed.
			PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", new object[] { string.Empty, LocalizationExtension.NL("$c|"+ConstantManager.COINS_SAVEME), "TXT_POPUP_CONTINUE" }, new string[] {"NO", LocalizationExtension.NL("$c|"+ConstantManager.COINS_SAVEME)}, new PopupManager.PopupCallback[] {() => ScreenManager.GetInstance().Go("EndGameScreen"), CollisionSaved}, 0, MainLogic.WaitingForPayment? PopupManager.PopupType.AlertPopup : PopupManager.PopupType.ActionPopup);
		}

		AchievementManager.GetInstance().Track("SCROLLED_DISTANCE", (int)MainLogic.CurrentHeight, AchievementManager.TargetType.IfLarger);
	}

	private void CollisionSaved()
	{
		PopupManager.PopupCallback action = delegate()
		{
			MainLogic.Reset = false;
			MainLogic.ShowSaveMe = true;

			if(!ConnectionManager.HasConnection())
			{
				ScreenManager.GetInstance().Go("CoinCarousel");
			}
		};

		// The action delegate goes to CheckCanBuyWithPopup together with CollisionFailed; when the
		// check passes, the coins are spent and invincibility starts.
		if(UserManager.CheckCanBuyWithPopup(ConstantManager.COINS_SAVEME, CollisionFailed, action, true))
		{
			UserManager.Buy(ConstantManager.COINS_SAVEME);
			AchievementManager.GetInstance().Track("SAVE_ME", 1, AchievementManager.TargetType.Increment);
			OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
			SetInvincible(true);
		}
		
		MainLogic.WaitingForPayment = false;
	}

	private void CollisionFailed()
	{
		UserManager.LastScore = (int)MainLogic.CurrentHeight;
		UserManager.CoinsToAdd = (MainLogic.ChallengeData != null);
		
		MainLogic.WaitingForPayment = false;
		
		ScreenManager.GetInstance().Go("EndGameScreen");
	}
	
	private void SetInvincible(bool enabled)
	{
		// Enabling refills about 100 frames and 2 units of scroll. In both cases every
		// BoxCollider2D on the ball is set to the opposite of enabled.
		m_bInvincible = enabled;
		if(m_bInvincible)
		{
			m_fInvincibleCounter = 100f;
			m_fInvincibleMeter = 2f;
		}
		else
		{
			Center.color = Color.white;
		}
		
		BoxCollider2D[] colliders = this.GetComponents<BoxCollider2D>();
		foreach(BoxCollider2D col in colliders)
		{
			col.enabled = !enabled;
		}
	}
	
	private void SetWrongAction()
	{
		// Runs 100 frames of flash and calls BlockInput(100), with "Ouch!" shown alongside.
		m_nRedFlashDuration = 100;
		MainLogic.BlockInput(100);
		ShowMessage("Ouch!");
	}
	
	private void ResetColliders()
	{
		BoxCollider2D[] colliders = this.GetComponents<BoxCollider2D>();
		foreach(BoxCollider2D col in colliders)
		{
			// Turns each collider off and straight back on, leaving its enabled state unchanged.
			col.enabled = !col.enabled;
			col.enabled = !col.enabled;
		}
	}
	
	public void SetFloating(bool enabled)
	{
		m_bFloating = enabled;
		if(m_bFloating)
		{
			// Example: Speed.y 0.1 gives 0.01 · 1477 ≈ 14.8; 0.01 gives about 0.15, raised to the
			// minimum 1; 0.2 gives about 59, capped at 50.
			float newAmplitude = RollingBackground.Speed.y * RollingBackground.Speed.y * s_fJumpRange;
			m_fAmplitude = Mathf.Clamp(newAmplitude,1f,MAX_JUMP_AMPLITUDE);
			m_fFloatCounter = m_fAmplitude;
		}
	}

	public void ShowMessage(string text)
	{
		m_bMessageShow = true;
		// 100 steps to grow; the next Update with no flash running switches it to hiding.
		m_fMessageDuration = 100f;
		m_fMessageTimer = 0;
		Message.transform.localScale = new Vector3(MESSAGE_HIDE_SCALE,MESSAGE_HIDE_SCALE,1f);
		Message.GetComponent<TextMesh>().text = text;
		Message.GetComponent<MeshRenderer>().enabled = true;
	}
	
	public void HideMessage()
	{
		m_bMessageShow = false;
		// 25 steps shrinking from the show scale, after which Update turns the text off.
		m_fMessageDuration = 25f;
		m_fMessageTimer = 0;
		Message.transform.localScale = new Vector3(MESSAGE_SHOW_SCALE,MESSAGE_SHOW_SCALE,1f);
	}
}
