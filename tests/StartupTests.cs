/*
 * Checks start-up. The first Play.Start must reload the skin, share its front colours with
 * ConstantManager, load English text and register the marketing manager. The persistent managers
 * must stay single and unchanged across scene loads. Field reads private instance fields by name
 * through reflection, so renaming m_arrManagers or m_arrInterstitials makes GetField return null
 * and these tests throw.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartupTests
{
    static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    [Fact]
    public void FirstSceneWakesTheManagersOnceAndLoadsSkinLocaleAndAds()
    {
        // If a skin was already loaded, its texture from before Start must differ afterwards,
        // showing Start loaded the skin anew.
        Texture2D before = SkinManager.IsLoaded() ? SkinManager.GetTexture("anim_walk0") : null;
        Play.Start();

        Assert.NotSame(before, SkinManager.GetTexture("anim_walk0"));
        // Same reference, not equal contents: COLORS must be the skin's own front array.
        Assert.Same(SkinManager.GetColors("front"), ConstantManager.COLORS);
        Assert.Equal("Challenges", "TXT_MENU_CHALLENGE".L());
        MarketingManager marketing = MarketingManager.GetInstance();
        Assert.Contains(marketing, ((IEnumerable)Field(MetaManager.GetInstance(), "m_arrManagers")).Cast<object>());
        // No AdInterstitialPriority in the skin: ConstantManager.AD_TYPE (Admob) leads.
        Assert.Equal("ShowAdmobInterstitial", ((IList)Field(marketing, "m_arrInterstitials")).Cast<Delegate>().First().Method.Name);

        Type[] persistent = { typeof(ScreenManager), typeof(LocalizationManager), typeof(MarketingManager), typeof(MetaManager),
            typeof(ConnectionManager), typeof(PopupManager), typeof(OverlayManager), typeof(SoundManager) };
        // Captures each persistent manager before the scene changes; after two loads each type
        // must still have exactly that one instance.
        object[] first = persistent.Select(t => (object)UnityEngine.Object.FindObjectOfType(t)).ToArray();
        SkinManager skin = SkinManager.GetInstance();
        Texture2D walk = SkinManager.GetTexture("anim_walk0");

        Play.Run("go GameScreen", "go MainScreen");

        for (int i = 0; i < persistent.Length; i++)
        {
            Assert.Same(first[i], Assert.Single(UnityEngine.Object.FindObjectsOfType(persistent[i])));
        }
        Assert.Same(skin, SkinManager.GetInstance());
        Assert.Same(walk, SkinManager.GetTexture("anim_walk0"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AScreenShowsItsLabelInEnglish()
    {
        Play.Start();
        Assert.Contains("label \"Challenges\"", Play.Run("go ChallengeCarousel", "look"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LogoPulsesARunPlaysItsSoundsAndTheWalletSurvivesARestart()
    {
        Play.Start();
        Transform logo = UnityEngine.Object.FindObjectOfType<PoopyLogo>().transform;
        // Samples the logo for 40 frames, combining x and y as x + 10y. More than 30 distinct
        // values show it keeps changing, and both axes must end between 0.75 and 0.85.
        float[] scales = Enumerable.Range(0, 40).Select(i => { Play.Run("frames 1"); return logo.localScale.x + logo.localScale.y * 10f; }).ToArray();
        Assert.True(scales.Distinct().Count() > 30);
        Assert.InRange(logo.localScale.x, 0.75f, 0.85f);
        Assert.InRange(logo.localScale.y, 0.75f, 0.85f);

        Play.Run("go GameScreen", "frames 120");
        Assert.Equal("scroll", Host.LastSound);

        // A coin pickup pays through the wallet; the next start of the player still has it.
        UserManager.AddCoins(30);
        // The test expects the restart to keep the saved wallet, so the 30 coins remain and are
        // drawn as a label.
        Play.Start(restart: true);
        Assert.Equal(30, UserManager.GetCoins());
        Assert.Contains(Host.Drawn, g => g.Kind == "Label" && g.Text == "30");
        Assert.Empty(Host.Errors);
    }
}
