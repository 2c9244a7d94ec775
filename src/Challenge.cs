using UnityEngine;

/// <summary>
/// One challenge level from the "challenges" resource: its texts, rewards, colours and the height
/// range of the run. Whether it has been completed is kept in PlayerPrefs.
/// </summary>
public class Challenge
{
    // Localisation keys of the card texts.
    public string Title;
    public string Description;
    // Order number; 0 is the tutorial.
    public int Index;
    public int Reward;
    public int CompletedReward;
    public Texture2D Image;
    // Indices into ConstantManager.COLORS (DefaultColor) and ConstantManager.BK_COLORS (the rest).
    public int DefaultColor;
    public int BackgroundColor;
    public int PrevColor;
    public int NextColor;
    public float StartingPoint;
    public float EndPoint;
    // "alltexts" marks the all-texts challenge.
    public string File;

    private const string COMPLETED_KEY = "CHALLENGE_COMPLETED_";

    /// <summary>
    /// True once the challenge has been won.
    /// </summary>
    public bool Completed
    {
        get { return PlayerPrefs.GetInt(COMPLETED_KEY + Index, 0) == 1; }
    }

    /// <summary>
    /// The first challenge is always open; any other opens once the one before it is completed.
    /// </summary>
    public bool Unlocked
    {
        get { return Index == 0 || PlayerPrefs.GetInt(COMPLETED_KEY + (Index - 1), 0) == 1; }
    }

    /// <summary>
    /// Makes this the running challenge and loads its scene.
    /// </summary>
    public void Play()
    {
        MainLogic.ChallengeData = this;
        ScreenManager.GetInstance().Go(File == "alltexts" ? "AllTextsScreen" : "GameScreen");
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Marks the challenge as completed after a win.
    /// </summary>
    public void Complete(MainLogic logic)
    {
        PlayerPrefs.SetInt(COMPLETED_KEY + Index, 1);
    }
}
