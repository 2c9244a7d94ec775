using System;
using UnityEngine;

/// <summary>
/// Eslem üretir.
/// </summary>
public class LevelElement : MonoBehaviour {
	
	/// <summary>
	/// Seviye elementinin tipleri
	/// </summary>
	public enum ElementType {
		Text,
		StaticBlock,
		MovingBlock,
		StaticKicker,
		CustomBlock,
		RotatingBlock,
		PivotRotatingBlock,
		Ditch,
		Warning,
		SlowDown,
		Coin,
		NewJumpObstacle,
		NewSlashObstacle,

		TypeCount,
	}

	public enum MovementType {
		Linear,
		Ease,
		Elastic,
		Bounce,
		Back
	}
	
	private const float SCALE_MULTIPLIER = 0.5f;
	
	// General Inspector Variables
	public Font FontTemplate;
	public TextMesh TextTemplate;
	public GameObject ShapeTemplate;
	public ElementType Type;
	public MovementType Movement;
	public float Height;
	public float Position;
	public float Period;
	public float Duration;
	public float Radius;
	public bool Rotating;
	public bool NoShadow;

	public string Text = string.Empty;
	public float Speed = 1.0f;
	public bool ClockWise = true;
	public string TextAlign = "left";
	public string TextColor = "current";
	public int ElementColor =  
													   MainLogic.ChallengeData != null ? MainLogic.ChallengeData.DefaultColor : 20;

	public Vector2 Scale = Vector2.one;
	public Vector2 Params = new Vector2(-1, 1);

	// Texture 2D extension requirement:
	// its name should be there as:
	// SkinManager.HasTexture(imagename);
	// this smart script will automatically choose it.
	public Sprite Texture;
	public Sprite[] Animation;

	// Script Specific Variables
	private float m_fInc = 1.0f;
	private float m_fCoinScaleFactor = 0.5f; 
	private bool m_bInitialized = false;
	private bool m_bChangeDirection = true;
	private float m_fTimer = 0.0f;
	private float m_fInitialPosition = 0.0f;
	private float m_fDeltaPosition = 0.0f;
	private float m_fDuration = 0.0f;
	
	/// <summary>
	/// The type of the animation m_.
	/// </summary>
	private AnimationManager.AnimationType m_AnimationType =
			AnimationManager.AnimationType.LinearIO;

	/// <summary>
	/// Shadow offset value
	/// </summary>
	private static Vector3 SHADOW_OFFSET 
			= new Vector3(0.07f, -0.07f, -0.5f);

	/// <summary>
	/// The shadow alpha value
	/// </summary>
	private static float SHADOW_ALPHA
			= 0.3f;

	/// <summary>
	/// The m_b animating.
	/// </summary>
	private bool m_bAnimating = false;

	/// <summary>
	/// The m_n animation index.
	/// </summary>
	private float m_fAnimationIndex = 0.0f;

	/// <summary>
	/// The index of the m_n current animation.
	/// </summary>
	private int m_nCurrentAnimationIndex = 0;

	/// <summary>
	/// The renderer.
	/// </summary>
	private SpriteRenderer m_renderer;

	/// <summary>
	/// The m_v pivot position.
	/// </summary>
	private Vector3 m_PivotPosition;

	/// <summary>
	/// The m_bool white elements.
	/// </summary>
	private bool m_bWhiteElements = false;

	/// <summary>
	/// Copies the contents of another element
	/// </summary>
	/// <param name="other">LevelElement from JSON</param>
	public void CopyFrom(LevelElement other) {
		this.TextTemplate = other.TextTemplate;
		this.Type = other.Type;
		this.Text = other.Text;
		this.Height = other.Height;
		this.Scale = other.Scale;
		this.Position = other.Position;
		this.TextAlign = other.TextAlign;
		this.NoShadow = other.NoShadow;
	}
	
