/*
 * Checks the Game scene camera. A drag moves it opposite the drag and clears the cursor sprite,
 * further drags stop at about -559 plus the aspect in x and 229 in y, and MoveToTarget ends at
 * -550, 229.
 */
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    private static Vector3 Camera => Find("MainCamera").transform.localPosition;

    [Fact]
    public void DraggingMovesTheCameraWithinItsBoundsAndClearsTheCursor()
    {
        Program.Load("Game");
        Run("drag:floor:10,20");
        Assert.Equal(new Vector3(-10f, -20f), Camera);
        Assert.Equal(string.Empty, Get<UISprite>("cursor").spriteName);

        Run("drag:Point:2000,0", "drag:table:0,-1000");
        Assert.Equal(-559f + 16f / 9f, Camera.x, 3);
        Assert.Equal(229f, Camera.y);
    }

    [Fact]
    public void MoveToTargetGoesUpAndLeftUntilMinus550()
    {
        Program.Load("Game");
        MovementCamera.Instance.MoveToTarget();
        Assert.Equal(new Vector3(-550f, 229f), Camera);
    }
}
