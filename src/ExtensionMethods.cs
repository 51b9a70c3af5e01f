/*
 * Holds two helpers: a coroutine that repeats an action each frame while a condition holds and
 * then runs a callback, and a pivot change that keeps a RectTransform in place on screen.
 */
using System;
using System.Collections;
using UnityEngine;

public static class ExtensionMethods
{
    public static IEnumerator Coroutine<T>(this T obj, Func<T, bool> condition, Action<T> action)
    {
        // Yielding the inner enumerator makes Unity run it to the end before this one finishes.
        yield return obj.Coroutine(condition, action, null);
    }

    public static IEnumerator Coroutine<T>(this T obj, Func<T, bool> condition, Action<T> action, Action<T> callback)
    {
        // The condition is tested before each step, so if it starts false only the callback runs;
        // under Unity each yield pauses for one frame.
        while (condition(obj))
        {
            action(obj);
            yield return 0;
        }

        if (callback != null)
        {
            callback(obj);
        }
    }

    public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return;
        // For a size of (100, 50) and a pivot moving from (0.5, 0.5) to (0, 0), the delta is (0.5,
        // 0.5), so the position drops by (50, 25).
        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        rectTransform.pivot = pivot;
        rectTransform.position -= deltaPosition;
    }
}