	/// <summary>
	/// Initializes this level element
	/// </summary>
	public void Init() {

		if(
			SkinManager.HasVar("WHITE_LEVEL_ELEMENTS")
			&& bool.Parse(SkinManager.GetVar("WHITE_LEVEL_ELEMENTS"))
		) {
			m_bWhiteElements = true;
		}
	
		// This replaces the field initializer's fallback of 20 with 0 when no challenge is loaded.
		ElementColor =
				MainLogic.ChallengeData == null ?
						0
						: MainLogic.ChallengeData.DefaultColor;

		// Position of the element
		float posX = this.Position;
		
		// Rotation of the element
		float rotZ = 90.0f;

		// Additional pivot anchor-point height
		float pivotAddHeight = 0;

		// Changed improper use of multipliers
		Duration = Speed * 50;
		switch(Movement) {
			default:
			case MovementType.Linear: {
				m_AnimationType = AnimationManager.AnimationType.LinearIO;
				break;
			}

			case MovementType.Ease: {
				m_AnimationType = AnimationManager.AnimationType.EaseIO;
				break;
			}

			case MovementType.Elastic: {
				m_AnimationType = AnimationManager.AnimationType.ElasticEaseIO;
                break;
			}

			case MovementType.Bounce: {
				m_AnimationType = AnimationManager.AnimationType.BounceEaseO;
				break;
			}
			
			case MovementType.Back: {
				m_AnimationType = AnimationManager.AnimationType.BackEaseIO;
				break;
			}
		}
		
		switch(Type) {
			case ElementType.Text: {
				TextMesh textMesh = (TextMesh) Instantiate(TextTemplate);
				
				// Scale font size without changing scale
				textMesh.text = this.Text;
				// Text size comes from Scale.x: Scale.x 10 gives font size 24, and localScale is
				// halved to stay sharp.
				textMesh.fontSize = (int) (Scale[0] * 2.4f);
				textMesh.transform.localScale *= SCALE_MULTIPLIER;
				textMesh.offsetZ = -20.0f;
				textMesh.anchor =
					this.TextAlign.Equals("left") ?
							TextAnchor.MiddleLeft
							: (this.TextAlign.Equals("right") ?
								  TextAnchor.MiddleRight
								  : TextAnchor.MiddleCenter);
								  
				textMesh.alignment =
					this.TextAlign.Equals("left") ?
							TextAlignment.Left
							: (this.TextAlign.Equals("right") ?
								  TextAlignment.Right
								  : TextAlignment.Center);

				textMesh.transform.position =
					new Vector3(Position,
						MainLogic.CurrentHeight - Height - 6.0f, 2.0f);
				
				textMesh.transform.rotation =
					Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f));
								
				textMesh.transform.parent = transform;
				textMesh.font = FontTemplate;
				
				textMesh.color = m_bWhiteElements ?
								Color.white
								: ConstantManager.COLORS[ElementColor];

				Color newColor = textMesh.color;
				newColor.a = 1.0f;
				textMesh.color = newColor;
				
				// Look, text on the, Oh i mean at the top sort order
				// Never activate Movement effects towards texts (for now)
				textMesh.GetComponent<Renderer>().sortingOrder = 319;
				if(!NoShadow) {
					CreateTextShadow(textMesh);
				}
				break;
			}
			
			case ElementType.Warning: {
				// Warnings reuse the moving-block timer fields to tween alpha between 0 and 1, so
				// Params is forced to that range whatever the data held.
				Params[0] = 0.0f;
				Params[1] = 1.0f;
				// Warning leaves m_fDuration at zero, so the first Update restarts the cycle at
				// once and only then uses the full Duration.
				goto case ElementType.StaticBlock;
			}
			
			case ElementType.SlowDown: {
				goto case ElementType.StaticBlock;
			}
			
			case ElementType.Ditch: {
				goto case ElementType.StaticBlock;
			}

