/*
 * Labels one building variant with a title looked up under the key "variant-<lowercased
 * name>-title", with the raw name also passed to the lookup.
 */
using System;

using UnityEngine;

using com.torvinex.wolf.config;


public class VariantInfo : MonoBehaviour
{
    [SerializeField] private UILabel titleLabel = null;

    public void Setup(EntityVariantTemplate variant)
    {
        if (titleLabel != null)
        {
            titleLabel.text = Lang.Tran("variant-" + variant.name.ToLower() + "-title", variant.name);
        }
    }
}
