// Small replacement for DOTween: material colour tweens, stepped each frame by SceneRunner.
using UnityEngine;

namespace DG.Tweening;

public enum LoopType { Yoyo }

public class Tweener(Material target, string property, Color to, float duration)
{
    internal static readonly List<Tweener> Running = new();
    internal readonly Material Target = target;
    private readonly Color _from = target.GetColor(property);
    private float _elapsed;
    private int _loops = 1;
    private bool _yoyo;

    /// <summary>
    /// Loops of -1 don't repeat forever in this stub, unlike DOTween, where -1 means infinite.
    /// </summary>
    public Tweener SetLoops(int loops, LoopType loopType)
    {
        (_loops, _yoyo) = (loops, loopType == LoopType.Yoyo);
        return this;
    }

    internal static void StepAll(float deltaTime) => Array.ForEach(Running.ToArray(), tweener => tweener.Step(deltaTime));

    // Each loop runs to the end colour; with yoyo, every second loop runs back.
    private void Step(float deltaTime)
    {
        _elapsed = Math.Min(_elapsed + deltaTime, duration * _loops);
        float t = _elapsed / duration, f = _yoyo ? 1 - Math.Abs(1 - t % 2) : t - Math.Min((int)t, _loops - 1);
        // Colour changes linearly here, unlike DOTween, whose default ease is OutQuad.
        float Lerp(float from, float end) => from + (end - from) * f;
        Target.SetColor(property, new Color(Lerp(_from.r, to.r), Lerp(_from.g, to.g), Lerp(_from.b, to.b), Lerp(_from.a, to.a)));
        if (_elapsed == duration * _loops)
            Running.Remove(this);
    }
}

public static class ShortcutExtensions
{
    public static Tweener DOColor(this Material material, Color endValue, string property, float duration)
    {
        Tweener.Running.Add(new Tweener(material, property, endValue, duration));
        return Tweener.Running.Last();
    }

    // Kills without completing, as the project asks.
    public static void DOKill(this Material material, bool complete) => Tweener.Running.RemoveAll(tweener => tweener.Target == material);
}
