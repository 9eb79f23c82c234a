/*
 * Scales a building view to its physical radius and eases its position toward the entity each
 * frame.
 */
using UnityEngine;

public sealed class DefaultViewComponent : ViewComponent {	
	
	public float LerpFactor = 0.33f;

	public override void OnInit() {
		base.OnInit();
		var buildingTemplate = Entity.TemplateAsBuilding;
		if(buildingTemplate != null && EntityTemplateCommonUtils.GetPhysicalRadius(buildingTemplate) != 1f) {
			float radius = EntityTemplateCommonUtils.GetPhysicalRadius(buildingTemplate)*2;
			transform.localScale = new Vector3(radius, 1, radius);
		}
	}
	
	void Update () {
		if(Entity!=null) {
			// With 0.33, a third of the remaining gap closes per frame; a time scale of 0 freezes
			// movement.
			transform.position += (Entity.ViewPosition - transform.position)*LerpFactor*Time.timeScale;
		}
	}
}
