// A small working replacement for the NGUI controls the game's scripts use, not NGUI itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public Action<GameObject> onClick;
    public Action<GameObject, Vector2> onDrag;

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public AnchorPoint rightAnchor = new AnchorPoint();

    public class AnchorPoint
    {
        public Transform target;

        // The target's left, top, right and bottom sides, in relativeTo's space (scale left aside).
        public Vector3[] GetSides(Transform relativeTo)
        {
            var widget = target.GetComponent<UIWidget>();
            Vector3 at = Position(target), from = Position(relativeTo);
            float x = at.x - from.x, y = at.y - from.y;
            float w = widget.width / 2f, h = widget.height / 2f;
            return new[] { new Vector3(x - w, y), new Vector3(x, y + h), new Vector3(x + w, y), new Vector3(x, y - h) };
        }

        private static Vector3 Position(Transform t) => t == null ? new Vector3() : t.localPosition + Position(t.parent);
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIToggle : MonoBehaviour
{
    public UIWidget activeSprite;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    public List<Transform> GetChildList() => transform.Cast<Transform>().ToList();

    public Transform GetChild(int index) => GetChildList()[index];

    public void Reposition()
    {
        var children = GetChildList();
        for (int i = 0; i < children.Count; i++)
            children[i].localPosition = new Vector3(i * cellWidth, 0f);
    }
}

public static class TweenScale
{
    /// <summary>
    /// Sets the scale at once and ignores duration, unlike NGUI, whose TweenScale.Begin animates to
    /// it over that time.
    /// </summary>
    public static void Begin(GameObject go, float duration, Vector3 scale) => go.transform.localScale = scale;
}

public static class TweenWidth
{
    /// <summary>
    /// Likewise sets the width at once, where NGUI's TweenWidth animates it over duration.
    /// </summary>
    public static void Begin(UIWidget widget, float duration, int width) => widget.width = width;
}

public static class Localization
{
    // Resources/Localization.txt: a KEY,English,Russian,German table.
    private static readonly string[][] table = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt"))
        .Select(line => line.Split(',')).ToArray();

    public static string language = table[0][1];

    public static string[] knownLanguages => table[0].Skip(1).ToArray();

    public static string Get(string key)
    {
        int column = Array.IndexOf(table[0], language);
        var row = table.FirstOrDefault(r => r[0] == key);
        return row != null && column > 0 && column < row.Length && row[column] != "" ? row[column] : key;
    }
}
