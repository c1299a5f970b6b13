/*
 * Drives one world-map button identified by MapID. OnMap briefly enables TweenRotation for a 0.3 s
 * wobble and asks WorldMap to move the role to this map at the button's position. OnBack closes
 * the world map, and showP shows or hides child sprites whose names start with "Prompt".
 */
using UnityEngine;

public class MapButton : MonoBehaviour
{
    public int MapID;

    void Start()
    {
    }

    void Update()
    {
    }

    public void showP(bool type)
    {
        // Skips sprites on inactive children, as GetComponentsInChildren does by default.
        UISprite[] spirtes = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite sp in spirtes)
        {
            if (sp.name.StartsWith("Prompt"))
            {
                if (type)
                {
                    sp.enabled = true;
                }
                else
                {
                    sp.enabled = false;
                }
            }
        }
    }

    private void OnBack()
    {
        WorldMap.GetInstance().CloseWorldMap();
    }

    private void OnMap()
    {
        TweenRotation tweenrotation = gameObject.GetComponent<TweenRotation>();
        tweenrotation.enabled = true;
        Invoke("stopTR", 0.3f);
        WorldMap.GetInstance().RoleMove(MapID, gameObject.transform.localPosition);
    }

    private void stopTR()
    {
        TweenRotation tweenrotation = gameObject.GetComponent<TweenRotation>();
        tweenrotation.enabled = false;
        // Zeroes the rotation, which would otherwise stay at its angle when the tween is disabled
        // mid-turn.
        gameObject.transform.localEulerAngles = Vector3.zero;
    }
}
