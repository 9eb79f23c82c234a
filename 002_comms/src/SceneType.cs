/// <summary>
/// Scene kinds with fixed integer values; Unknown is zero, the default.
/// </summary>
public enum SceneType
{
	Unknown         = 0,
	TileWorld       = 1,
	WorldMap        = 2,
	AllianceMap     = 3,
	CampaignMap     = 4,
	WarMap          = 5,
	UiScene         = 6,
}
