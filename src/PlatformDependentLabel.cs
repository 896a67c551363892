/*
 * On Awake, hands androidLabel as the key to the required LocalizeLabel on this object, which
 * localizes it at once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LocalizeLabel))]
public class PlatformDependentLabel : MonoBehaviour
{
    public string iosLabel;
    public string androidLabel;

    LocalizeLabel _localize;

    void Awake()
    {
        _localize = GetComponent<LocalizeLabel>();
        _localize.SetLocalizedText(androidLabel);
    }
}
