/*
 * Binds serialized avatar slots to templates in order, hides unused slots, and finds the selected
 * slot by scan.
 */
using System;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public class AvatarSelectionGroup : MonoBehaviour
{
    [SerializeField] private AvatarSelectionItem[] AvatarItems;

    public int AvatarItemCount
    {
        get { return AvatarItems.Length; }
    }

    public void Setup(AvatarTemplate[] avatars, Action<AvatarSelectionItem> onClick)
    {
        for (var i = 0; i < AvatarItems.Length; i++)
        {
            var item = AvatarItems[i];

            // Templates beyond the slot count are dropped; 5 slots with 3 avatars hides slots 3
            // and 4.
            if (i < avatars.Length)
            {
                item.Setup(avatars[i]);

                item.Button.ResetOnClick(btn => { onClick(item); });

                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public AvatarSelectionItem GetCurrentlySelectedItem()
    {
        // Returns the first selected slot, or null when none is selected.
        return AvatarItems.ToList().Find(a => a.IsSelected);
    }
}
