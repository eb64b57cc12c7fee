/*
 * Shows and hides a card's GameObject; subclasses may override both.
 */
using UnityEngine;

public class CardPanel : MonoBehaviour
{
    public virtual void Enable()
    {
        gameObject.SetActive(true);
    }
    
    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }
}