			case ElementType.MovingBlock: {
				// Period is the start fraction between Params[0] and Params[1]: with Params (-1,
				// 1) and Period 0.5 the block starts at 0 and first heads toward Params[1].
				posX = Mathf.Lerp(Params[0], Params[1], Period);
				// The first leg ends at Params[1], so the first restart in Update begins there.
				m_bChangeDirection = false;
				
				m_fTimer = 0.0f;
				m_fInitialPosition = posX;
				m_fDeltaPosition = Params[1] - posX;
				// The first leg covers only the rest of the range, so its duration is scaled to
				// match: Duration 50 with half the range left gives 25. Equal Params divide by
				// zero here.
				m_fDuration =
					Mathf.Abs(Duration * (m_fDeltaPosition / (Params[1] - Params[0])));
				goto case ElementType.StaticBlock;
			}
					
			case ElementType.RotatingBlock: {
				rotZ = Period;				
				goto case ElementType.StaticBlock;
			}
			
			case ElementType.PivotRotatingBlock: {
				pivotAddHeight = Radius;
				goto case ElementType.StaticBlock;
			}
			
			case ElementType.StaticBlock:
			case ElementType.StaticKicker:
			case ElementType.CustomBlock:
			case ElementType.Coin:
			case ElementType.NewJumpObstacle:
			case ElementType.NewSlashObstacle: {
				GameObject sp = (GameObject) Instantiate(ShapeTemplate);
				
				// Only SlowDown enlarges its collider. It reaches this branch through the goto
				// above, so the Type check must stay inside the shared case.
				if(Type == ElementType.SlowDown) {
					sp.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
				}
				// Access Sprite Renderer
				m_renderer = sp.GetComponent<SpriteRenderer>();

				// Pickups and the new obstacles draw above plain blocks at 10 but below texts at
				// 319.
				m_renderer.sortingOrder =
					Type == ElementType.SlowDown 
							|| Type == ElementType.Coin
							|| Type == ElementType.NewSlashObstacle
							|| Type == ElementType.NewJumpObstacle ?
							220 : 10;

				m_renderer.color =
					Type == ElementType.StaticKicker
					|| Type == ElementType.Ditch ?
						ConstantManager.BK_COLORS[ElementColor]
							: (Type == ElementType.SlowDown ?
								   new Color(ConstantManager.COLORS[ElementColor].r,
								             ConstantManager.COLORS[ElementColor].g,
						                     ConstantManager.COLORS[ElementColor].b,
									         0.5f)
								   : ConstantManager.COLORS[ElementColor]);
				
				// White skins and coins override the color chosen above, so coins keep their
				// sprite's own colors.
				if(m_bWhiteElements || Type == ElementType.Coin) {
					m_renderer.color = Color.white;	
				}
				
				// Rendering startegy depend upon a gap,
				// we prefer higher z-values over lower ones.
				transform.position = Vector3.zero;				
				m_renderer.transform.position = Vector3.zero;
				m_renderer.transform.parent = transform;
				m_renderer.transform.rotation =
						Quaternion.Euler(0.0f, 0.0f, rotZ);

                // Screen Fit
                m_renderer.transform.localScale =
                    new Vector3(Scale.x * SCALE_MULTIPLIER,
                                Scale.y * SCALE_MULTIPLIER,
                                Scale.y * SCALE_MULTIPLIER);
				// Apply a texture
				if(Texture != null) {
					// Is in Animation Mode?
					if(Animation != null && Animation.Length > 0) {
						m_renderer.sprite = Animation[0];
					}
					// Skin has its own texture
					else if(SkinManager.HasTexture(Texture.texture.name)) {
						m_renderer.sprite = SkinManager.GetTexture(Texture.texture.name).ToSprite();
					} else {
						m_renderer.sprite = Texture;
					}

                    // Screen Fit
                    m_renderer.transform.localScale =
                        new Vector3(Scale.x,
                                    Scale.y,
                                    Scale.y);
                }
				// Animation mode
				else if(Animation != null && Animation.Length > 0) {
					m_renderer.sprite = Animation[0];
				}
				// Skin has its own texture
				else if(SkinManager.HasTexture(m_renderer.sprite.texture.name)) {
					m_renderer.sprite = SkinManager.GetTexture(m_renderer.sprite.texture.name).ToSprite();
				}
				
				// m_PivotPosition keeps the start point; PivotRotatingBlock circles around it as
				// it scrolls.
				transform.position =
						m_PivotPosition =
								new Vector3(posX,
										    MainLogic.CurrentHeight - Height - 6.0f,
										    1.0f);
				
				break;
			}
		}
		
		m_bInitialized = true;
	}
	
	/// <summary>
	/// Creates a shadow for the text
	/// </summary>
	private void CreateTextShadow(TextMesh original) {
		
		TextMesh shadow = (TextMesh) Instantiate(TextTemplate);
				
		// Scale font size without changing scale
		shadow.text = this.Text;
		// The cast happens before multiplying, so Scale.x 10.7 gives 30, not 32.
		shadow.fontSize = ((int) Scale[0]) * 3;
		shadow.transform.localScale *= SCALE_MULTIPLIER;
		shadow.offsetZ = -10.0f;
		shadow.anchor =
			original.anchor;
								  
		shadow.alignment =
			original.alignment;

		shadow.transform.position =
			new Vector3(Position,
				MainLogic.CurrentHeight - Height - 6.0f, -1.0f)
				+ SHADOW_OFFSET;
								
		shadow.transform.parent = transform;
		shadow.font = FontTemplate;

		shadow.color = ConstantManager.SHADOW_COLOR;

		shadow.GetComponent<Renderer>().sortingOrder = 11;
	}

	/// <summary>
	/// Triggers the destroy.
	/// </summary>
	public void TriggerDestroyAnimation() {
		// No Animation, destroy immediately
		if(this.Animation == null || this.Animation.Length == 0) {
			Destroy(this.gameObject);
		} else {
			m_bAnimating = true;
			m_fAnimationIndex = 0.0f;
			m_nCurrentAnimationIndex = 0;
			// The first frame shows at once, and the collider is disabled so a dying element
			// cannot be hit again.
			m_renderer.sprite = Animation[m_nCurrentAnimationIndex];
			m_renderer.gameObject.collider2D.enabled = false;
		}
	}
	
	/// <summary>
	/// Are there currently animations plaeyd
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is animating; otherwise, <c>false</c>.
	/// </returns>
	public bool IsAnimating() {
		return this.m_bAnimating;
	}
	
	/// <summary>
	/// Makes the element move in sine curve for now
	/// </summary>
	public void Update() {

		if(PopupManager.IsShowing()) {
			return;
		}

		if(!m_bInitialized) {
			return;
		}
		
		if(MainLogic.StartMoving) {
			// Each element scrolls by itself at the shared background speed, scaled by time so
			// slow motion slows the level.
			transform.position += 
					RollingBackground.Speed * Time.timeScale;
		}
		
		if(m_bAnimating) {
			m_fAnimationIndex +=
					Mathf.Clamp01(Time.smoothDeltaTime * 60.0f) * 0.2f;
			if((int) m_fAnimationIndex != m_nCurrentAnimationIndex) {
				m_nCurrentAnimationIndex = (int) m_fAnimationIndex;
				if(m_nCurrentAnimationIndex < Animation.Length) {
					m_renderer.sprite =
						Animation[m_nCurrentAnimationIndex];
				} else {
					Destroy(gameObject);
				}
			}
		}
		
		switch(Type) {
			case ElementType.Coin: {
				m_renderer.transform.rotation =
						Quaternion.Euler(0, 0, 270.0f);
				
				// Coins pulse in width between 50% and 90% of their height to look like they spin,
				// stepping 2% of the height each frame.
				if(m_renderer.transform.localScale.x < 
						0.5f * m_renderer.transform.localScale.y) {
					m_fCoinScaleFactor = 0.02f * m_renderer.transform.localScale.y;
				}
				
				if(m_renderer.transform.localScale.x > 
						0.9f * m_renderer.transform.localScale.y) {
					m_fCoinScaleFactor = -0.02f * m_renderer.transform.localScale.y;
				}
				
				m_renderer.transform.localScale =
						new Vector3(m_renderer.transform.localScale.x
								+ m_fCoinScaleFactor,
								m_renderer.transform.localScale.y
								- m_fCoinScaleFactor,
								m_renderer.transform.localScale.z);
				               
				// The x shift follows the width change so the coin stays roughly in place while it
				// pulses.
				m_renderer.transform.position =
						new Vector3(m_renderer.transform.position.x
								+ 3.0f * m_fCoinScaleFactor,
								m_renderer.transform.position.y,
								m_renderer.transform.position.z);
				break;
			}
			
			case ElementType.MovingBlock: {
				m_fTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);
				
				// When a leg ends, the block goes back the other way over the full range and for
				// the full Duration.
				if(m_fTimer >= m_fDuration) {	
					m_fTimer = 0.0f;
					
					m_fInitialPosition =
							m_bChangeDirection ? Params[0] : Params[1];
					
					m_fDeltaPosition =
							m_bChangeDirection ? (Params[1] - Params[0]) : (Params[0] - Params[1]);
					
					m_fDuration = this.Duration;
					
					m_bChangeDirection = !m_bChangeDirection;
				}
				
				transform.position =
						new Vector3(AnimationManager.Tween(m_fTimer,
								m_fInitialPosition, m_fDeltaPosition,
								m_fDuration, m_AnimationType),
								transform.position.y,
						        transform.position.z);

				if(Rotating) {
					m_renderer.transform.rotation =
							Quaternion.Euler(0.0f, 0.0f,
							                 m_renderer.transform.rotation.eulerAngles.z
							                 	+ Speed * (ClockWise ? - 1 : 1));
				}

				break;
			}
			case ElementType.RotatingBlock : {
				m_renderer.transform.rotation =
						Quaternion.Euler(0.0f, 0.0f,
						                 m_renderer.transform.rotation.eulerAngles.z
							                 	+ Speed);
				break;
			}
			
			case ElementType.PivotRotatingBlock :{
				// The pivot scrolls with the level, scaled by time like the other elements; the
				// orbit's x is taken from Position and not from the pivot.
				m_PivotPosition = m_PivotPosition + RollingBackground.Speed * Time.timeScale;
				m_fTimer += (ClockWise ? 1 : -1) * Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);
				transform.position =
						new Vector3(Position 
						            + Radius * Mathf.Sin(Speed * m_fTimer
								+ Period * Mathf.Deg2Rad),
				            m_PivotPosition.y
				            	+ Radius * Mathf.Cos(Speed * m_fTimer
								+ Period  * Mathf.Deg2Rad),
			            transform.position.z);
				
				break;
			}

			case ElementType.Warning: {
				m_fTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60.0f);

				if(m_fTimer >= m_fDuration) {
					m_fTimer = 0.0f;

					m_fInitialPosition = 
							m_bChangeDirection ? Params[0] : Params[1];

					m_fDeltaPosition =
							m_bChangeDirection ? Params[1] - Params[0]
							                   : Params[0] - Params[1];

					m_fDuration = Duration;
					m_bChangeDirection = !m_bChangeDirection;
				}

				Color renderColor = m_renderer.color;

				// The tween runs from Params[0] to Params[1], set to 0 and 1 in Init, and drives
				// alpha rather than position.
				m_renderer.color =
						new Color(renderColor.r,
						          renderColor.g,
				                  renderColor.b,
				                  AnimationManager.Tween(m_fTimer,
										m_fInitialPosition, m_fDeltaPosition, m_fDuration,
										m_AnimationType));
				break;
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is initialized.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
	/// </returns>
	public bool IsInitialized() {
		return m_bInitialized;
	}
		
	public override string ToString() {
		return "LEVELELEMENT(" + Height + ", " + Type + ", " + TextTemplate + ")";
	}
}
