/*
 * Extension helpers for colors and lists: tinting every SpriteRenderer under a transform, parsing
 * HTML color strings with a white fallback, changing only the alpha of images, sprites and canvas
 * groups, and picking a random list element.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public static class FunctionExtension 
{
    public static void ChangeColorRecursive(this Transform parent, Color color)
    {
        var array = parent.GetComponentsInChildren<SpriteRenderer>();
        foreach (var item in array)
        {
            item.color = color;
        }
    }
    public static Color TryParseColorString(this string colorString)
    {
        Color result;
        return ColorUtility.TryParseHtmlString(colorString, out result) ? result : Color.white;
    }
    public static void SetAlpha(this UnityEngine.UI.Image image,float alpha)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
    public static void SetAlpha(this SpriteRenderer render, float alpha)
    {
        render.color = new Color(render.color.r, render.color.g, render.color.b, alpha);
    }

    //Random a list;
    public static T GetRandomElement<T>(this List<T> list)
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count-1; an
        // empty list returns default(T).
        int index = Random.Range(0, list.Count);

        if (list.Count > 0)
            return list[index];

        return default(T);
    }

    
    public static void SetAlpha(this CanvasGroup parent, float alpha)
    {
        parent.alpha = alpha;
    }

}
