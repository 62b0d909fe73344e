/*
 * Tests the start menu by setting InicializeLevel's unlock level, ratings, jokes and times before
 * loading "StartMenu", then clicking level buttons. They cover which levels are enabled, the medal
 * sprites, the info panel text, the buy link written to the console, and the close and start
 * buttons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelsTests : SceneTest
{
    private static Transform Level(int i) => Find("Level_" + i).transform;

    [Fact]
    public void GridOpensLevelsBelowOpenedLvlAndShowsMedals()
    {
        // With OpenedLvl 2, levels 1 and 2 are enabled and white, and 3 and 4 are disabled and
        // grey. Rates is indexed from 0 per level: rate 0 hides Rank, and 1 to 3 map to bronze,
        // silver and gold.
        InicializeLevel.OpenedLvl = 2;
        InicializeLevel.Rates = new[] { 0, 1, 2, 3 };
        Program.Load("StartMenu");
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal(i <= 2, Level(i).GetComponent<UIButton>().isEnabled);
            Assert.Equal(i <= 2 ? Color.white : Color.grey, Level(i).Find("Icon").GetComponent<UI2DSprite>().color);
        }
        Assert.Equal(Color.white, Find("Buy_Full").transform.Find("Icon").GetComponent<UI2DSprite>().color);
        Assert.False(Level(1).Find("Rank").GetComponent<UISprite>().enabled);
        Assert.Equal(new[] { "medal_bronze", "medal_silver", "medal_gold" },
            new[] { 2, 3, 4 }.Select(i => Level(i).Find("Rank").GetComponent<UISprite>().spriteName));

        // Level_3 is locked, so clicking it leaves levelID at 0.
        Run("Level_3");
        Assert.Equal(0, LevelsManager.levelID);
        Assert.Contains("play.google.com/store/apps/details?id=com.bradeza.neighbormrangrysfull", Log(() => Run("Buy_Full")));
    }

    [Fact]
    public void SelectingALevelShowsItsInfo()
    {
        InicializeLevel.OpenedLvl = 4;
        InicializeLevel.Rates = new[] { 0, 0, 2, 0 };
        // Index 2 belongs to Level_3. Times holds seconds, so 75 is shown as "1:15".
        InicializeLevel.Jokes[2] = 4;
        InicializeLevel.Times[2] = 75;
        Program.Load("StartMenu");
        // Loading the menu selects level 0 and turns the tutorial flag on, despite the
        // constructor's false.
        Assert.Equal(0, LevelsManager.levelID);
        Assert.True(LevelsManager.IsTutorial);

        Run("Level_3");
        Assert.Equal(2, LevelsManager.levelID);
        Assert.False(LevelsManager.IsTutorial);
        Assert.Equal("level_3", Get<UI2DSprite>("icon").sprite2D.name);
        Assert.Equal("medal_silver", Get<UISprite>("rank").spriteName);
        Assert.Equal("Garden", Get<UILabel>("name").text);
        Assert.Equal("The neighbor works in his garden.", Get<UILabel>("description").text);
        Assert.Equal("6:00", Get<UILabel>("time").text);
        Assert.Equal("Jokes found: 4/9. Best time: 1:15", Get<UILabel>("results").text);
    }

    [Fact]
    public void StartGamePlaysAndLoadsGameAndCloseHidesTheMenu()
    {
        Program.Load("StartMenu");
        Run("close");
        Assert.False(Find("LevelsManager").activeSelf);

        // The scene is reloaded because the close click hid the menu.
        Program.Load("StartMenu");
        var start = Get<AudioSource>("start");
        Run("startGame");
        Assert.True(start.isPlaying);
        Assert.Equal("Game", Program.scene);
    }
}
