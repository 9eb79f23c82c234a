/*
 * Contract for alliance parts that copy their state from and into an AllianceTO.
 */
using com.torvinex.wolf.model;
using UnityEngine;

public interface IAllianceComponent
{
	void PopulateFromTO(AllianceTO to);
	void PopulateToTO(AllianceTO to);
}
