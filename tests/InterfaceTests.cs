/*
 * Drives the Game scene's interface through clicks, as Program.Run delivers them, and checks
 * panels, time scale, mixer, language, tips and scene changes. The constructor builds a fresh Game
 * scene for each test, but statics such as Time.timeScale, Localization.language and
 * InicializeLevel's fields are not rebuilt by Load.
 */
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

public class InterfaceTests : SceneTest
{
    public InterfaceTests() => Program.Load("Game");

    /// <summary>
    /// All five settings buttons at a uniform scale. Record struct equality compares the three
    /// floats exactly, so .1f must match Vector3.one / 10f.
    /// </summary>
    private static bool Scaled(float scale) =>
        new[] { "sound", "music", "rus", "eng", "ger" }.All(b => Find(b).transform.localScale == new Vector3(scale, scale, scale));

    [Fact]
    public void PauseStopsTimeAndResumeClosesThePanels()
    {
        Run("pause");
        Assert.True(Find("pausePanel").activeSelf);
        Assert.Equal(0f, Time.timeScale);

        // Opening settings and then clicking resume must close both panels.
        Run("settings", "resume");
        Assert.False(Find("settingsPanel").activeSelf);
        Assert.False(Find("pausePanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Scaled(.1f));
    }

    [Theory]
    [InlineData("restart", "Game")]
    [InlineData("replay", "Game")]
    [InlineData("exit", "StartMenu")]
    public void RestartReplayAndExitLoadTheirScene(string button, string scene)
    {
        Run("pause", button);
        Assert.Equal(scene, Program.scene);
        // StartMenu has no pausePanel, so that scene skips the check.
        Assert.True(scene == "StartMenu" || !Find("pausePanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SettingsShowsAndHidesItsButtons()
    {
        Run("pause", "settings");
        Assert.True(Find("settingsPanel").activeSelf);
        Assert.True(Scaled(1f));

        // A second click on settings toggles it shut.
        Run("settings");
        Assert.False(Find("settingsPanel").activeSelf);
        Assert.True(Scaled(.1f));
    }

    [Fact]
    public void SoundAndMusicSwitchTheMixerAndStartAppliesTheSavedState()
    {
        Run("pause", "settings");
        foreach (var (button, channel) in new[] { ("sound", "Sound"), ("music", "Music") })
        {
            Run(button);
            InicializeLevel.Instance.mixer.GetFloat(channel, out float volume);
            // -80 is off and 0 is on; each button is clicked twice, so both end on.
            Assert.Equal(-80f, volume);
            Assert.Equal("button_" + button + "_off", Get<UISprite>(button).spriteName);

            Run(button);
            InicializeLevel.Instance.mixer.GetFloat(channel, out volume);
            Assert.Equal(0f, volume);
            Assert.Equal("button_" + button + "_on", Get<UISprite>(button).spriteName);
        }
        Assert.True(InicializeLevel.IsSound && InicializeLevel.IsMusic);

        // Changing the static and reloading shows that startup applies the saved state to the
        // shared mixer and to the button sprite.
        InicializeLevel.IsSound = false;
        Program.Load("Game");
        InicializeLevel.Instance.mixer.GetFloat("Sound", out float saved);
        Assert.Equal(-80f, saved);
        Assert.Equal("button_sound_off", Get<UISprite>("sound").spriteName);
    }

    [Fact]
    public void LanguageButtonsSwitchTheTexts()
    {
        Run("pause", "settings", "rus");
        Assert.Equal("Russian", Localization.language);
        Run("ger");
        Assert.Equal("German", Localization.language);
        Run("tips");
        // The help panel label is read in German, so opening it after a language change uses the
        // new language.
        Assert.Equal("Meine Tipps 0", Get<UILabel>("currentTips").text);
        Run("eng");
        Assert.Equal("English", Localization.language);
    }

    [Fact]
    public void TipsOpenTheHelpPanelAndHelpMeNeedsTipsAndHints()
    {
        Run("tips");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Find("helpPanel").activeSelf);
        Assert.Equal("My tips 0", Get<UILabel>("currentTips").text);
        Assert.False(Get<UIButton>("helpMe").isEnabled);

        InicializeLevel.BonusTips = 2;
        // Here help is the endPanel button, the first active object of that name; its click
        // refreshes the count and enables helpMe.
        Run("help");
        Assert.Equal("My tips 2", Get<UILabel>("currentTips").text);
        Assert.True(Get<UIButton>("helpMe").isEnabled);

        // With tips but no hints left, helpMe is disabled again.
        InterfaceManager.Instance.helps.Clear();
        Run("tips");
        Assert.False(Get<UIButton>("helpMe").isEnabled);
    }

    [Fact]
    public void HelpMeShowsTheNextHintForATip()
    {
        InicializeLevel.BonusTips = 1;
        // One tip buys the first hint, which is removed from helps, leaving the count at zero.
        Run("tips", "helpMe");
        Assert.True(Find("helpMeContainer").activeSelf);
        Assert.False(Find("mainContainer").activeSelf);
        Assert.Equal("Look in the fridge.", Get<UILabel>("tipsLabel").text);
        Assert.Equal(new[] { "Hint_2" }, InterfaceManager.Instance.helps);
        Assert.Equal(0, InicializeLevel.BonusTips);
    }

    [Fact]
    public void StoreAsksUnpaidAndOnlyAPaidPurchaseAddsTips()
    {
        // The restart loads Game a second time, so the 39 below also shows each paid purchase
        // counted once after a reload.
        Run("pause", "restart", "tips", "tipsStore");
        Assert.True(Find("tipsStoreContainer").activeSelf);
        var skus = new[] { "one_tip", "three_tips", "five_tips", "ten_tips", "twenty_tips", "disable_advertisement" };
        // Clicking every store button reaches only the stub, which answers unpaid.
        Assert.Contains("one_tip is not paid", Log(() => Run(skus)));
        Assert.Equal(0, InicializeLevel.BonusTips);
        Assert.False(InicializeLevel.DisableADS);

        Assert.Contains("one_tip consumed", Log(() =>
        {
            foreach (var sku in skus)
                OpenIABEventManager.DeliverPaidPurchase(new Purchase { Sku = sku });
        }));
        // 1 + 3 + 5 + 10 + 20 tips make 39; disable_advertisement adds none and turns ads off.
        Assert.Equal(39, InicializeLevel.BonusTips);
        Assert.True(InicializeLevel.DisableADS);
        Assert.Contains("Unknown SKU: gold", Log(() => OpenIABEventManager.DeliverPaidPurchase(new Purchase { Sku = "gold" })));
        Assert.Equal(39, InicializeLevel.BonusTips);
    }

    [Fact]
    public void CloseRestartsTimeUnlessPaused()
    {
        Run("tips", "tipsStore", "closeHelp");
        Assert.True(Find("mainContainer").activeSelf);
        // Closing returns to the main container, with every other container and the panel hidden.
        Assert.False(Find("tipsStoreContainer").activeSelf || Find("helpMeContainer").activeSelf || Find("helpPanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Run("pause", "tips", "closeHelp");
        // Closed while paused, time stays stopped.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void NextOpensTheLevelMapUpToLevelSeven()
    {
        // Past level 7, next returns to the start menu without the level map.
        LevelsManager.levelID = 8;
        Run("next");
        Assert.False(InicializeLevel.IsLevelMap);
        Assert.Equal("StartMenu", Program.scene);

        Program.Load("Game");
        LevelsManager.levelID = 7;
        // Time is stopped first to show that next restarts it.
        Time.timeScale = 0f;
        Run("next");
        Assert.True(InicializeLevel.IsLevelMap);
        Assert.Equal("StartMenu", Program.scene);
        Assert.Equal(1f, Time.timeScale);
    }
}
