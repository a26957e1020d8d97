/*
 * Holds a sprite list and looks sprites up by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ManageSpriteUI : MonoBehaviour
{
    public List<Sprite> listUI = new List<Sprite>();

    public Sprite GetSprite(string spriteName)
    {
        // Returns the first exact name match, or null after logging the name.
        Sprite sp = listUI.Find(x => x.name == spriteName);
        if (sp == null)
        {
            Debug.Log("Invalid sprite name: " + spriteName);
        }
        return sp;
    }
}
