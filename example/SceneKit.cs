// Helpers for the scene builders: they make objects, children, UI texts, images and buttons with
// blank placeholder art, the way a scene file holds them. No game logic lives here.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>Blank art of a size in world units.</summary>
    public static Sprite SizedArt(string name, float width, float height)
    {
        Sprite art = Art(name);
        art.size = new Vector2(width, height);
        return art;
    }

    public static Text Label(string name, GameObject parent, string text, bool active = true)
    {
        Text label = Obj(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, GameObject parent, string sprite = null, bool active = true)
    {
        Image image = Obj(name, parent, active).AddComponent<Image>();
        if (sprite != null) image.sprite = Art(sprite);
        return image;
    }

    /// <summary>A UI button with an Image; each listener is called on click, in order.</summary>
    public static GameObject UIButton(string name, GameObject parent, params Action[] onClick)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        foreach (Action call in onClick) button.onClick.AddListener(call);
        return go;
    }

    public static GameObject MainCamera(float orthographicSize)
    {
        GameObject go = Obj("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        go.AddComponent<Camera>().orthographicSize = orthographicSize;
        go.AddComponent<AudioSource>().loop = true;
        return go;
    }

    /// <summary>The handlers kept across scenes; each scene holds them so it can also be built alone.</summary>
    public static void PersistentHandlers()
    {
        Obj("Consistent Data Handler").AddComponent<ConsistentDataHandler>();
        Obj("IAP Handler").AddComponent<IAPHandler>();
        Obj("Analytics Handler").AddComponent<AnalyticsHandler>().useFlurryAnalytics = true;
    }

    /// <summary>A parallax background with two layers, the second moving twice as far.</summary>
    public static ParallaxBackground Parallax(string name, float factor)
    {
        GameObject background = Obj(name);
        for (int i = 0; i < 2; i++)
        {
            ParallaxLayer layer = Obj(name + " Layer", background).AddComponent<ParallaxLayer>();
            layer.parallaxFactorX = factor * (i + 1);
            layer.parallaxFactorY = factor * (i + 1);
        }
        return background.AddComponent<ParallaxBackground>();
    }
}
