using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Кнопка взаимодействия: показывает значок того, что можно сделать с ближайшим объектом.
/// </summary>
public class CInteractionButton : MonoBehaviour {

    public Image buttonImage;

    //Значки в порядке CInteractionButtonTypes: pick, use, open, speak, look.
    public Sprite[] sprites;

    public void ChangeSpriteTo(CInteractionButtonTypes type) {
        buttonImage.sprite = sprites[(int)type];
    }
}
