// The player's scenes: what the Unity scene files would hold, built in code. Each builder creates
// the scene's objects and sets the references the inspector would set; the game's own code does
// the rest.
using UnityEngine;

/// <summary>
/// One builder per scene, registered with the engine stand-in by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// World layout of the game scene. The world is turned: gravity runs along -X, so "up" for the
    /// character is +X, and the level scrolls along +Y. Elements are placed at X = Position
    /// (obstacles 1.8, coins 0..4) and reach Y = 5, where the character stands (Poopy eases its Y
    /// towards 5).
    /// </summary>
    public const float POOPY_X = 1f;          // body box 1 x 1: X 0.5 .. 1.5, resting on the floor tiles (X -0.5 .. 0.5)
    public const float POOPY_Y = 5f;
    const float TILE_LENGTH = 5.2f;           // tiles are spawned 5.1 apart along Y: no gaps
    static GameObject s_templates; // the inactive holder of the current scene's templates

    public static void RegisterAll()
    {
        Host.RegisterScene("MainScreen", MainScreen);
        Host.RegisterScene("GameScreen", GameScreen);
        Host.RegisterScene("AllTextsScreen", AllTextsScreen);
        Host.RegisterScene("ChallengeCarousel", ChallengeCarousel);
        Host.RegisterScene("AchievementCarousel", AchievementCarousel);
        // EndGameScreen, CoinCarousel and QuitScreen have no code in src/: they load empty.
    }

    /// <summary>
    /// The first scene: the persistent managers (each on its own object; a copy removes itself
    /// when the scene loads again), the main menu's screen and the rolling background that
    /// SkinManager refreshes once the skin is loaded.
    /// </summary>
    public static void MainScreen()
    {
        Camera();

        ScreenManager screens = New("ScreenManager").AddComponent<ScreenManager>();
        screens.GuiSkin = Skin();
        New("LocalizationManager").AddComponent<LocalizationManager>();
        New("SkinManager").AddComponent<SkinManager>();
        MarketingManager marketing = New("MarketingManager").AddComponent<MarketingManager>();
        // No rate/share prompts in the middle of a run.
        marketing.ExcludeList = new string[] { "GameScreen", "AllTextsScreen" };
        marketing.IncludeList = new string[0];
        New("MetaManager").AddComponent<MetaManager>();
        New("ConnectionManager").AddComponent<ConnectionManager>();
        New("PopupManager").AddComponent<PopupManager>();
        GameObject overlays = New("OverlayManager");
        GameObject purchase = New("PurchaseOverlay", overlays);
        purchase.AddComponent<PurchaseOverlay>();
        GameObject tool = New("ToolOverlay", overlays);
        overlays.AddComponent<OverlayManager>().Overlays = new GameObject[] { purchase, tool };
        GameObject sound = New("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();

        // The main menu's own script is not in src/; its screen is a plain BaseScreen.
        New("MainScreen").AddComponent<BaseScreen>();

        // The main menu's pulsing logo.
        PoopyLogo logo = New("Logo", null, 0f, 2f).AddComponent<PoopyLogo>();
        logo.Ball = SpriteObject("Ball", logo.gameObject, 0f, 0f, "logo").gameObject;
        logo.Shadow = SpriteObject("Shadow", logo.gameObject, 0.1f, -0.07f, "logo_shadow").gameObject;

        RollingBackground background = New("Background").AddComponent<RollingBackground>();
        background.TemplateBackground = FloorTemplate();
        background.FloorCollider = background.TemplateBackground.GetComponent<BoxCollider2D>();
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The run: free play and the challenges.
    /// </summary>
    public static void GameScreen()
    {
        Camera();
        // The in-game screen's own script is not in src/; its screen is a plain BaseScreen.
        New("GameScreen").AddComponent<BaseScreen>();
        BuildRun();
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The game scene with the screen that lays every taunt out as a level text.
    /// </summary>
    public static void AllTextsScreen()
    {
        Camera();
        BuildRun();
        global::AllTextsScreen screen = New("AllTextsScreen").AddComponent<global::AllTextsScreen>();
        screen.TextTemplate = TextTemplate("TauntTemplate");
    }
    //--------------------------------------------------------------

    public static void ChallengeCarousel()
    {
        Camera();
        global::ChallengeCarousel carousel = New("ChallengeCarousel").AddComponent<global::ChallengeCarousel>();

        GameObject card = CardTemplate(New("ChallengeCard"));
        ChallengeCarouselItem item = card.AddComponent<ChallengeCarouselItem>();
        item.Background = SpriteObject("Background", card, 0f, 0f, "card_background").gameObject;
        item.Text = Text("Text", card, 0f, -2f);
        item.Title = Text("Title", card, 0f, 2f);
        item.Index = Text("Index", card, -1.5f, 2f);
        item.Description = Text("Description", card, 0f, 1f);
        item.RibbonText = Text("RibbonText", card, 1.5f, 2.5f);
        item.RewardText = Text("RewardText", card, -0.5f, -1f);
        item.RewardCoinsText = Text("RewardCoinsText", card, 0.5f, -1f);
        item.UnlockText = Text("UnlockText", card, 0f, -1.6f);
        item.TextShadow = Text("TextShadow", card, 0.05f, -2.05f);
        item.UnlockTextShadow = Text("UnlockTextShadow", card, 0.05f, -1.65f);
        item.AttributesParent = New("Attributes", card);
        item.OfferIcon = SpriteObject("OfferIcon", card, 0f, 0f, "offer_icon").gameObject;
        item.LockIcon = SpriteObject("LockIcon", card, 0f, 0f, "lock_icon").gameObject;
        item.LockRibbon1 = SpriteObject("LockRibbon1", card, -1f, 0f, "lock_ribbon").gameObject;
        item.LockRibbon2 = SpriteObject("LockRibbon2", card, 1f, 0f, "lock_ribbon").gameObject;
        item.ButtonCoins = SpriteObject("ButtonCoins", card, 0f, -2f, "button_coins").gameObject;
        item.RewardCoinIcon = SpriteObject("RewardCoinIcon", card, 1f, -1f, "coin").gameObject;
        item.Ribbon = SpriteObject("Ribbon", card, 1.5f, 2.5f, "ribbon").gameObject;
        carousel.ItemTemplate = card;
    }
    //--------------------------------------------------------------

    public static void AchievementCarousel()
    {
        Camera();
        global::AchievementCarousel carousel = New("AchievementCarousel").AddComponent<global::AchievementCarousel>();
        carousel.CategoryBackground = Texture("category_background");

        GameObject card = CardTemplate(New("AchievementCard"));
        CarouselItem item = card.AddComponent<CarouselItem>();
        item.Background = SpriteObject("Background", card, 0f, 0f, "card_background").gameObject;
        item.Text = Text("Text", card, 0f, 0f);
        carousel.ItemTemplate = card;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The objects of a run: MainLogic and RollingBackground on one object with the floor
    /// template, the ruler, the character "Poopy" and the Level with its templates.
    /// </summary>
    static void BuildRun()
    {
        GameObject logicObject = New("MainLogic");
        MainLogic logic = logicObject.AddComponent<MainLogic>();
        RollingBackground roller = logicObject.AddComponent<RollingBackground>();
        roller.TemplateBackground = FloorTemplate();
        roller.FloorCollider = roller.TemplateBackground.GetComponent<BoxCollider2D>();
        logic.ScoreText = Text("ScoreText", logicObject, 7f, 2.5f);
        logic.ScoreTextShadow = Text("ScoreTextShadow", logicObject, 6.95f, 2.45f);
        logic.PressText = Text("PressText", logicObject, 5f, 2.5f);
        logic.PressButton = SpriteObject("PressButton", logicObject, 4f, 2.5f, null);

        // The ruler beside the track; its meters fade and scale with their Y.
        GameObject rulerParent = SpriteObject("Ruller", null, 6f, 0f, "ruller").gameObject;
        SpriteRenderer rulerLine = SpriteObject("RullerElement", rulerParent, 0f, 0f, "ruller_element");
        RullerElement ruler = rulerLine.gameObject.AddComponent<RullerElement>();
        ruler.Parent = rulerParent;
        ruler.Meter1 = Text("Meter1", rulerLine.gameObject, 0f, 0f);
        ruler.Meter2 = Text("Meter2", rulerLine.gameObject, 0f, -5f);
        // The scene's meter texts; nothing in src/ calls SetMeter.
        ruler.Meter1.text = "0";
        ruler.Meter2.text = "1";
        roller.Ruller = ruler;

        BuildPoopy();

        Level level = New("Level").AddComponent<Level>();
        GameObject element = Template(New("LevelElement"));
        LevelElement elementScript = element.AddComponent<LevelElement>();
        elementScript.TextTemplate = TextTemplate("ElementText");
        elementScript.FontTemplate = new Font("Giorgio");
        level.LevelElementTemplate = element;
        level.ShapeTemplates = new GameObject[]
        {
            Shape("Coin", "coin"),
            Shape("NewSlashObstacle", "new_slash_obstacle0"),
            Shape("NewJumpObstacle", "new_jump_obstacle"),
        };
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The character: a body box resting on the floor, the foot box reaching into the floor (it
    /// starts the run), the head box on top, the walking and dead sprites and the message text.
    /// </summary>
    static void BuildPoopy()
    {
        GameObject poopy = New("Poopy", null, POOPY_X, POOPY_Y);
        Rigidbody2D body = poopy.AddComponent<Rigidbody2D>();
        BoxCollider2D bodyBox = Box(poopy, 1f, 1f, false);
        Poopy script = poopy.AddComponent<Poopy>();
        script.PhysicalPoopy = body;
        script.BodyCollider2D = bodyBox;
        script.PoopySprite = SpriteObject("Sprite", poopy, 0f, 0f, null);
        script.DeadPoopySprite = SpriteObject("DeadSprite", poopy, 0f, 0f, null);
        script.DeadPoopySprite.enabled = false;
        script.Ball = script.PoopySprite.gameObject;
        script.Message = Text("Message", poopy, 1.5f, 0f).gameObject;
        script.FootCollider = Detector("Foot", poopy, -0.675f);
        script.HeadCollider = Detector("Head", poopy, 0.675f);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// A thin trigger box just below (foot) or above (head) the body box, not touching it.
    /// </summary>
    static CollisionDetector Detector(string name, GameObject poopy, float x)
    {
        GameObject part = New(name, poopy, x, 0f);
        Box(part, 0.25f, 0.8f, true);
        return part.AddComponent<CollisionDetector>();
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The floor tile RollingBackground copies (floors and far backgrounds): a sprite and a solid
    /// box whose top is at X 0.5.
    /// </summary>
    static GameObject FloorTemplate()
    {
        GameObject floor = Template(SpriteObject("Floor", null, 0f, 0f, "background0").gameObject);
        Box(floor, 1f, TILE_LENGTH, false);
        return floor;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// A shape template found by name by Level: a sprite named like its skin texture and a trigger
    /// box (1 x 1, scaled by the element's Scale).
    /// </summary>
    static GameObject Shape(string name, string texture)
    {
        GameObject shape = Template(SpriteObject(name, null, 0f, 0f, texture).gameObject);
        Box(shape, 1f, 1f, true);
        return shape;
    }
    //--------------------------------------------------------------

    static TextMesh TextTemplate(string name)
    {
        return Template(Text(name, null, 0f, 0f).gameObject).GetComponent<TextMesh>();
    }
    //--------------------------------------------------------------

    /// <summary>
    /// A template the game copies with Instantiate and uses as it comes (floor tile, level element,
    /// shapes, texts): it waits, active itself, under an inactive "Templates" object, like a prefab,
    /// so it never runs but its copies (which have no parent) are active.
    /// </summary>
    static GameObject Template(GameObject template)
    {
        if (s_templates == null)
        {
            s_templates = New("Templates");
            s_templates.SetActive(false);
        }
        template.transform.parent = s_templates.transform;
        return template;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// A card template: inactive; the carousel activates each copy and lays it out around the
    /// template's place.
    /// </summary>
    static GameObject CardTemplate(GameObject template)
    {
        template.SetActive(false);
        return template;
    }
    //--------------------------------------------------------------

    static GUISkin Skin()
    {
        GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
        skin.name = "GuiSkin";
        skin.AddStyle(Style("Title"));
        skin.AddStyle(Style("LeaderboardStyle"));
        skin.AddStyle(Style("LeaderboardStyleInactive"));
        return skin;
    }
    //--------------------------------------------------------------

    static GUIStyle Style(string name)
    {
        GUIStyle style = new GUIStyle();
        style.name = name;
        return style;
    }
    //--------------------------------------------------------------

    static void Camera()
    {
        GameObject camera = New("Main Camera", null, 0f, 0f);
        camera.tag = "MainCamera";
        camera.AddComponent<UnityEngine.Camera>();
    }
    //--------------------------------------------------------------

    static GameObject New(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }
    //--------------------------------------------------------------

    static TextMesh Text(string name, GameObject parent, float x, float y)
    {
        GameObject go = New(name, parent, x, y);
        go.AddComponent<MeshRenderer>();
        TextMesh text = go.AddComponent<TextMesh>();
        text.text = string.Empty;
        return text;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// An object with a SpriteRenderer; texture names the blank sprite the scene would hold
    /// (null: no sprite, the code sets one).
    /// </summary>
    static SpriteRenderer SpriteObject(string name, GameObject parent, float x, float y, string texture)
    {
        SpriteRenderer sr = New(name, parent, x, y).AddComponent<SpriteRenderer>();
        if (texture != null)
        {
            Texture2D tex = Texture(texture);
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        return sr;
    }
    //--------------------------------------------------------------

    static Texture2D Texture(string name)
    {
        Texture2D tex = new Texture2D(4, 4);
        tex.name = name;
        return tex;
    }
    //--------------------------------------------------------------

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }
}
