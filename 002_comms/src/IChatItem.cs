/*
 * Contract for one chat entry: its timestamp, id, plain text, BB code support, membership data,
 * and how it fills a pooled table cell.
 */
using System;
using com.torvinex.wolf.model;
using UnityEngine;

public interface IChatItem
{
    DateTime Timestamp { get; }
    GameObject PopulateChatUi(SAPooledUITable table, int cellIndex);
    string GetBasicText();
    bool CanUseBbCode();
    string Id { get; }
    AllianceMembershipRequestTO membership { get; }
}
