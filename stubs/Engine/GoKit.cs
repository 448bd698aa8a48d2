// Stand-in for the GoKit tween library (Go, GoTween, GoTweenConfig, GoTweenChain): only the members
// this project calls. Not GoKit's code. All easing is linear.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType { Linear }

public static class Go
{
    static readonly List<AbstractGoTween> running = new List<AbstractGoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    // Starts from the config's values and goes to the target's current values.
    public static GoTween from(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config) { isFrom = true };
        addTween(tween);
        return tween;
    }

    public static void addTween(AbstractGoTween tween)
    {
        if (!running.Contains(tween)) running.Add(tween);
    }

    internal static void removeTween(AbstractGoTween tween) { running.Remove(tween); }

    /// <summary>
    /// Tweens here move only when Step is called with the elapsed seconds, unlike GoKit, where the
    /// Go object advances them itself every frame.
    /// </summary>
    internal static void Step(float seconds)
    {
        foreach (AbstractGoTween tween in running.ToArray())
        {
            if (!running.Contains(tween)) continue;
            float dt = seconds;
            bool done;
            try { done = tween.Advance(ref dt); }
            catch (Exception e) { Debug.LogException(e); done = true; }
            if (done) running.Remove(tween);
        }
    }

    internal static void Clear() { running.Clear(); }
}

public abstract class AbstractGoTween
{
    internal Action<AbstractGoTween> completeHandler;

    // Moves the tween on by dt; returns true when it has finished, leaving the unused time in dt.
    internal abstract bool Advance(ref float dt);

    protected void Complete()
    {
        if (completeHandler == null) return;
        try { completeHandler(this); }
        catch (Exception e) { Debug.LogException(e); }
    }
}

public class GoTween : AbstractGoTween
{
    readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
    float elapsed;
    bool prepared;
    internal bool isFrom;

    public object target { get; private set; }
    public float duration { get; private set; }

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        foreach (AbstractTweenProperty p in config.properties) properties.Add(p.Copy());
        completeHandler = config.completeHandler;
    }

    internal override bool Advance(ref float dt)
    {
        // A tween on a destroyed object stops without completing.
        if (target is UnityEngine.Object o && o == null) return true;
        if (!prepared)
        {
            prepared = true;
            foreach (AbstractTweenProperty p in properties) p.Prepare(target, isFrom);
        }
        elapsed += dt;
        bool done = elapsed >= duration;
        dt = done ? elapsed - duration : 0;
        foreach (AbstractTweenProperty p in properties) p.Apply(target, done ? 1f : elapsed / duration);
        if (done) Complete();
        return done;
    }
}

public class GoTweenChain : AbstractGoTween
{
    readonly List<AbstractGoTween> items = new List<AbstractGoTween>();
    int index;

    // A tween appended here runs only as part of the chain.
    public GoTweenChain append(AbstractGoTween tween)
    {
        Go.removeTween(tween);
        items.Add(tween);
        return this;
    }

    public void play() { Go.addTween(this); }

    internal override bool Advance(ref float dt)
    {
        while (index < items.Count)
        {
            if (!items[index].Advance(ref dt)) return false;
            index++;
        }
        Complete();
        return true;
    }
}

public class GoTweenConfig
{
    internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
    internal Action<AbstractGoTween> completeHandler;
    public GoEaseType easeType { get; private set; }

    public GoTweenConfig colorProp(string propertyName, Color endValue) { return addTweenProperty(new NamedTweenProperty(propertyName, endValue)); }
    public GoTweenConfig floatProp(string propertyName, float endValue) { return addTweenProperty(new NamedTweenProperty(propertyName, endValue)); }
    public GoTweenConfig scale(float endValue) { return addTweenProperty(new ScaleTweenProperty(new Vector3(endValue, endValue, endValue))); }
    public GoTweenConfig addTweenProperty(AbstractTweenProperty property) { properties.Add(property); return this; }
    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { completeHandler += onComplete; return this; }
    public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
}

public abstract class AbstractTweenProperty
{
    internal object endValue;
    internal bool isRelative;
    object start, end;

    internal abstract object Get(object target);
    internal abstract void Set(object target, object value);

    internal AbstractTweenProperty Copy() { return (AbstractTweenProperty)MemberwiseClone(); }

    internal void Prepare(object target, bool isFrom)
    {
        object current = Get(target);
        object goal = isRelative ? (Vector3)current + (Vector3)endValue : endValue;
        start = isFrom ? goal : current;
        end = isFrom ? current : goal;
    }

    internal void Apply(object target, float t) { Set(target, t >= 1f ? end : Lerp(start, end, t)); }

    static object Lerp(object a, object b, float t)
    {
        switch (a)
        {
            case float f: return f + ((float)b - f) * t;
            case Vector3 v: return v + ((Vector3)b - v) * t;
            case Color c:
                Color d = (Color)b;
                return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
            default: throw new NotSupportedException("Cannot tween a value of type " + a?.GetType());
        }
    }

    internal static Transform TransformOf(object target)
    {
        if (target is Transform t) return t;
        if (target is Component c) return c.transform;
        if (target is GameObject g) return g.transform;
        throw new ArgumentException("Tween target " + target + " has no transform");
    }
}

// A named property or field of the target, read and written by reflection.
class NamedTweenProperty : AbstractTweenProperty
{
    readonly string member;

    public NamedTweenProperty(string member, object endValue) { this.member = member; this.endValue = endValue; }

    MemberInfo Find(object target)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MemberInfo m = (MemberInfo)t.GetProperty(member, flags) ?? t.GetField(member, flags);
            if (m != null) return m;
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    internal override object Get(object target)
    {
        MemberInfo m = Find(target);
        return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
    }

    internal override void Set(object target, object value)
    {
        MemberInfo m = Find(target);
        if (m is PropertyInfo p) p.SetValue(target, value);
        else ((FieldInfo)m).SetValue(target, value);
    }
}

class ScaleTweenProperty : AbstractTweenProperty
{
    public ScaleTweenProperty(Vector3 endValue) { this.endValue = endValue; }
    internal override object Get(object target) { return TransformOf(target).localScale; }
    internal override void Set(object target, object value) { TransformOf(target).localScale = (Vector3)value; }
}

public class PositionTweenProperty : AbstractTweenProperty
{
    readonly bool useLocalPosition;

    public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false)
    {
        this.endValue = endValue;
        this.isRelative = isRelative;
        this.useLocalPosition = useLocalPosition;
    }

    internal override object Get(object target)
    {
        Transform t = TransformOf(target);
        return useLocalPosition ? t.localPosition : t.position;
    }

    internal override void Set(object target, object value)
    {
        Transform t = TransformOf(target);
        if (useLocalPosition) t.localPosition = (Vector3)value;
        else t.position = (Vector3)value;
    }
}

public static class GoKitTransformExtensions
{
    public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue)
    {
        return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new PositionTweenProperty(endValue, false, true)));
    }
}
