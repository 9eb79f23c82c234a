/*
 * Plays the building's "activate" animation once the primary world's battle director reaches the
 * Ready stage. OnInit subscribes and OnRelease unsubscribes, and the two must stay paired.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CastleViewComponent : ViewComponent {
	
	public override void OnInit() {
		base.OnInit();
		if(TileWorld.Primary.BattleDirector != null) {
			TileWorld.Primary.BattleDirector.StageChanged += BattleDirectorOnStageChanged;
		}
	}
	
	private void BattleDirectorOnStageChanged (BattleDirectorStage battleDirectorStage) {
		if(battleDirectorStage == BattleDirectorStage.Ready) {
			BuildingViewComponent bvc = GetComponent<BuildingViewComponent>();
			if(bvc != null && bvc.ActiveSubView != null) {
				// ClampForever holds the clip on its final frame after it ends.
				bvc.ActiveSubView.PlayAnimation("activate", WrapMode.ClampForever, false, null);
			}
		}
	}
	
	public override void OnRelease() {
		base.OnRelease();
		if(TileWorld.Primary.BattleDirector != null) {
			TileWorld.Primary.BattleDirector.StageChanged -= BattleDirectorOnStageChanged;
		}
	}
}
