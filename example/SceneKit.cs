// The host's part of a scene: it builds the objects a Unity scene or prefab would hold, from an
// outline, and links the scripts' inspector fields to them.
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
    static readonly Assembly[] Assemblies = { typeof(SceneManage).Assembly, typeof(UISprite).Assembly, typeof(GameObject).Assembly };

    static Type Find(string name)
    {
        foreach (Assembly a in Assemblies)
        {
            Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
            if (t != null) return t;
        }
        throw new ArgumentException("no component type " + name);
    }

    /// <summary>
    /// Builds objects under parent from an outline: one object a line, "Name: Component, Component",
    /// each indented two spaces under its parent. Gives the first object of the outline; a scene's
    /// root (no parent) is left inactive, to be woken once its fields are linked.
    /// </summary>
    public static GameObject Tree(Transform parent, string outline)
    {
        List<Transform> stack = new List<Transform> { parent };
        GameObject first = null;
        foreach (string raw in outline.Split('\n'))
        {
            if (raw.Trim().Length == 0) continue;
            int depth = (raw.Length - raw.TrimStart().Length) / 2;
            string[] parts = raw.Trim().Split(':');
            GameObject go = new GameObject(parts[0].Trim());
            go.transform.SetParent(stack[depth], false);
            if (stack[depth] == null) go.SetActive(false);
            if (parts.Length > 1)
                foreach (string type in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
                    go.AddComponent(Find(type.Trim()));
            stack.RemoveRange(depth + 1, stack.Count - depth - 1);
            stack.Add(go.transform);
            first ??= go;
        }
        return first;
    }

    /// <summary>A prefab that the game loads by name ("Scene/PanelLogin"), built from an outline.</summary>
    public static GameObject Prefab(string path, string outline)
    {
        GameObject holder = new GameObject(path);
        holder.SetActive(false);
        GameObject prefab = Tree(holder.transform, outline);
        Resources.Register(path, prefab);
        prefab.transform.SetParent(null, false);
        UnityEngine.Object.DestroyImmediate(holder);
        Link(prefab);
        return prefab;
    }

    /// <summary>
    /// Links each script's empty inspector fields, as a scene file would: a field takes the object
    /// of the same name under the script's object, or else the only component of its type there;
    /// a field of one of the game's script types takes the only such script under root.
    /// </summary>
    public static void Link(GameObject root)
    {
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (script.GetType().Assembly != Assemblies[0]) continue;
            List<Transform> own = script.GetComponentsInChildren<Transform>(true).ToList();
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(script) != null) continue;
                Transform named = own.FirstOrDefault(t => t.name == f.Name);
                object value = null;
                if (f.FieldType == typeof(GameObject)) value = named?.gameObject;
                else if (f.FieldType == typeof(Transform)) value = named;
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    Component[] found = (f.FieldType.Assembly == Assemblies[0] ? root.GetComponentsInChildren(f.FieldType, true) : own.Select(t => t.GetComponent(f.FieldType)).Where(c => c != null)).ToArray();
                    value = named?.GetComponent(f.FieldType) ?? (found.Length == 1 ? found[0] : null);
                }
                if (value != null) f.SetValue(script, value);
            }
        }
    }

    /// <summary>A language text of the Resources folder, as the TextAsset a scene links.</summary>
    public static TextAsset Text(string name)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Language", name + ".txt");
        return new TextAsset(name, File.ReadAllBytes(path));
    }
}
