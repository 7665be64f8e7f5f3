// Stand-in for the NGUI widgets, tweens and EventDelegate that the game's screens use. Widgets keep
// text, sprite names, colour and size; a click is the OnClick message the host sends to an object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) => callback = call;

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList()) d.callback?.Invoke();
    }
}

public static class NGUITools
{
    /// <summary>The camera that draws the given layer: the one on an object of that layer.</summary>
    public static Camera FindCameraForLayer(int layer) => Camera.allCameras.FirstOrDefault(c => c.gameObject.layer == layer);
}

public class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public override float alpha { get => color.a; set => color.a = value; }

    /// <summary>Sizes the widget to its image; images have no size here, so it keeps its own.</summary>
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;
    public Color effectColor;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite = "";

    /// <summary>The click message: runs onClick only while the button is active and enabled.</summary>
    void OnClick()
    {
        if (isActiveAndEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
}

public class UIScrollView : MonoBehaviour
{
    public bool RestrictWithinBounds(bool instant) => false;
}

/// <summary>While enabled, moves its panel to the target position (at once: nothing is drawn), then stops.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;

    void Update()
    {
        transform.localPosition = target;
        enabled = false;
    }
}

/// <summary>Lays out its active children in cells, in a row (or a column when vertical).</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cell * cellWidth, -line * cellHeight, 0)
                : new Vector3(line * cellWidth, -cell * cellHeight, 0);
            i++;
        }
    }
}

/// <summary>Runs from 'from' to 'to' over its duration in real time, then fires onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public float tweenFactor;
    int direction = 1;
    bool running;

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        running = true;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        tweenFactor = direction > 0 ? 0 : 1;
        Apply(tweenFactor);
    }

    void Update()
    {
        if (!running) return;
        tweenFactor = Mathf.Clamp01(tweenFactor + direction * Time.unscaledDeltaTime / Math.Max(duration, 0.0001f));
        Apply(tweenFactor);
        if ((direction > 0 && tweenFactor >= 1) || (direction < 0 && tweenFactor <= 0))
        {
            running = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void Apply(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Apply(float f)
    {
        var rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, f);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Apply(float f) => transform.localScale = Vector3.Lerp(from, to, f);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float f) => transform.localPosition = Vector3.Lerp(from, to, f);
}
