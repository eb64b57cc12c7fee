/*
 * Base card panel that records its property, shows its display name and toggles its own
 * GameObject; the Enable flags are unused here and are read by subclasses.
 */
using TMPro;
using UnityEngine;

public class CardPanel2 : MonoBehaviour
{
    public TMP_Text displayNameText;
    [HideInInspector]
    public Property property;

    [HideInInspector]
    public Transform propertiesContainerTransform;

    public virtual void Setup(Property _property)
    {
        property = _property;
        displayNameText.text = property.displayName;
    }

    public virtual void Enable(bool isOwned, bool isOwner, bool playerLanded=false)
    {
        gameObject.SetActive(true);
    }

    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    public virtual bool IsEnabled()
    {
        return gameObject.activeSelf;
    }
}
