using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

/// <summary>
/// The state of one project of an alliance.
/// </summary>
public class AllianceProjectStatus
{
	public string TemplateId { get; private set; }

	public AllianceProjectStatus(AllianceProjectStatusTO to)
	{
		PopulateFromTO(to);
	}

	public AllianceProjectTemplate Template
	{
		get { return Config.Shared.GetAllianceProjectById(TemplateId); }
	}

	public void PopulateFromTO(AllianceProjectStatusTO to)
	{
		TemplateId = to.projectTemplateId;
	}
}
