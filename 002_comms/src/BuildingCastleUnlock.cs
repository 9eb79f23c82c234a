using com.torvinex.wolf.config;

/// <summary>
/// What a headquarters level unlocks of one building: the building's template at the level it can
/// reach, how many more may be built, whether the building is new and whether its level went up.
/// </summary>
public class BuildingCastleUnlock
{
	public BuildingTemplate template;
	public int AddCount;
	public bool IsNew;
	public bool ChangedLevel;
}
