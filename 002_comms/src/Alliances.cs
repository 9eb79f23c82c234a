/*
 * Keeps Alliance objects by id, so transfer objects for the same id update one shared instance. An
 * unshared request builds a standalone Alliance that is never stored.
 */
using System.Collections.Generic;

public class Alliances
{
	private readonly Dictionary<string, Alliance> alliances = new Dictionary<string, Alliance>();

	public Alliances()
	{

	}

	public Alliance Get(string allianceId)
	{
		Alliance result;
		this.alliances.TryGetValue(allianceId, out result);
		return result;
	}

	public Alliance GetOrCreate(string allianceId, string allianceName)
	{
		Alliance alliance = this.Get(allianceId);
		if (alliance == null)
		{
			alliance = new Alliance(allianceId, allianceName, false);
			// Only the first request for an id stores an alliance; later calls return it and
			// ignore the name.
			this.alliances[allianceId] = alliance;
		}
		return alliance;
	}

	public Alliance PopulateFromTO(com.torvinex.wolf.model.AllianceTO to, bool shared = true)
	{
		Alliance alliance = (!shared) ? new Alliance(to.id, to.name, true) : this.GetOrCreate(to.id, to.name);
		alliance.PopulateFromTO(to);
		return alliance;
	}
}
