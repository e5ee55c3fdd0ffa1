// Stand-in for 2D Toolkit (tk2d), which cannot be had here: sprites and text meshes that keep what
// they are told to show, with nothing drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public string spriteName { get; set; }

    public void SetSprite(string name)
    {
        spriteName = name;
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; }

    /// <summary>2D Toolkit rebuilds the mesh here; there is no mesh to rebuild.</summary>
    public void Commit()
    {
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength { get; set; }
}

public class tk2dUIItem : MonoBehaviour
{
}
