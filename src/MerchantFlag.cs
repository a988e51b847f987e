/*
 * Shows a target's resources as icons on this flag's child sprites and forwards pointer events to
 * the target. Start waits two frames, adds a highlight component, gathers the child sprites
 * without the flag's own, and InitFlag fills them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MerchantFlag : MonoBehaviour
{
    public GameObject target;

    IEnumerator Start()
    {
        yield return null;
        yield return null;
        gameObject.AddComponent<MouseOverHighlight>();

        tk2dBaseSprite[] sprites = transform.GetComponentsInChildren<tk2dBaseSprite>();
        List<tk2dBaseSprite> spriteList = new List<tk2dBaseSprite>(sprites);
        // GetComponentsInChildren includes this object's own sprite. Removing it makes the indices
        // refer to children only, and the loop breaks at once because the list is being
        // enumerated.
        foreach (tk2dBaseSprite bs in spriteList)
        {
            if (bs.gameObject == gameObject)
            {
                spriteList.Remove(bs);
                break;
            }
        }

        if (target != null)
        {
            InitFlag(spriteList);
        }
    }

    private void InitFlag(List<tk2dBaseSprite> sprites)
    {
        List<ResourceManager.Types> got = new List<ResourceManager.Types>();
        List<ResourceManager.Types> lost = new List<ResourceManager.Types>();

        foreach (KeyValuePair<ResourceManager.Types, int> k in target.GetComponent<Resource>().resourceUses)
        {
            if (!ResourceManager.GetInstance().IsUnit(k.Key) && k.Value > 0)
                got.Add(k.Key);
        }

        foreach (KeyValuePair<ResourceManager.Types, int> k in target.GetComponent<Resource>().resourceGive)
        {
            if (!ResourceManager.GetInstance().IsUnit(k.Key) && k.Value > 0)
                lost.Add(k.Key);
        }

        int index = 0;

        // Slots fill in order, resourceUses entries first and then resourceGive entries, skipping
        // unit types and non-positive amounts. With two of the first kind and one of the second,
        // slots 0, 1 and 2 are used.
        for (int i = 0; i < got.Count; i++)
        {
            sprites[index].spriteId = sprites[index].GetSpriteIdByName(got[i].ToString().ToLower());
            index++;
        }

        for (int i = 0; i < lost.Count; i++)
        {
            sprites[index].spriteId = sprites[index].GetSpriteIdByName(lost[i].ToString().ToLower());
            index++;
        }
    }

    void OnPointerEnter()
    {
        if (target != null)
            target.SendMessage("OnPointerEnter");
    }

    void OnPointerExit()
    {
        if (target != null)
            target.SendMessage("OnPointerExit");
    }

    void OnPointerDown()
    {
        if (target != null)
            target.SendMessage("OnPointerDown");
    }

}
