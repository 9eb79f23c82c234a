using System.Collections.Generic;
using com.torvinex.wolf.model;

/// <summary>
/// The state of each project of an alliance, once loaded from the server and then kept up to date
/// by project notifications.
/// </summary>
public class AllianceProjects
{
	public List<AllianceProjectStatus> States { get; private set; }
	public bool Loaded { get; private set; }

	public AllianceProjects()
	{
		States = new List<AllianceProjectStatus>();
	}

	public void PopulateFromTO(AllianceProjectStatusTO[] projects)
	{
		States.Clear();
		if (projects != null)
		{
			foreach (AllianceProjectStatusTO to in projects)
			{
				States.Add(new AllianceProjectStatus(to));
			}
		}
		Loaded = true;
	}

	public void UpdateFromTO(AllianceProjectStatusTO to, NotificationPeriod period)
	{
		AllianceProjectStatus status = States.Find(s => s.TemplateId == to.projectTemplateId);
		if (status == null)
		{
			States.Add(new AllianceProjectStatus(to));
		}
		else
		{
			status.PopulateFromTO(to);
		}
	}

	/// <summary>
	/// The project's state, made empty when the alliance has none for it yet.
	/// </summary>
	public AllianceProjectStatus FindOrCreateStateByTemplateId(string templateId)
	{
		AllianceProjectStatus status = States.Find(s => s.TemplateId == templateId);
		if (status == null)
		{
			status = new AllianceProjectStatus(templateId);
			States.Add(status);
		}
		return status;
	}
}
