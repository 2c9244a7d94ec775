/*
 * Lays out every taunt text as a text element of the level, one above another, on a screen marked
 * as in-game, then sets the challenge end point just past the last one.
 */
using UnityEngine;
/*
 * Simple screen that shows all the texts
 * planned to be used, in order optimize the rendering
 */
public class AllTextsScreen : BaseScreen
{

    public TextMesh TextTemplate;

    /* Unity Callbacks ---------------------------- */

    public override void Awake()
    {
        m_bInGame = true;
        m_strLabel = "TXT_TITLE_ALLTEXTS".L();
        base.Awake();
    }
    //---------------------------------------------

    public void Start()
    {
        Level level = FindObjectOfType<Level>();

        int height = -10;
        foreach (TauntManager.Taunt t in TauntManager.GetInstance().GetTaunts())
        {
            var element = new LevelElement();
            element.Type = LevelElement.ElementType.Text;
            // height starts at -10 and is raised by 3 before each use, so elements sit at -7, -4,
            // -1 and so on; after n taunts it is -10 + 3n.
            element.Height = height += 3;
            element.Scale = new Vector2(t.Size * 0.3f, 1);
            element.Text = t.Text;
            element.TextTemplate = TextTemplate;

            level.Add(element);
        }

        OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().SetPauseButton(false);

        // Ends 10 units above the last text; with no taunts this gives 0.
        MainLogic.ChallengeData.EndPoint = height + 10;
    }
}
