/*
 * Tests the in-game inventory by loading the "Game" scene and driving it with Program.Run clicks
 * and direct Inventory.Instance calls. They check the grid's item copies, the bag sprite and panel
 * width, the toggle colours for described and selected items, the hint panel, and the tutorial's
 * step index and pointers. SceneTest's constructor resets the shared static state before each test
 * loads its scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests : SceneTest
{
    /// <summary>
    /// Resolved again on every access, so it always reads the grid of the most recently loaded
    /// scene.
    /// </summary>
    private static Transform Grid => Get<UIGrid>("grid").transform;

    // The hint is the inventory's "help", the description's parent; the end panel's button has the same name.
    private static bool HintShown => Find("description").transform.parent.gameObject.activeSelf;

    [Fact]
    public void AddItemPutsAClickableCopyIntoTheGridAndRemoveItemTakesItOut()
    {
        Program.Load("Game");
        Inventory.Instance.AddItem(Items.Egg);
        // The second add matters: after a single RemoveItem the grid must hold only Key and Fork,
        // so no Egg child may remain.
        Inventory.Instance.AddItem(Items.Egg);
        var egg = Grid.Find("Egg");
        Assert.Equal(Items.Egg, egg.GetComponent<Item>().CurrentItem);
        Assert.Equal("egg", egg.GetComponent<UISprite>().spriteName);
        Assert.Same(egg, egg.GetComponent<UIToggle>().activeSprite.transform.parent);
        Assert.Equal(new Vector3(400f, 0f), egg.localPosition);

        Run("Egg");
        Assert.Same(egg.gameObject, Inventory.Instance.selectedItem);

        Inventory.Instance.RemoveItem(Items.Egg);
        // The starting items keep their original child order once the egg is gone.
        Assert.Equal(new[] { "Key", "Fork" }, Grid.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void BagOpensToItsAnchorAndClosesClearingTheSelection()
    {
        Program.Load("Game");
        Run("bag");
        Assert.Equal("backpack open", Get<UISprite>("bag").spriteName);
        Assert.Equal(350, Get<UIWidget>("inventory").width);
        Assert.Equal(string.Empty, Get<UISprite>("cursor").spriteName);

        // Selecting Key and then closing the bag must clear the selection, the hint and
        // selectedItem.
        Run("Key", "bag");
        Assert.Equal("backpack", Get<UISprite>("bag").spriteName);
        Assert.Equal(40, Get<UIWidget>("inventory").width);
        Assert.False(Inventory.Instance.Selected || HintShown);
        Assert.Null(Inventory.Instance.selectedItem);

        // Two calls in a row must end with the bag open, so a repeated call does not shut it
        // again.
        Inventory.Instance.BagOpen(null);
        Inventory.Instance.BagOpen(null);
        Assert.Equal("backpack open", Get<UISprite>("bag").spriteName);
    }

    [Fact]
    public void FirstClickDescribesAnItemAndSecondSelectsIt()
    {
        Program.Load("Game");
        Run("Key");
        Assert.Equal(Color.cyan, Get<UIToggle>("Key").activeSprite.color);
        Assert.Equal("A key. What does it open?", Get<UILabel>("description").text);
        Assert.True(HintShown);

        // The same item clicked twice turns its toggle from cyan to green, hides the hint and sets
        // Selected.
        Run("Key");
        Assert.Equal(Color.green, Get<UIToggle>("Key").activeSprite.color);
        Assert.False(HintShown);
        Assert.True(Inventory.Instance.Selected);
    }

    [Fact]
    public void TutorialStepsFollowTheBagAndTheItem()
    {
        LevelsManager.IsTutorial = true;
        Program.Load("Game");
        // At step 2, opening the bag leaves the index unchanged; only the later clicks advance it.
        Tutorial.Instance.index = 2;
        Run("bag");
        Assert.Equal(2, Tutorial.Instance.index);
        foreach (var (word, step) in new[] { ("bag", 3), ("bag", 4), ("Key", 5), ("Key", 6) })
        {
            Run(word);
            Assert.Equal(step, Tutorial.Instance.index);
            // Exactly one of pointer_0 to pointer_6 is active, the one matching the current step.
            Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(i == step, Find("pointer_" + i).activeSelf));
        }
    }
}
