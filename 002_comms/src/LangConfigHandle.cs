/*
 * Exposes the language config as an ITranslator: lookups delegate to Lang, key listing reads the
 * ids of the loaded translations, and the explicit ConfigChanged event forwards subscriptions to
 * the handle's own event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.langconfig;
using raksha;

public class LangConfigHandle : ConfigHandle<LangConfig>, ITranslator
{
    public LangConfigHandle(RakshaRoot root) : base(root)
    {
        
    }

    public override string GetBakedResourcePath()
    {
        return base.GetBakedResourcePath().ToLower();
    }

    public string Tran(string id, Dictionary<string, string> replacements, string fallback) {
        return Lang.Tran(id, replacements, fallback);
    }

    public IEnumerable<string> GetKeys() {
        // Select is lazy, so the ids are read only when the result is enumerated.
        return Data.translations.Select(t => t.id);
    }

    public bool HasTran(string id)
    {
        return Lang.HasTran(id);
    }

    event Action ITranslator.ConfigChanged
    {
        add { ConfigChanged += value; }
        remove { ConfigChanged -= value; }
    }
}
