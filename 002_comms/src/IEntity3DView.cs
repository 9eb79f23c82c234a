/*
 * Contract for a 3D entity view, exposing its troop data, faction, attachments, technique and
 * portrait scale. It also supplies a UI prefab, with an option to force the low level of detail.
 */
using com.torvinex.wolf.config;

public interface IEntity3DView
{
    string TroopId { get; }
    AttachmentSocketTemplate[] GetAttachments();
    FactionConfig GetFaction();

    UnityAsset GetUiPrefabAsset(bool forceLowLod);
	float GetUi3DPortraitScale();
    TroopTemplate[] GetSpawnedTroops();
    TechniqueTemplate GetTechnique();

    TroopTemplate AsTroopTemplate { get; }
}
