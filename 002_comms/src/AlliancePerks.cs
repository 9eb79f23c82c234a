/// <summary>
/// The perks an alliance's completed projects give its members, replaced as project notices
/// bring the current ones.
/// </summary>
public class AlliancePerks : PerksCollection
{
	public void Clear()
	{
		perkIds.Clear();
	}

	public void Add(string[] ids)
	{
		if (ids != null)
		{
			perkIds.AddRange(ids);
		}
	}

	public bool Contains(string id)
	{
		return perkIds.Contains(id);
	}
}
