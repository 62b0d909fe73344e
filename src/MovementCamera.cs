/*
 * Pans a camera rig when the player drags on points, the floor object or any object tagged Floor,
 * moving it opposite to the drag. Each move is clamped so the orthographic view stays inside the
 * left, right, up and down limits. MoveToTarget starts a coroutine that steps the rig up and left
 * each frame while its x is above -550.
 */
using System.Collections;
using UnityEngine;

public class MovementCamera : MonoBehaviour
{
    public static MovementCamera Instance;

    private Camera cam;
    private Transform tr;
    public GameObject floor;
    public UISprite cursor;

    public float up = 230f;
    public float down = -230f;
    public float left = -559f;
    public float right = 559f;

    private void Awake()
    {
        Instance = this;

        tr = transform;
        cam = Camera.main;
    }

    private void Start()
    {
        // Привязываем к точкам и вещам
        foreach (var point in FindObjectsOfType<Point>())
        {
            UIEventListener.Get(point.gameObject).onDrag += DragCamera;
        }

        UIEventListener.Get(floor).onDrag += DragCamera;

        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Floor"))
        {
            UIEventListener.Get(item).onDrag += DragCamera;
        }
    }

    private void DragCamera(GameObject go, Vector2 delta)
    {
        cursor.spriteName = string.Empty;

        Vector3 pos = cam.transform.localPosition;

        tr.localPosition += new Vector3(-delta.x, -delta.y);

        // The half-width is orthographicSize times aspect. With size 100 and aspect 1.5, x stays
        // within -409 to 409 and y within -130 to 130.
        pos.x = Mathf.Clamp(tr.localPosition.x, left + cam.orthographicSize * cam.aspect, right - cam.orthographicSize * cam.aspect);
        pos.y = Mathf.Clamp(tr.localPosition.y, down + cam.orthographicSize, up - cam.orthographicSize);

        tr.localPosition = pos;
    }

    #region GameMethods

    public void MoveToTarget()
    {
        StartCoroutine(WaitForMove());
    }

    private IEnumerator WaitForMove()
    {
        while(tr.localPosition.x > -550f)
        {
            Vector3 pos = cam.transform.localPosition;

            // Moves 10 units left and 10 up per frame, before clamping.
            tr.localPosition += new Vector3(-10f, 10f);

            pos.x = Mathf.Clamp(tr.localPosition.x, left + cam.orthographicSize * cam.aspect, right - cam.orthographicSize * cam.aspect);
            pos.y = Mathf.Clamp(tr.localPosition.y, down + cam.orthographicSize, up - cam.orthographicSize);

            tr.localPosition = pos;
            yield return null;
        }
    }

    #endregion
}
