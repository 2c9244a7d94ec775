/*
 * Checks the game's rules by calling its managers directly. It covers achievement tracking modes,
 * the coin wallet and its not-enough-coins popup, popup callbacks and back navigation,
 * localisation lookups, and skin loading. The skin checks include a zip rebuilt with extra entries
 * and read under a German culture. Each test starts the host with Play.Start, then uses Play.Run
 * to advance frames and Play.Press to press popup buttons by their label.
 */
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void TrackIncrementsOverwritesOrRaisesAndGetReadsIt()
    {
        Play.Start();
        AchievementManager achievements = AchievementManager.GetInstance();
        // An achievement that was never tracked reads 0.
        Assert.Equal(0, achievements.Get("SAVE_ME"));

        // Increment adds, so 2 then 3 gives 5. IfLarger keeps the maximum, so 50 survives 20.
        // Overwrite keeps the last value, 20.
        achievements.Track("SAVE_ME", 2, AchievementManager.TargetType.Increment);
        achievements.Track("SAVE_ME", 3, AchievementManager.TargetType.Increment);
        achievements.Track("SCORE_HIGH", 50, AchievementManager.TargetType.IfLarger);
        achievements.Track("SCORE_HIGH", 20, AchievementManager.TargetType.IfLarger);
        achievements.Track("SCORE_CURRENT", 50, AchievementManager.TargetType.Overwrite);
        achievements.Track("SCORE_CURRENT", 20, AchievementManager.TargetType.Overwrite);

        Assert.Equal(5, achievements.Get("SAVE_ME"));
        Assert.Equal(50, achievements.Get("SCORE_HIGH"));
        Assert.Equal(20, achievements.Get("SCORE_CURRENT"));
    }

    [Fact]
    public void WalletPaysWhenItCanElseOffersCoins()
    {
        Play.Start();
        int declined = 0, shop = 0;
        PopupManager.PopupCallback decline = () => declined++, getCoins = () => shop++;

        UserManager.AddCoins(800);
        // 800 coins cover 750, so the check passes without a popup and Buy leaves 50.
        Assert.True(UserManager.CheckCanBuyWithPopup(750, decline, getCoins, true));
        UserManager.Buy(750);
        Assert.Equal(50, UserManager.GetCoins());
        Assert.False(PopupManager.IsShowing());

        // With 50 left, 750 cannot be paid. The check returns false and opens a popup whose price
        // text is drawn on the next frame.
        Assert.False(UserManager.CheckCanBuyWithPopup(750, decline, getCoins, true));
        Play.Run("frames 1");
        Assert.Contains(Host.Drawn, g => g.Text == "750 coins");
        Play.Press("GET COINS");
        // GET COINS runs only the getCoins callback, never decline.
        Assert.Equal((0, 1), (declined, shop));
        Assert.False(PopupManager.IsShowing());

        UserManager.CheckCanBuyWithPopup(750, decline, getCoins, true);
        // Escape closing the popup counts as declining. Neither path spends coins, so the wallet
        // stays at 50.
        Play.Run("key escape");
        Assert.Equal((1, 1), (declined, shop));
        Assert.Equal(50, UserManager.GetCoins());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PopupButtonsRunTheirCallbacksNullOnlyClosesAndBackSkipsThem()
    {
        Play.Start();
        int pressed = 0;
        PopupManager.PopupCallback[] callbacks = { null, () => pressed++ };

        // Callbacks pair with buttons by index. NO has a null callback, so pressing it only closes
        // the popup and pressed stays 0.
        PopupManager.Show("TXT_POPUP_LIKE_GAME", new object[] { "TXT_POPUP_RATE" }, new[] { "NO", "RATE" }, callbacks, 1, PopupManager.PopupType.CONFIRM);
        Play.Run("frames 1");
        Play.Press("NO");
        Assert.False(PopupManager.IsShowing());
        Assert.Equal(0, pressed);

        PopupManager.Show("TXT_POPUP_LIKE_GAME", new object[0], new[] { "NO", "RATE" }, callbacks, 1, PopupManager.PopupType.CONFIRM);
        Play.Run("frames 1");
        Play.Press("RATE");
        Assert.Equal(1, pressed);

        // The default button is the one at the default index (here the null one); an index past
        // the buttons is the navigation test's paused popup.
        PopupManager.Show("TXT_POPUP_LIKE_GAME", new object[0], new[] { "NO", "RATE" }, callbacks, 0, PopupManager.PopupType.CONFIRM);
        // With default index 0, ExecuteDefault acts as pressing NO, so pressed stays 1 and the
        // popup closes.
        PopupManager.ExecuteDefault();
        Assert.Equal(1, pressed);
        Assert.False(PopupManager.IsShowing());

        // Back (GoBack) closes a popup without its callback and stays on the screen.
        PopupManager.Show("TXT_POPUP_LIKE_GAME", new object[0], new[] { "RATE" }, new[] { callbacks[1] }, 0, PopupManager.PopupType.CONFIRM);
        ScreenManager.GetInstance().GoBack();
        // Two frames let the close take effect. The scene is still MainScreen, where Play.Start
        // leaves the game.
        Play.Run("frames 2");
        Assert.False(PopupManager.IsShowing());
        Assert.Equal(1, pressed);
        Assert.Equal("MainScreen", Application.loadedLevelName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LocalisationFindsMissesOrShowsTags()
    {
        Play.Start();
        Assert.Equal("Reward", "TXT_REWARD".L());
        // A missing tag comes back wrapped as ?[tag] rather than empty. An empty key stays empty,
        // and a string marked with NL passes through L unchanged.
        Assert.Equal("?[TXT_NOT_THERE]", "TXT_NOT_THERE".L());
        Assert.Equal(string.Empty, string.Empty.L());
        Assert.Equal("$c|750", "$c|750".NL().L());
        // LocShowTags is static, so the finally restores it even when the assertion fails, and
        // later tests see plain text.
        DebugManager.LocShowTags = true;
        try
        {
            Assert.Equal("^TXT_REWARD", "TXT_REWARD".L());
        }
        finally
        {
            DebugManager.LocShowTags = false;
        }
    }

    [Fact]
    public void SkinLoadGivesColoursVarsAndTextures()
    {
        Play.Start();
        // Loads the default skin explicitly, so this test reads it even after another test has
        // loaded a different one.
        SkinManager.GetInstance().LoadSkin("Skins/skin");

        Color[] front = SkinManager.GetColors("front");
        // The palette's length and order are fixed: it must hold 21 colours, and index 14 is
        // compared with a set hex value.
        Assert.Equal(21, front.Length);
        Assert.Equal(Util.FromHex("25fff0"), front[14]);

        Assert.Equal("false", SkinManager.GetVar("CONSTANT_ANIMATION"));
        // A var the skin does not define reads null, not empty.
        Assert.Null(SkinManager.GetVar("COIN_VALUE"));

        Assert.True(SkinManager.HasTexture("btn_jump"));
        // The skin's own xml entry is not taken as a texture.
        Assert.False(SkinManager.HasTexture("skin"));
        Assert.True(Assert.Single(SkinManager.GetAllSprites("anim_walk")).texture.width > 0);
    }

    [Fact]
    public void ASkinZipWithFoldersLoadsWholeAndItsDotDecimalsReadTheSameUnderACommaLocale()
    {
        Play.Start();
        // Works on a copy so the shipped skin.bytes stays untouched; the finally deletes the copy.
        string test = Path.Combine(Host.ResourcesPath, "Skins", "test.bytes");
        File.Copy(Path.Combine(Host.ResourcesPath, "Skins", "skin.bytes"), test, true);
        using (ZipArchive zip = ZipFile.Open(test, ZipArchiveMode.Update))
        {
            ZipArchiveEntry xml = zip.GetEntry("skin.xml");
            string text;
            using (StreamReader reader = new StreamReader(xml.Open()))
            {
                text = reader.ReadToEnd();
            }
            // The xml is read whole and its entry deleted. A new entry is then written with
            // COLLISION_OFFSET 0.5 inserted before the closing vars tag.
            xml.Delete();
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("skin.xml").Open()))
            {
                writer.Write(text.Replace("</vars>", "<var ID=\"COLLISION_OFFSET\">0.5</var></vars>"));
            }
            // A bare folder entry and a file under it check two things: folders are skipped, and
            // files inside them load under their path.
            zip.CreateEntry("extra/");
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("extra/LICENSE").Open()))
            {
                writer.Write("Blank placeholders.");
            }
        }

        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma for decimals, so reading 0.5 with the current culture would give 5.
        // The offset is expected to come out as 0.5 anyway.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            SkinManager.GetInstance().LoadSkin("Skins/test");
            Assert.True(SkinManager.HasTexture("extra/LICENSE"));
            Assert.False(SkinManager.HasTexture("extra/"));
            Assert.True(SkinManager.HasTexture("btn_jump"));

            Play.Run("go GameScreen", "frames 2");
            float template = Object.FindObjectOfType<RollingBackground>().TemplateBackground.GetComponent<BoxCollider2D>().center.x;
            // Every active floor collider must sit 0.5 to the right of the template's centre, to 3
            // decimals, which shows the var was read as 0.5.
            Assert.All(Host.Objects.Where(g => g.name == "Floor(Clone)" && g.GetComponent<BoxCollider2D>().enabled), g => Assert.Equal(template + 0.5f, g.GetComponent<BoxCollider2D>().center.x, 3));
            Assert.Empty(Host.Errors);
        }
        finally
        {
            // Restores the culture and the default skin before deleting the copy, so later tests
            // find the usual state.
            CultureInfo.CurrentCulture = culture;
            SkinManager.GetInstance().LoadSkin("Skins/skin");
            File.Delete(test);
        }
    }
}
