/*
 * Drag test controller. Pressing on this object's own collider drags it inside fixed bounds,
 * keeping the grab offset. Mouse release slows time to 0.2 and press restores 1. SetBullet grows a
 * list of SKBullet5 instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestPlayer : MonoBehaviour
{
    private bool isMove;
    public Vector3 deltaPos;

    private float dMinX = -3.5f;
    private float dMinY = -5f;
    private float dMaxX = 3.5f;
    private float dMaxY = 5.5f;

    public List<SKBullet5> listBullet;

    private int count = 1;

    public SKBullet5 bullet5;

    private void Start()
    {
        listBullet = new List<SKBullet5>();
    }

    /// <summary>
    /// The count changes only while it stays above zero, and only missing instances are created;
    /// none are removed. From an empty list, value 2 makes count 3 and creates three instances.
    /// </summary>
    void SetBullet(int value)
    {
        if ((count + value) > 0) count += value;
        for (int i = 0; i < count; i++)
        {
            if (i >= listBullet.Count) listBullet.Add(Instantiate(bullet5));
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            deltaPos = new Vector3(transform.position[0] - mousePos[0], transform.position[1] - mousePos[1]);
            // A drag starts only if the press point overlaps this object's collider.
            var hit = Physics2D.OverlapPoint(mousePos);
            if (hit)
            {
                if (hit.transform == transform)
                {
                    isMove = true;
                }
            }
        }
        if (Input.GetMouseButton(0) && isMove)
        {
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var toTarget = new Vector3(deltaPos[0] + mousePos[0], deltaPos[1] + mousePos[1]);
            // Clamps x to [-3.5, 3.5] and y to [-5, 5.5].
            toTarget = new Vector3(toTarget[0] < dMinX ? dMinX : toTarget[0] > dMaxX ? dMaxX : toTarget[0],
                toTarget[1] < dMinY ? dMinY : toTarget[1] > dMaxY ? dMaxY : toTarget[1]);
            transform.position = toTarget;
        }
    }

    private void OnMouseDown()
    {
        isMove = true;
        Time.timeScale = 1;
    }

    private void OnMouseUp()
    {
        isMove = false;
        Time.timeScale = 0.2f;
    }
}
