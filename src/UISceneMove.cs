/*
 * Scrolls a tiled background. Start hides the template prefab and spawns two visible copies named
 * "back" at x = k·1360 and (k+1)·1360, leaving k pointing at the next slot. Update moves this
 * object left by one unit per second; the speed field only feeds time0, which is 1360 / 2 = 680.
 */
using System;
using UnityEngine;

public class UISceneMove : MonoBehaviour
{
    protected float timeStart;
    protected float timeNow;
    private float time0;
    public GameObject prefab;
    public int k;
    private float speed = 2f;
    private float Length = 1360f;

    private void Start()
    {
        this.time0 = this.Length / this.speed;
        NGUITools.SetActive(this.prefab, false);
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.prefab);
        gameObject.transform.parent = this.prefab.transform.parent;
        // With k = 0, the first copy sits at x = 0 and move() then places the second at x = 1360.
        gameObject.transform.localPosition = new Vector3(0f + (float)this.k * this.Length, 0f, 0f);
        gameObject.transform.localScale = Vector3.one;
        gameObject.name = "back";
        NGUITools.SetActive(gameObject, true);
        this.k++;
        move();
    }

    public void move()
    {
        if (this.prefab != null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.prefab);
            NGUITools.SetActive(gameObject, true);

            gameObject.transform.parent = this.prefab.transform.parent;
            gameObject.transform.localPosition = new Vector3(0f + (float)this.k * this.Length, 0f, 0f);
            gameObject.transform.localScale = Vector3.one;
            gameObject.name = "back";
            this.k++;
        }
    }

    private void Update()
    {
        // Moves one unit per second, independent of the speed field.
        base.transform.Translate(Vector3.left * Time.deltaTime);
        if (this.prefab != null)
        {
            this.timeNow = Time.time;
            // timeStart is reset every 3 s; nothing else in the file reads it.
            if (this.timeNow - this.timeStart >= 3f)
            {
                this.timeStart = Time.time;
            }
        }
    }
}
