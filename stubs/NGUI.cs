// Stand-in for NGUI, the UI package the game's scripts use, which no registry serves: a small
// working replacement of the members that the scripts and the example call.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Sprite normalSprite2D;
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UI2DSprite : MonoBehaviour
{
    float fill = 1f;
    public Sprite sprite2D;
    public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;

    // Lays the children out in a row on the next Update after repositionNow is set.
    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).position = transform.position + new Vector3(i * 100f, 0f, 0f);
    }
}

public class UIDragScrollView : MonoBehaviour { }

public class UIDragDropContainer : MonoBehaviour { }

public class UIDragDropItem : MonoBehaviour
{
    // Called when a drag is released over surface: a container takes the item as its child.
    public void OnDragDropRelease(GameObject surface)
    {
        if (surface != null && surface.GetComponent<UIDragDropContainer>() != null)
            transform.parent = surface.transform;
    }
}

public static class NGUITools
{
    public static float soundVolume = 1f;
}

public class EventDelegate
{
    MonoBehaviour target;
    string methodName;

    public void Set(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
    public void Clear() { target = null; methodName = null; }
    public void Execute() { if (target != null) Host.Send(target, methodName); }

    // Runs a copy of the list, so the delegates may change it while they run.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

public abstract class UITweener : MonoBehaviour
{
    int direction = 1;
    protected float factor;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    public void Play() => PlayForward();
    public void PlayForward() { direction = 1; enabled = true; }
    public void PlayReverse() { direction = -1; enabled = true; }
    public void ResetToBeginning() => factor = direction > 0 ? 0f : 1f;

    // Moves toward the end of its direction; there it disables itself, then runs onFinished.
    void Update()
    {
        factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
        if (factor != (direction > 0 ? 1f : 0f)) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value => Mathf.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f), to = new Vector3(1f, 1f, 1f);
    public Vector3 value => Vector3.Lerp(from, to, factor);
}

public class TweenColor : UITweener
{
    public Color from = new Color(1f, 1f, 1f), to = new Color(1f, 1f, 1f);
    public Color value => Color.Lerp(from, to, factor);
}
