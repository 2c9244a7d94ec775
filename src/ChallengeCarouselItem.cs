/*
 * Fills one challenge card from the Challenge passed to Init: button text, title, index,
 * description, reward, and either a locked look or a completed ribbon. The saved colour choice is
 * applied last over most texts and the background. Selecting an unlocked card starts that
 * challenge.
 */
using System;
using UnityEngine;

public class ChallengeCarouselItem : CarouselItem
{
    public TextMesh Title;
    public TextMesh Index;
    public TextMesh Description;
    public TextMesh RibbonText;
    public TextMesh RewardText;
    public TextMesh RewardCoinsText;
    public TextMesh UnlockText;
    public TextMesh TextShadow;
    public TextMesh UnlockTextShadow;
    public GameObject AttributesParent;
    public GameObject OfferIcon;
    public GameObject LockIcon;
    public GameObject LockRibbon1;
    public GameObject LockRibbon2;
    public GameObject ButtonCoins;
    public GameObject RewardCoinIcon;
    public GameObject Ribbon;

    private bool m_bDescriptionSelect = true;
    private Challenge m_challengeData;

    private float m_fAlpha = 1f;
    private int m_nCounter = s_nPauseDuration;
    private static int s_nPauseDuration = 100;

    private static bool s_bOldDevice;

    public override void Init(object data)
    {
        base.Init(data);
        // Init expects a Challenge; any other data gives null here and the first field access
        // below throws.
        Challenge challenge = m_objData as Challenge;

        
        // The key is chosen first, REPLAY, PLAY or LOCKED, and only the chosen key goes through
        // L().
        Text.text = (challenge.Unlocked ? (challenge.Completed ? "REPLAY" : "PLAY") : "LOCKED").L();
        Title.text = challenge.Title.L();
        // Index 0 shows no number.
        Index.text = challenge.Index == 0 ? string.Empty : challenge.Index.ToString();
        Description.text = challenge.Description.L();
        RibbonText.text = string.Empty;

        // A completed challenge shows its CompletedReward, any other its Reward.
        RewardCoinsText.text = (challenge.Completed ? challenge.CompletedReward : challenge.Reward).ToString();
        RewardText.text = ("TXT_REWARD").L();

        Ribbon.GetComponent<SpriteRenderer>().enabled = false;

        if (!challenge.Unlocked)
        {
            Text.gameObject.SetActive(false);
            // Names the level before this one, so Index 5 gives "COMPLETE\nLEVEL 4 FIRST"; this
            // text does not go through L().
            UnlockText.text = "COMPLETE\nLEVEL " + (challenge.Index - 1) + " FIRST";

            // The half alpha on the icon lasts only when there is no image, since an image sets
            // the icon colour again below; title and unlock text get their alpha back at the end
            // of Init.
            Title.color = OfferIcon.GetComponent<SpriteRenderer>().color = UnlockText.color = new Color(1, 1, 1, 0.5f);

            Ribbon.GetComponent<SpriteRenderer>().color = LockRibbon1.GetComponent<SpriteRenderer>().color = LockRibbon2.GetComponent<SpriteRenderer>().color = ConstantManager.COLORS[0];
        }
        else
        {
            // Unlocked cards hide the lock icon but leave the lock ribbons as they are.
            LockIcon.SetActive(false);

            if (challenge.Completed)
            {
                Ribbon.GetComponent<SpriteRenderer>().enabled = true;
                RibbonText.text = "TXT_COMPLETED".L();
            }

            UnlockText.gameObject.SetActive(false);
            RewardText.gameObject.SetActive(true);
            RewardCoinsText.gameObject.SetActive(true);
        }

        if (challenge.Image != null)
        {
            OfferIcon.GetComponent<SpriteRenderer>().sprite = challenge.Image.ToSprite();
            Color c;
            // An out-of-range DefaultColor falls back to white; with 5 colours, 5 or -1 gives
            // white.
            if (challenge.DefaultColor > ConstantManager.COLORS.Length - 1 || challenge.DefaultColor < 0)
                c = Color.white;
            else
                c = ConstantManager.COLORS[challenge.DefaultColor];
            OfferIcon.GetComponent<SpriteRenderer>().color = c;
        }

        // Kept for Select, which checks whether the challenge is unlocked.
        m_challengeData = challenge;

        // The saved colour choice overrides the colours set above; locked cards keep their dimmed
        // alpha. It is not range-checked.
        Title.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        UnlockText.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        RewardCoinsText.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        RewardText.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        RibbonText.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        Description.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        Index.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        Background.GetComponent<SpriteRenderer>().color = ConstantManager.BK_COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];

        if (!challenge.Unlocked)
        {
            // Restores the locked dimming with the theme RGB and half alpha.
            Title.color = UnlockText.color = new Color(Title.color.r, Title.color.g, Title.color.b, 0.5f);
        }
    }
    //--------------------------------------------------------------

    public override void Update()
    {
        base.Update();
    }
    //--------------------------------------------------------------

    public override void Select()
    {
        // The base selection always runs; only unlocked challenges go on to Play.
        base.Select();

        if (m_challengeData.Unlocked)
        {
            m_challengeData.Play();
        }
    }
}
