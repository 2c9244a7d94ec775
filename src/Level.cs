/*
 * Builds and scrolls the level as a list of LevelElement instances cloned from one template. Awake
 * indexes the shape prefabs by name and places two fixed obstacles. Each Update then initialises
 * new elements, destroys those that have risen above y 25, and tops the obstacle list back up to
 * 30 by generating more above the last one. Generated obstacles may bring a short column of coins,
 * and each new multiple of 120 in MainLogic.CurrentHeight adds a level banner and raises
 * MainLogic.TargetTimeScale. The static Elements field points at the same list as m_arrElements,
 * which is how GetToNearestPlatform reaches the current elements.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Level : MonoBehaviour
{
    private const float HEIGHT_OVERHANG = 10f;
    private const float NEXT_LEVEL_OFFSET = 18f;
    /// <summary>
    /// Used only when no obstacle has been placed yet.
    /// </summary>
    private const int FIRST_ELEMENT_HEIGHT = 25;
    private const int DEFAULT_GAP_SIZE = 10;
    /// <summary>
    /// Vertical spacing between coins in a generated column, also stored as the second component of
    /// every coin's Params.
    /// </summary>
    private const float COIN_GAP_SIZE = 1.5f;

    public GameObject LevelElementTemplate;

    public GameObject[] ShapeTemplates;

    private List<LevelElement> m_arrElements;
    private List<LevelElement> m_arrObstacles;
    /// <summary>
    /// Shape prefabs keyed by GameObject name. Generation looks up the keys NewSlashObstacle,
    /// NewJumpObstacle and Coin, and a missing key throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> m_arrCustomElements;

    /// <summary>
    /// The most recently added obstacle; the next generated obstacle's height is measured from it.
    /// </summary>
    private LevelElement m_objLastElement;

    public static List<LevelElement> Elements;

    private int m_nNextHeight = -15;
    /// <summary>
    /// The level last announced, compared against CurrentHeight / 120 truncated.
    /// </summary>
    public int CurrentLevel = 1;

	public void Awake()
    {
        // Both names refer to one list, so static readers see every addition and removal made
        // here. A second Level instance would repoint Elements to its own list.
        m_arrElements = Elements = new List<LevelElement>();
        m_arrObstacles = new List<LevelElement>();
        m_arrCustomElements = new Dictionary<string, GameObject>();
        // Dictionary.Add throws if two templates share a name.
        foreach (GameObject shape in ShapeTemplates)
        {
          m_arrCustomElements.Add(shape.name, shape);
        }
		// The fixed obstacles set m_objLastElement, so generated obstacles continue above height
		// 16 instead of starting at FIRST_ELEMENT_HEIGHT.
		AddFixedObstacle(LevelElement.ElementType.NewJumpObstacle, 4);
		AddFixedObstacle(LevelElement.ElementType.NewSlashObstacle, 16);
    }

    public void OnDestroy()
    {
        // Time.timeScale is global, so resetting it here leaves later scenes running at normal
        // speed.
        Time.timeScale = 1f;
    }

    public void Add(LevelElement elem)
    {
        // Clones the template and copies elem's settings onto the clone. The clone, not elem,
        // joins the list.
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement levelElem = obj.GetComponent<LevelElement>();
        levelElem.CopyFrom(elem);

        m_arrElements.Add(levelElem);
    }

    private void AddFixedObstacle(LevelElement.ElementType type, float height)
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement elem = obj.GetComponent<LevelElement>();

        elem.Position = 1.8f;
        // The x scale is +3 or -3 at random, mirroring the obstacle half the time.
        elem.Scale = new Vector2((UnityEngine.Random.Range(0, 2) == 0 ? 1f : -1f) * 3f, 2.7f);
        elem.Type = type;
        elem.ShapeTemplate = m_arrCustomElements[
          elem.Type == LevelElement.ElementType.NewSlashObstacle ? "NewSlashObstacle" : "NewJumpObstacle"];
        elem.Height = height;

        if (elem.Type == LevelElement.ElementType.NewSlashObstacle)
        {
          // Only slash obstacles receive the skin's animation frames.
          elem.Animation = SkinManager.GetAllSprites("new_slash_obstacle").ToArray();
        }

        m_arrElements.Add(elem);
        m_arrObstacles.Add(elem);
        m_objLastElement = elem;
    }

    private void AddNewObstacle()
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement elem = obj.GetComponent<LevelElement>();

        elem.Position = 1.8f;
        elem.Scale = new Vector2((UnityEngine.Random.Range(0, 2) == 0 ? 1f : -1f) * 3f, 2.7f);
        elem.Type = UnityEngine.Random.Range(0, 2) == 0
          ? LevelElement.ElementType.NewSlashObstacle
          : LevelElement.ElementType.NewJumpObstacle;
        elem.ShapeTemplate = m_arrCustomElements[
          elem.Type == LevelElement.ElementType.NewSlashObstacle ? "NewSlashObstacle" : "NewJumpObstacle"];
        // Slash obstacles sit 5 to 19 above the previous one, since integer Random.Range excludes
        // its upper bound; jump obstacles sit exactly 10 above. For example, a previous obstacle
        // at 16 followed by a jump gives 26.
        elem.Height = m_objLastElement == null ? FIRST_ELEMENT_HEIGHT : m_objLastElement.Height
          + (elem.Type == LevelElement.ElementType.NewSlashObstacle
            ? UnityEngine.Random.Range(5, 20)
            : DEFAULT_GAP_SIZE);

        if (elem.Type == LevelElement.ElementType.NewSlashObstacle)
        {
          elem.Animation = SkinManager.GetAllSprites("new_slash_obstacle").ToArray();
        }

        m_arrElements.Add(elem);
        m_arrObstacles.Add(elem);
        m_objLastElement = elem;

        int MAX_COINS = 5;
        int coinCount = UnityEngine.Random.Range(0, MAX_COINS);
        // coinCount is 0 to 4, and integer division makes the offset 4 for 0 or 1 coins, 3 for 2
        // or 3, and 2 for 4. For example, three coins land at Height + 3, 4.5 and 6.
        float offset = MAX_COINS - coinCount / 2 - 1;

        for (int i = 0; i < coinCount; i++)
        {
            AddCoin(elem.Height + offset + i * COIN_GAP_SIZE);
        }
    }

    private void AddCoin(float height)
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement elem = obj.GetComponent<LevelElement>();

        // The sine of the height sweeps the coin's position between 0 and 4; height 0 gives 2.
        elem.Position = Mathf.Sin(height * 0.4f) * 2 + 2f;
        elem.Height = height;
        elem.Scale = new Vector2(0.7f, 0.7f);
        elem.ShapeTemplate = m_arrCustomElements["Coin"];
        elem.Type = LevelElement.ElementType.Coin;
        elem.Params = new Vector2(-1.5f, COIN_GAP_SIZE);
        elem.Movement = LevelElement.MovementType.Ease;
        elem.Speed = 2f;

        m_arrElements.Add(elem);
    }

    private void AddText(string text)
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement elem = obj.GetComponent<LevelElement>();

        // Placed 5 above MainLogic.CurrentHeight as it stands when the level number changes.
        elem.Height = MainLogic.CurrentHeight + 5f;
        elem.Type = LevelElement.ElementType.Text;
        elem.Text = text;
        elem.Position = 2f;
        elem.Scale = new Vector2(30f, 1f);
        elem.TextTemplate = LevelElementTemplate.GetComponent<LevelElement>().TextTemplate;
        elem.TextAlign = "center";

        m_arrElements.Add(elem);
    }

    private void AddCoins()
    {
        // Skips all coins when the skin defines COINS and it parses as false. bool.Parse throws
        // FormatException on text other than true or false.
        if (SkinManager.HasVar("COINS") && !bool.Parse(SkinManager.GetVar("COINS"))) 
        {
            return;
        }

        float heightMultiplier = 1f;
        if (SkinManager.IsLoaded() && SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
          // Parsed with the invariant culture so a decimal point is read the same way under every
          // device locale.
          heightMultiplier = float.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), System.Globalization.CultureInfo.InvariantCulture);
        }

        GameObject obj;
        GameObject shape = m_arrCustomElements["Coin"];

        // Places a coin every 20 × multiplier up to just below 500. With a multiplier of 1 that
        // gives heights 0, 20, … 480, which is 25 coins.
        for (float i = 0; i < 500; i += 20 * heightMultiplier)
        {
            obj = Instantiate(LevelElementTemplate) as GameObject;
            LevelElement elem = obj.GetComponent<LevelElement>();
            elem.Height = i;
            elem.Type = LevelElement.ElementType.Coin;
            elem.Scale = new Vector2(1f, 1f);
            elem.ShapeTemplate = shape;
            elem.Params = new Vector2(-1.5f, COIN_GAP_SIZE);
            elem.Movement = LevelElement.MovementType.Ease;
            elem.Speed = 2f;
            m_arrElements.Add(elem);
        }
    }

    private void Update()
    {
        // Nothing is initialised, removed or generated while a popup is open.
        if (PopupManager.IsShowing())
        {
            return;
        }

        if (m_arrElements == null)
        {
            return;
        }

        List<LevelElement> elementsToRemove = new List<LevelElement>();

        // New elements are initialised in their own pass before the removal check reads their
        // positions.
        foreach (LevelElement elem in m_arrElements)
        {
            if (!elem.IsInitialized())
            {
                elem.Init();
            }
        }
        foreach (LevelElement elem in m_arrElements)
        {
          // A destroyed element compares equal to null under Unity's overloaded ==, so it is
          // dropped from the lists without Destroy being called again.
          if (elem == null ||
              (elem.transform.position.y > 25))
          {
            elementsToRemove.Add(elem);
          }
        }

        // Removal runs after the scan because changing a List inside its own foreach throws
        // InvalidOperationException.
        foreach (LevelElement elem in elementsToRemove)
        {
          if (m_arrObstacles.Contains(elem))
          {
            m_arrObstacles.Remove(elem);
          }
          m_arrElements.Remove(elem);
          if (elem != null)
          {
            Destroy(elem.gameObject);
          }
        }

        // Keeps 30 obstacles queued, so each removed obstacle is replaced by a new one above the
        // last.
        while (m_arrObstacles.Count < 30)
        {
          AddNewObstacle();
        }

        if (MainLogic.CurrentHeight > 20f)
        {
          // The level number is height / 120 truncated; for example, height 250 gives 2 and shows
          // LEVEL 3. Because CurrentLevel starts at 1, the first frame with a height between 20
          // and 120 switches it to 0 and shows LEVEL 1.
          int newLevel = (int)(MainLogic.CurrentHeight/120f);
          if (newLevel != CurrentLevel)
            {
                CurrentLevel = newLevel;
                AddText("LEVEL " + (CurrentLevel + 1));
                // Raises the target by a tenth of the current scale's gap to 2; for example, a
                // time scale of 1 adds 0.1.
                MainLogic.TargetTimeScale += (2f - Time.timeScale) * 0.1f;  
            }
        }
    }

    /// <summary>
    /// Gets to nearest platform.
    /// </summary>
    public static void GetToNearestPlatform() 
    {
        // Finds the signed offset of the element whose y is closest to 5, then shifts every
        // element's Height and position by that offset so the element lands at y 5. For example, a
        // nearest element at y 7.5 moves everything down by 2.5. With no elements, neither loop
        // runs.
        float shortestDistance = float.PositiveInfinity;
        float distance;
        foreach(LevelElement element in Elements) 
        {
            distance = element.transform.position.y - 5f;
            if (Mathf.Abs(distance) < Mathf.Abs(shortestDistance)) 
            {
                shortestDistance = distance;
            }
        }
        if (Math.Abs(shortestDistance) > 0) 
        {
            foreach(LevelElement element in Elements) 
            {
                element.Height -= shortestDistance;
                element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y - shortestDistance, element.transform.position.z);
            }
        }
    }
}
