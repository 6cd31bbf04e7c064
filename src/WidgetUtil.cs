/// <summary>
/// Static helpers for NGUI button and sprite visuals. A UIButton keeps one sprite name per state.
/// UIButtonSetSprite writes the field for the given state and ignores any other state.
/// UIButtonChangeSprite sets both Normal and Hover, and UIButtonCheckSprite matches when either of
/// those two holds the name. UIButtonSetStateAndSprite switches the state first and then assigns
/// that state's sprite. UISpriteChangeSprite sets a sprite's name and tint together.
/// </summary>
public class WidgetUtil
{
    /// <summary>
    /// Changes the normal/hover sprite of the button.
    /// </summary>
    /// <param name="button">Button.</param>
    /// <param name="spriteName">Sprite name.</param>
    public static void UIButtonChangeSprite(UIButton button, string spriteName) {
        UIButtonSetSprite (button,spriteName,UIButtonColor.State.Normal);
        UIButtonSetSprite (button,spriteName,UIButtonColor.State.Hover);
    }

    public static bool UIButtonCheckSprite(UIButton button, string spriteName) {
        return button.normalSprite.Equals(spriteName) || button.hoverSprite.Equals(spriteName);
    }

    public static void UISpriteChangeSprite(UISprite sprite, string nameSprite, UnityEngine.Color tint) {
        sprite.spriteName = nameSprite;
        sprite.color = tint;
    }

    public static void UIButtonSetSprite (UIButton button, string nameSprite, UIButtonColor.State state) {
        switch (state) {
        case UIButtonColor.State.Normal: button.normalSprite = nameSprite;
                break;

            case UIButtonColor.State.Hover: button.hoverSprite = nameSprite;
                break;

            case UIButtonColor.State.Pressed: button.pressedSprite = nameSprite;
                break;

            case UIButtonColor.State.Disabled: button.disabledSprite = nameSprite;
                break;
        }
    }

    public static void UIButtonSetState (UIButton button, UIButtonColor.State state) {
        button.SetState (state, true);
    }

    public static void UIButtonSetStateAndSprite (UIButton button, string spriteName, UIButtonColor.State state) {
        UIButtonSetState (button, state);
        UIButtonSetSprite (button, spriteName, state);
    }
}
