// Plain stand-in for the NGUI user-interface library (not NGUI itself): the widgets, events,
// tweens and helpers the game calls. Widgets keep their state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class UIRect : MonoBehaviour { }

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public Color color = Color.white;
    public int depth;
    public int width = 100, height = 100;
    public Pivot pivot = Pivot.Center;
    public float alpha { get { return color.a; } set { color.a = value; } }
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
    public bool autoResizeBoxCollider;
    /// <summary>Sprite art is not part of the stand-in, so the size stays as set.</summary>
    public void PMakePixelPerfect() { MakePixelPerfect(); }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UIFont : MonoBehaviour { }

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeHeight, ResizeFreely }
    [SerializeField] string mText = "";
    public int fontSize = 20;
    public UIFont bitmapFont;
    public Overflow overflowMethod = Overflow.ResizeFreely;
    /// <summary>With ResizeFreely (the stand-in's default) the label's size follows its text.</summary>
    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (overflowMethod != Overflow.ResizeFreely) return;
            width = (int)printedSize.x;
            height = (int)printedSize.y;
        }
    }
    public Effect effectStyle;
    public bool applyGradient;
    /// <summary>The text's size at half the font size a character and the font size a line.</summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * fontSize / 2f, lines.Length * fontSize);
        }
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
    public string defaultText = "";
    public int characterLimit;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite, hoverSprite, pressedSprite;
}

/// <summary>On a click sends functionName, with this object, to target (this object when unset).</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    void OnClick() { (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); }
}

/// <summary>
/// Holds the delegates that NGUI's events call: a click, press or drag is sent to the object as
/// the message OnClick, OnPress(bool) or OnDrag(Vector2), as NGUI's camera sends them.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

public class UICamera : MonoBehaviour
{
    public Camera cachedCamera { get { return GetComponent<Camera>(); } }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 720;
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
    public Vector2 viewSize = new Vector2(Screen.width, Screen.height);
    public Vector2 GetViewSize() { return viewSize; }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Puts the content back at its start: the panel's clip offset and position go to zero.</summary>
    public void ResetPosition()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = Vector2.zero;
        transform.localPosition = Vector3.zero;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIProgressBar : UIWidget
{
    public float value;
}
public class UIScrollBar : UIProgressBar { }
public class UISlider : UIProgressBar { }

/// <summary>A sprite atlas; art is not part of the stand-in, so it only has its name.</summary>
public class UIAtlas : MonoBehaviour { }

public class EventDelegate
{
    public delegate void Callback();
}

/// <summary>Animates a value from "from" to "to" over duration seconds of the player loop's clock.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    protected float factor;
    float started = -1f;
    bool forward = true;
    EventDelegate.Callback finished;

    protected abstract void OnUpdate(float t);

    public void Play(bool playForward = true)
    {
        forward = playForward;
        started = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        started = -1f;
        OnUpdate(factor);
    }

    public void SetOnFinished(EventDelegate.Callback callback) { finished = callback; }

    void Update()
    {
        if (started < 0f) started = Time.time;
        if (Time.time < started + delay) return;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor += forward ? step : -step;
        bool done = false;
        if (style == Style.Loop && (factor > 1f || factor < 0f)) factor -= Mathf.Floor(factor);
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = factor > 1f ? 2f - factor : -factor;
            forward = !forward;
        }
        else if (factor >= 1f || factor <= 0f)
        {
            factor = Mathf.Clamp01(factor);
            done = true;
        }
        OnUpdate(factor);
        if (done)
        {
            enabled = false;
            if (finished != null) finished();
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float t) { transform.localPosition = from + (to - from) * t; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float t) { transform.localRotation = Quaternion.Euler(from + (to - from) * t); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float t) { transform.localScale = from + (to - from) * t; }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void OnUpdate(float t)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, t);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float t)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = from + (to - from) * t;
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>The first T on the object or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
    public static T FindInParents<T>(Transform trans) where T : Component { return FindInParents<T>(trans == null ? null : trans.gameObject); }

    /// <summary>An int from min to max, both included.</summary>
    public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max + 1); }
}

public static class NGUIDebug
{
    public static void Log(params object[] objs) { Debug.Log(string.Join(" ", objs)); }
}

/// <summary>Reads "KEY = value" lines; lines starting with // are comments.</summary>
public class ByteReader
{
    readonly string text;
    public ByteReader(byte[] bytes) { text = Encoding.UTF8.GetString(bytes); }
    public ByteReader(TextAsset asset) : this(asset.bytes) { }

    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string raw in new StringReader(text).ReadToEnd().Split('\n'))
        {
            string line = raw.Trim().TrimStart('\uFEFF');
            if (line.Length == 0 || line.StartsWith("//")) continue;
            int eq = line.IndexOf('=');
            if (eq < 0) continue;
            dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        return dict;
    }
}
