/*
 * Scrolls two stacks of sprite tiles made from the same template: a floor layer and a slower far
 * layer. Each stack is kept topped up as it moves. Start lays out twelve tiles per stack, one
 * OBJECT_DISTANCE apart. Each Update then appends a tile below the lowest one, moves every tile up
 * by the static Speed (the far layer at a tenth of it), and destroys tiles past the upper limit.
 * Speed is public and static, so other scripts change the scroll rate for every instance at once;
 * skin variables read in Awake replace the sprite sets and the collider and animation offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingBackground : MonoBehaviour
{
	public GameObject TemplateBackground;
	public RullerElement Ruller;
	public Collider2D FloorCollider;
	public Sprite[] Floors = null;
	public Sprite[] Backgrounds = null;
	private List<GameObject> m_arrFloors = null;
	private List<GameObject> m_arrBackgrounds = null;
	private int m_nFloorSpawnCount = 0;
	private float m_fRullerWidth = 0.15f;
	/// <summary>
	/// Cached once in Update, the first time the object in MainLogic.PoopyObject carries this
	/// component; MoveFloor then passes it the scroll rate each frame it moves.
	/// </summary>
	private Poopy m_PoopyScript = null;
	private bool m_bScriptInitialized = false;
	/// <summary>
	/// Set to 0.1 when the skin's CONSTANT_ANIMATION is true, otherwise it stays 0. It is added to
	/// Speed.y for Animate, so the value passed is 0.1 rather than 0 when scrolling stops.
	/// </summary>
	private float m_fSpeedOffset = 0f;
	/// <summary>
	/// Added to the x centre of every floor BoxCollider2D as it spawns; stays 0 unless the skin
	/// defines COLLISION_OFFSET.
	/// </summary>
	private float m_fCollisionOffset = 0f;
	
	public static Vector3 Speed = new Vector3(0,0.01f,0);
	public static Vector3 RollBackPosition = new Vector3(0f,-1f,0f);
	private const float MAX_X = 24f;
	private const float MIN_X = -8f;
	private const float OBJECT_DISTANCE = 5.1f;
	private const int LAST_LEVEL_OFFSET = 7;
	private const int NEXT_LEVEL_OFFSET = 10;
	private static Vector3 ORIGINAL_POSITION = new Vector3(0,MIN_X,0);
	private static Vector3 ORIGINAL_POSITION_FIRST = new Vector3(0,-1f,0);
	private static RollingBackground instance = null;
	
	public void Awake()
	{
		// The last instance to wake becomes the one GetInstance returns.
		instance = this;
		if(SkinManager.IsLoaded())
		{
			RefreshVars();
			if(SkinManager.HasVar("COLLISION_OFFSET"))
			{
				// InvariantCulture makes a value like "0.05" parse the same whatever the device
				// locale.
				m_fCollisionOffset = float.Parse(SkinManager.GetVar("COLLISION_OFFSET"), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	public void Start()
	{
		m_arrFloors = new List<GameObject>();
		m_arrBackgrounds = new List<GameObject>();

		// i runs from 6 down to -5, giving twelve tiles per stack at y = -1 + 5.1·i, from 29.6 at
		// the top to -26.5 at the bottom. The lists are ordered top to bottom, so their last
		// element is the lowest tile.
		for(int i = 6; i > -6; i--)
		{
			Vector3 position = new Vector3(ORIGINAL_POSITION_FIRST.x, ORIGINAL_POSITION_FIRST.y + OBJECT_DISTANCE * i, ORIGINAL_POSITION_FIRST.z);
			SpawnFloor(position);
			SpawnBackground(position);
		}
	}

	public void OnDestroy()
	{
	}

	public void Update()
	{
		// While a popup is up, nothing scrolls, spawns or gets removed.
		if(PopupManager.IsShowing())
		{
			return;
		}

		// The distance is the lowest tile's y plus 2.9, and a new tile goes to MIN_X + distance,
		// exactly one OBJECT_DISTANCE below it. Example: a lowest tile at -12.8 gives -9.9 > -10,
		// so a tile spawns at -17.9. At the start the lowest is -26.5, giving -23.6, so nothing
		// spawns until it rises past -12.9.
		float distanceFloor = m_arrFloors[m_arrFloors.Count-1].transform.position.y - MIN_X - OBJECT_DISTANCE;
		float distanceBackground = m_arrBackgrounds[m_arrBackgrounds.Count-1].transform.position.y - MIN_X - OBJECT_DISTANCE;
		if( m_arrFloors.Count == 0 || distanceFloor > -10f )
		{
			Vector3 position = new Vector3(ORIGINAL_POSITION.x, ORIGINAL_POSITION.y + distanceFloor, ORIGINAL_POSITION.z);
			SpawnFloor(position);
		}
		if( m_arrBackgrounds.Count == 0 || distanceBackground > -10f )
		{
			Vector3 position = new Vector3(ORIGINAL_POSITION.x, ORIGINAL_POSITION.y + distanceBackground, ORIGINAL_POSITION.z);
			SpawnBackground(position);
		}

		// On the main screen the tiles scroll even when MainLogic.StartMoving is false.
		bool disableCollider = ScreenManager.GetInstance().GetScreenName() == "MainScreen" ;
		MoveFloor(MainLogic.StartMoving || disableCollider);
		MoveBackground(MainLogic.StartMoving || disableCollider);
		
		if(MainLogic.PoopyObject == null) return;
		if(!m_bScriptInitialized && MainLogic.PoopyObject.GetComponent<Poopy>() != null)
		{
			m_PoopyScript = MainLogic.PoopyObject.GetComponent<Poopy>();
			m_bScriptInitialized = true;
		}
	}
	
	public void RollBack()
	{
		// Only floors move back, by RollBackPosition (one unit down as initialised); the far layer
		// stays where it is.
		foreach(GameObject floor in m_arrFloors)
		{
			floor.transform.position += RollBackPosition;
		}
	}

	private void SpawnFloor(Vector3 position)
	{
		m_nFloorSpawnCount++;
		
		GameObject newFloor = Instantiate(TemplateBackground,position,Quaternion.identity) as GameObject;
		SpriteRenderer renderer = newFloor.GetComponent<SpriteRenderer>();
		m_arrFloors.Add(newFloor);
		
		if(Floors != null && Floors.Length > 0)
		{
			// Random.Range with int arguments excludes the maximum, so the index stays inside
			// Floors; sorting order -10 puts floors in front of the far layer's -20.
			renderer.sprite = Floors[Random.Range(0,Floors.Length)];
			renderer.sortingOrder = -10;
		}
		
		BoxCollider2D[] colliders = newFloor.GetComponents<BoxCollider2D>();
		foreach(BoxCollider2D item in colliders)
		{
			item.center = new Vector3(item.center.x + m_fCollisionOffset, item.center.y);
		}
		
		// Re-stamps z on every floor after each spawn.
		ResetFloorHeights();
		
		if(MainLogic.ChallengeData != null)
		{
			Color color = ConstantManager.BK_COLORS[MainLogic.ChallengeData.BackgroundColor];
			if(m_nFloorSpawnCount < LAST_LEVEL_OFFSET)
				color = ConstantManager.BK_COLORS[MainLogic.ChallengeData.PrevColor];
			if(MainLogic.CurrentHeight > MainLogic.ChallengeData.EndPoint-NEXT_LEVEL_OFFSET)
				color = ConstantManager.BK_COLORS[MainLogic.ChallengeData.NextColor];
			
			color = Color.white;
			renderer.color = color;
		}
		else
		{
			renderer.color = Color.white;
		}
	}
	
	private void SpawnBackground(Vector3 position)
	{
		GameObject newBackground = Instantiate(TemplateBackground,position,Quaternion.identity) as GameObject;
		
		// Far-layer tiles share the floor template, so their colliders are switched off.
		BoxCollider2D[] colliders = newBackground.GetComponents<BoxCollider2D>();
		foreach(BoxCollider2D item in colliders)
			item.enabled = false;
		
		SpriteRenderer renderer = newBackground.GetComponent<SpriteRenderer>();
		m_arrBackgrounds.Add(newBackground);
		
		if(Backgrounds != null && Backgrounds.Length > 0)
		{
			renderer.sprite = Backgrounds[Random.Range(0,Backgrounds.Length)];
			renderer.sortingOrder = -20;
			renderer.color = Color.white;
		}
		
		ResetBackgroundHeights();
	}
	
	private void ResetFloorHeights()
	{
		// Gives each tile a distinct z, 0, -0.1, -0.2 and so on in list order; removals leave the
		// remaining values as they are until the next spawn.
		float height = 0f;
		foreach(GameObject item in m_arrFloors)
		{
			item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, height);
			height -= 0.1f;
		}
	}
	
	private void ResetBackgroundHeights()
	{
		float height = 0f;
		foreach(GameObject item in m_arrBackgrounds)
		{
			item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, height);
			height -= 0.1f;
		}
	}
	
	private void MoveFloor(bool move)
	{
		if(!move) return;
		
		List<GameObject> toRemove = new List<GameObject>();
		foreach(GameObject item in m_arrFloors)
		{
			// y is read before this frame's move, so a tile is destroyed one frame after passing
			// 24. Removal waits for a second loop because a List cannot change while foreach
			// enumerates it.
			if(item.transform.position.y > MAX_X)
				toRemove.Add(item);
			
			item.transform.position += Speed * Time.timeScale;
		}
		
		foreach(GameObject item in toRemove)
		{
			m_arrFloors.Remove(item);
			Destroy(item);
		}

		if(m_PoopyScript == null)return;
		// Passes the scroll rate plus m_fSpeedOffset, without the Time.timeScale factor applied to
		// the movement above.
		m_PoopyScript.Animate(m_fSpeedOffset + Speed.y);
	}
	
	private void MoveBackground(bool move)
	{
		if(!move) return;
		
		List<GameObject> toRemove = new List<GameObject>();
		foreach(GameObject item in m_arrBackgrounds)
		{
			if(item.transform.position.y > MAX_X)
				toRemove.Add(item);
			
			// One tenth of the floor speed, so the far layer drifts more slowly.
			item.transform.position += 0.1f * Speed * Time.timeScale;
		}

		foreach(GameObject item in toRemove)
		{
			m_arrBackgrounds.Remove(item);
			Destroy(item);
		}
	}

	public void RefreshVars()
	{
		// bool.Parse accepts only "true" or "false" in any case and throws FormatException on
		// anything else. A false value leaves m_fSpeedOffset at whatever it already held.
		if(bool.Parse(SkinManager.GetVar("CONSTANT_ANIMATION")))
		{
			m_fSpeedOffset = 0.1f;
		}

		// Both arrays are replaced outright; if a list comes back empty, spawned tiles keep the
		// template's own sprite.
		Floors = SkinManager.GetAllSprites("background").ToArray();
		Backgrounds = SkinManager.GetAllSprites("far_background").ToArray();
	}
	
	public static RollingBackground GetInstance()
	{
		return instance;
	}
}
