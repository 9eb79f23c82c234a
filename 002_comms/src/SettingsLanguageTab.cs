/*
 * Builds the language tab's flag grid from the serialized list. It keeps only entries whose
 * language the language config knows and marks enabled, and creates one flag per kept entry in
 * list order.
 */
using System;
using UnityEngine;

public class SettingsLanguageTab : MonoBehaviour
{
    [Serializable]
    public class ItemInfo
    {
        public string language;
        public string imageName;
    }

    [SerializeField] private ItemInfo[] langButtonInfos;
    [SerializeField] private UIGrid flagGrid;
    [SerializeField] private SettingsLanguageFlag flagPrefab;

    public void Start()
    {
        // filter out disabled languages
        ItemInfo[] enabledLanguages = System.Array.FindAll<ItemInfo>(langButtonInfos, x =>
        {
            Debug.Log("Lang: " + x.language);
            var l = Config.LangConfig.GetLanguageById(x.language);
            // Languages the config does not know are dropped along with disabled ones.
            return l != null && l.enabled;
        });
        Debug.Log(" <<<<<<<<<<<<< Flag Count: " + enabledLanguages.Length);
        foreach (var info in enabledLanguages)
        {
            GameObject flagObject = ResourceLoader.Instantiate(flagPrefab.gameObject);
            SettingsLanguageFlag flag = flagObject.GetComponent<SettingsLanguageFlag>();
            flag.Setup(info);
            flagGrid.AddChild(flagObject.transform);
            // Scale is set after the flag is added to the grid, so the flag ends at unit scale
            // under the grid.
            flagObject.transform.localScale = Vector3.one;
        }
    }
}
