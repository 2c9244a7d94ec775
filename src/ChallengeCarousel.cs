/*
 * Fills the carousel with every challenge from the manager and starts the selection just after the
 * last completed one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeCarousel : BaseCarousel
{
    public static string SelectedId = string.Empty;

    public void Awake()
    {
        m_strLabel = "TXT_MENU_CHALLENGE".L();
        m_strBackName = "MainScreen";
        base.Awake();

        RollingBackground.Speed = new Vector3(0, 0.01F, 0);
    }
    //-----------------------------------------------

    public void Start()
    {
        ICollection challenges = ChallengeManager.GetInstance().GetChallenges().Values;
        foreach (Challenge c in challenges)
        {
            // Set from each completed challenge in the collection's iteration order, so it ends
            // one past the last completed entry visited; completed Index 0 to 2 gives 3.
            if (c.Completed)
                m_nIndex = c.Index + 1;

            AddItem(c.Title, c);
        }
        
        // Keeps the start position valid when the final challenge is complete, e.g. 10 challenges
        // all done gives 10, clamped to 9.
        m_nIndex = Mathf.Clamp(m_nIndex, 0, challenges.Count - 1);
        UserManager.NewGame = false;
        OverlayManager.GetInstance().SetVisible(true);
    }
}
