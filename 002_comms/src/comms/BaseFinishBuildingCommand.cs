/*
 * Base for commands that finish a building. QueuePostExecute runs a coroutine that preloads the
 * upgrade target's prefab behind a quick-load transition. It then calls the subclass's
 * DoPostExecute and finally plays the post-finish upgrade sequence if animation applies.
 */
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	public abstract class BaseFinishBuildingCommand : WolfServiceCommand
	{
		protected EntityBuilding building;

		protected BaseFinishBuildingCommand()
		{
		}

		protected abstract void DoPostExecute();

		public abstract bool Enqueue();

		public void StartSequence()
		{
			this.Enqueue();
		}

		protected void QueuePostExecute()
		{
			Session.Instance.StartCoroutine(DoQueuePostExecute());
		}

		private IEnumerator DoQueuePostExecute()
		{
			// Removal suppresses the animation only when there is no upgrade target. With a
			// target, the wall tag alone decides.
			bool animate = !building.BeingRemoved;

			var prefabTemplate = building.UpgradeTarget;
			if (prefabTemplate != null)
			{
				animate = !ArrayUtils.Contains<string>(EntityTemplateCommonUtils.GetTags(prefabTemplate), "wall");
				
				var prefab = EntityTemplateCommonUtils.GetPrefab(prefabTemplate, building.Owner.Faction);
				if (prefab != null)
				{
					var transition = Transition.Show(TransitionType.QuickLoad);
					// The load callback is empty; the prefab is loaded so it is ready before
					// DoPostExecute runs.
					yield return ResourceLoader.Instance.LoadAsync(prefab.id, delegate(Object prefabObj)
					{
					});
					
					transition.Release();
				}
			}

			DoPostExecute();

			if (animate)
			{
				yield return FinishBuildingWorkCommand.StartPostFinishUpgradeSequence(building);
			}
		}
	}
}
