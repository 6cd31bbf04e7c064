using UnityEngine;

/// <summary>
/// The view of one tile; modelItem is the grid Item it shows.
/// </summary>
public class ItemCandyScript : MonoBehaviour {

    public ParticleSystem particles;
    public Item modelItem;

    void Start() {
        RemoveChildSpriteName();//deve essere vuoto all'avvio!
    }

    public UISprite GetChildSprite() {//qui prendo il componente UISprite che verrà utilizzato sotto!
        return GetComponentInChildren<UISprite>();
    }

    public void SetChildSpriteName(string spriteName) {
        GetChildSprite().spriteName = spriteName;
    }

    /// <summary>
    /// A null sprite name leaves the tile with no picture until a type is set.
    /// </summary>
    public void RemoveChildSpriteName() {
        GetChildSprite().spriteName = null;
    }
}
