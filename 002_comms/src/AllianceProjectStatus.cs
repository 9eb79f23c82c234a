using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

/// <summary>
/// The state of one project of an alliance: whether it is complete, how much has been donated to
/// it, the perks it gives now, and each member's donation cooldown.
/// </summary>
public class AllianceProjectStatus
{
	public string TemplateId { get; private set; }
	public bool Completed { get; private set; }
	public int TotalDonated { get; private set; }
	public string[] PerkIds { get; private set; }
	public List<AllianceProjectDonationTO> Donations { get; private set; }

	public AllianceProjectStatus(AllianceProjectStatusTO to)
	{
		Donations = new List<AllianceProjectDonationTO>();
		PopulateFromTO(to);
	}

	public AllianceProjectStatus(string templateId)
	{
		TemplateId = templateId;
		PerkIds = new string[0];
		Donations = new List<AllianceProjectDonationTO>();
	}

	public AllianceProjectTemplate Template
	{
		get { return Config.Shared.GetAllianceProjectById(TemplateId); }
	}

	public void PopulateFromTO(AllianceProjectStatusTO to)
	{
		TemplateId = to.projectTemplateId;
		Completed = to.completed;
		TotalDonated = to.totalDonated;
		PerkIds = to.currentPerkIds ?? new string[0];
		Donations.Clear();
		if (to.donations != null)
		{
			Donations.AddRange(to.donations);
		}
	}

	/// <summary>
	/// A member donated (a notification): the project's total, and the member's entry.
	/// </summary>
	public void UpdateDonation(AllianceProjectDonationNotifcationTO donation)
	{
		TotalDonated = donation.totalDonated;
		AllianceProjectTemplate template = Template;
		if (template != null && template.resourceRequired != null && template.resourceRequired.amount > 0)
		{
			Completed |= TotalDonated >= template.resourceRequired.amount;
		}
		if (Donations.Find(d => d.clide == donation.clide) == null)
		{
			Donations.Add(new AllianceProjectDonationTO { clide = donation.clide });
		}
	}
}
