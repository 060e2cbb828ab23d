// Part of the engine stand-in: LeanTween. Tweens and delayed calls made before an EngineHost.step run out in that step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject gameObject;
    internal Action<float> onUpdate;
    internal float to;
    internal Action onComplete;

    /// <summary>Easing changes only the path; the stand-in jumps to the end.</summary>
    public LTDescr setEaseInSine() { return this; }

    public LTDescr setEaseOutSine() { return this; }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr tween = new LTDescr { gameObject = gameObject, onUpdate = callOnUpdate, to = to };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr tween = new LTDescr { onComplete = callback };
        tweens.Add(tween);
        return tween;
    }

    public static bool isTweening(GameObject gameObject)
    {
        return gameObject != null && tweens.Any(t => t.gameObject == gameObject);
    }

    /// <summary>Finishes every tween made before this call: last value to onUpdate, then onComplete. Tweens on destroyed objects are dropped.</summary>
    internal static void step()
    {
        List<LTDescr> due = tweens.ToList();
        tweens.Clear();
        foreach (LTDescr t in due)
        {
            if (!(t.gameObject is null) && !t.gameObject) continue;
            t.onUpdate?.Invoke(t.to);
            t.onComplete?.Invoke();
        }
    }

    internal static void reset() { tweens.Clear(); }
}
