/*
 * Searches alliances by name and lists the matches in a pooled table. Typing enables the search
 * button once the text is non-empty and hides any earlier no-results message. OnSearchClicked
 * clears the table, shows a loading display and sends the query with the player's faction config.
 * The loaded callback sorts the results by honor, highest first, and fills the table, or shows a
 * no-results message naming the typed text. The offline callback restores the table and shows the
 * offline dialog.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

public class SearchAllianceUI : MonoBehaviour
{
    [SerializeField]
    private UIInput input;

    [SerializeField]
    private ButtonSymbol searchButton;

    [SerializeField]
    private SAPooledUITable table;

    [SerializeField]
    private GameObject loadingDisplay;

    [SerializeField]
    private AllianceRecommendedItem recommendedItemPrefab;

    [SerializeField]
    private GameObject noResults;

    [SerializeField]
    private UILabel noResultsText;

    [SerializeField]
    private UILabel membersCountLabel;

    void Start()
    {
        GameObjectUtils.SetActiveIfExists(noResults, false);
        GameObjectUtils.SetActiveIfExists(loadingDisplay, false);

        if (input)
        {
            // The input is capped at the configured maximum alliance name length and accepts only
            // name characters.
            input.characterLimit = (int)Config.Shared.globals.maxAllianceName;
            input.onValidate = CharUtils.ValidateNameInput;
            EventDelegate.Add(input.onChange, InputChanged);
        }
    }

    void OnDestroy()
    {
        if (input)
        {
            EventDelegate.Remove(input.onChange, InputChanged);
        }
    }

    void InputChanged()
    {
        if (searchButton)
        {
            searchButton.Enabled = CanSearch();
        }
        if (input && input.value.Length > 0)
        {
            GameObjectUtils.SetActiveIfExists(noResults, false);
        }
    }

    bool CanSearch()
    {
        return input && input.value.Length >= 1;
    }

    public void OnSearchClicked()
    {
        if (CanSearch())
        {
            if (table)
            {
                // The table is emptied and hidden while loading, so old results are not shown next
                // to the spinner.
                table.RemoveAll();
            }

            GameObjectUtils.SetActiveIfExists(noResults, false);
            GameObjectUtils.SetActiveIfExists(table, false);
            GameObjectUtils.SetActiveIfExists(loadingDisplay, true);

            comms.SearchAllianceCommand.Request(input.value, HandleSearchLoaded, HandleSearchOffline, Session.Instance.Profile.GetFactionConfig());
        }
    }

    private void HandleSearchOffline()
    {
        // Callbacks can arrive after this component is destroyed; Unity's destroyed-object check
        // then skips all UI work.
        if (!this)
        {
            return;
        }

        GameObjectUtils.SetActiveIfExists(table, true);
        GameObjectUtils.SetActiveIfExists(loadingDisplay, false);
        OfflineUtils.ShowOfflineDialog();
    }

    void HandleSearchLoaded(WolfServiceResp resp)
    {
        // A response without alliance search data is ignored.
        if (!this || resp.findAlliance == null)
        {
            return;
        }

        GameObjectUtils.SetActiveIfExists(loadingDisplay, false);

        var searchResults = resp.findAlliance.allianceSearch;

        if (searchResults.Length > 0)
        {
            GameObjectUtils.SetActiveIfExists(table, true);

            // Comparing b minus a sorts in descending order, so honors 120, 300, 50 become 300,
            // 120, 50.
            Array.Sort(searchResults, (a, b) => b.alliance.honor - a.alliance.honor);

            if (table && recommendedItemPrefab)
            {
                table.Populate(recommendedItemPrefab, searchResults, (item, allianceSearchResult) =>
                {
                    item.Set(allianceSearchResult.alliance);
                });
            }
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(noResults, true);
            // The current input text is inserted as the alliance name.
            noResultsText.text = Lang.Tran(
                "search-alliance-no-results",
                new Dictionary<string, string>
                {
                    { "alliance-name", input.value }
                });
        }
    }
}
