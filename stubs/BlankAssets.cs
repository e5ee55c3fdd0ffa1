// Stand-in for the Unity scenes and prefabs that are not written here: blank objects holding the
// game's scripts. Each object reference that a script serializes gets an empty child named after
// the field, with the component that the field's type needs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class BlankAssets
{
    internal static readonly Dictionary<string, Func<GameObject>> scenes = new Dictionary<string, Func<GameObject>>
    {
        { "MainScene", () => Blank<MainSceneHandler>("MainScene") },
        { "LevelScene", LevelScene },
        { "LevelWorldMapScene", () => Blank<LevelWorldMapSceneHandler>("LevelWorldMapScene") },
    };

    internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
    {
        { "WorldMapLevelWidgetHandler", WorldMapLevel },
        { "BlockBoxHandler", BlockBox },
    };

    /// <summary>An asset: built once, kept out of the scene; Instantiate builds it again.</summary>
    internal static GameObject Prefab(Func<GameObject> build)
    {
        GameObject prefab = build();
        prefab.transform.Detach();
        prefab.build = build;
        return prefab;
    }

    static GameObject LevelScene()
    {
        GameObject root = new GameObject("LevelScene");
        LevelSceneHandler handler = root.AddComponent<LevelSceneHandler>();
        GameObject scroll = Child(Child(Child(root, "Form"), "AnchorMC"), "scroll");
        Child(scroll, "PageIcons");
        handler.pager = scroll.AddComponent<tk2dUIScrollPage>();
        handler.pager.eventListener = root;
        handler.pager.pagePrefab = Prefab(Page);
        handler.pager.levelPrefab = Prefab(() => Widget<LevelWidgetHandler>("Level"));
        Fill(handler);
        return root;
    }

    static GameObject Page()
    {
        GameObject page = new GameObject("Page");
        Child(page, "Set");
        Child(page, "title").AddComponent<tk2dTextMesh>();
        Child(page, "classicTitle").AddComponent<tk2dTextMesh>();
        return page;
    }

    static GameObject WorldMapLevel()
    {
        GameObject tile = Widget<WorldMapLevelWidgetHandler>("WorldMapLevel");
        tile.GetComponent<WorldMapLevelWidgetHandler>().mesh.AddComponent<MeshFilter>();
        return tile;
    }

    static GameObject BlockBox()
    {
        GameObject block = Widget<BlockBoxHandler>("BlockBox");
        block.GetComponent<BlockBoxHandler>().boxImage.gameObject.AddComponent<Renderer>();
        return block;
    }

    static GameObject Widget<T>(string name) where T : MonoBehaviour
    {
        GameObject widget = Blank<T>(name);
        widget.AddComponent<BoxCollider>();
        return widget;
    }

    static GameObject Blank<T>(string name) where T : MonoBehaviour
    {
        GameObject root = new GameObject(name);
        Fill(root.AddComponent<T>());
        return root;
    }

    /// <summary>Each serialized object reference still unset gets an empty child named after it.</summary>
    static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
            bool reference = field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType);
            if (!serialized || !reference || field.GetValue(script) != null)
            {
                continue;
            }
            GameObject child = Child(script.gameObject, field.Name);
            field.SetValue(script, field.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(field.FieldType));
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
