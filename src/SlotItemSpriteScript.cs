/*
 * Gives a reel item a random sprite name drawn from spriteNames.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SlotItemSpriteScript : MonoBehaviour {

    public string[] spriteNames;

    private UISprite sprite;
    
    void Start () {
	}

    public void SetRandomSprite() {
        sprite = GetComponent<UISprite>();
        sprite.spriteName = GetRandomSpriteName();
    }

    public string GetRandomSpriteName() {
        // Integer Random.Range excludes its upper bound, so any index is valid; an empty array
        // makes the lookup throw.
        int randomIndex = Random.Range(0, spriteNames.Length);
        return spriteNames[randomIndex];
    }
}
