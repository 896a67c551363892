/*
 * On Awake, assigns androidSprite to the required Image component on this object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PlatformDependentSprite : MonoBehaviour
{
    public Sprite iosSprite;
    public Sprite androidSprite;

    Image _image;

    void Awake()
    {
        _image = GetComponent<Image>();
        _image.sprite = androidSprite;
    }
}
