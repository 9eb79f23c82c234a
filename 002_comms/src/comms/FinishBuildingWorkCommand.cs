/*
 * Completes a building's in-progress work, whether an upgrade or a removal, in both the server
 * request and the local model. Enqueue checks the building and queues the command. Execute builds
 * the finish request, applies any upgrade rewards locally and keeps the upgrade target in a field.
 * DoPostExecute, scheduled at the end of Execute, finishes the work on the building, refreshes
 * cached state and sends analytics using that saved target. Two static helpers serve other
 * callers: one sends level analytics, and one runs the short transition that leads into the
 * upgrade dialog.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Makes the building finish building work.
    /// Dequeues existing building work for a EntityBuilding in the database.
    /// </summary>
    public class FinishBuildingWorkCommand : BaseFinishBuildingCommand
    {
        /// <summary>
        /// Set in Execute and read in DoPostExecute; null means the work was a removal rather than
        /// an upgrade.
        /// </summary>
        private BuildingTemplate upgradeTarget;

        /////////////////////////////////////////////////////////////////////
        public FinishBuildingWorkCommand()
        {
        }

        /////////////////////////////////////////////////////////////////////
        public FinishBuildingWorkCommand(EntityBuilding building)
        {
            this.building = building;
        }

        /////////////////////////////////////////////////////////////////////
        public override bool Enqueue()
        {
            // Each guard returns false without queuing anything, so the caller can tell the
            // command was rejected.
            if (building == null)
            {
                return false;
            }

            // Work can only be finished when the building's owner is the current profile.
            if (UserProfile.Current != building.Owner.PlayerInfo.Profile)
            {
                return false;
            }

            if (!building.WorkInProgress)
            {
                Logger.Warn("Building has no work in progress: " + building + " Cancelling PayToSkipBuildingWorkCommand.");
                return false;
            }

            Session.Instance.Network.Enqueue(this);
            return true;
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute(WolfServiceReq req)
        {
            // Quests are notified before any rewards or other state are changed here.
            Session.Instance.Quests.PreStateChange();

            // track the upgrade target if we are doing an upgrade, not a base construction
            // client side (we are in DoPostExecute() on the client after execute)
            upgradeTarget = building.BeingRemoved ? null : building.UpgradeTarget;

            // dequeue the building trigger on the server
            req.finishBuilding = new ReqFinishBuilding()
            {
                buildingId = this.building.Entity.Id,
                upgradeTargetTemplateId = upgradeTarget == null ? null : upgradeTarget.id
            };

            // Sums the XP from upgrade rewards for display. For example, two PlayerXPReward
            // entries of 50 and 25 give 75, and with no rewards 0 is still recorded.
            int xp = 0;

            if (upgradeTarget != null && upgradeTarget.upgradeRewards.Length > 0)
            {
                RewardDialog.EnqueueNoClaim(upgradeTarget.upgradeRewards, upgradeTarget.id, RewardSourceType.Building);

                // Each reward is added to the request and applied to the local records at once, so
                // server and client get the same list.
                foreach (var reward in upgradeTarget.upgradeRewards)
                {
                    ArrayUtils.AddToArray(ref req.finishBuilding.rewards, reward);
                    Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                    if (reward is PlayerXPReward)
                    {
                        xp += ((PlayerXPReward)reward).xp;
                    }
                }
            }

            UserProfile profile = Session.Instance.Profile;
            if (profile != null && profile.Resources != null)
            {
                profile.Resources.RecordEarnedXpForDisplay(xp, building);
            }

            // Comes last so the post-execute step sees the upgradeTarget set above.
            QueuePostExecute();
        }

        /////////////////////////////////////////////////////////////////////
        protected override void DoPostExecute()
        {
            // The building itself changes only here, after Execute has built the request from its
            // pre-finish state.
            building.FinishWork();

            // Context and reminders are invalidated after FinishWork so they are rebuilt from the
            // finished building.
            Session.Instance.Context.InvalidateContext();

            Session.Instance.Reminders.Invalidate();

            string eventName = "ig.complete";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ig_item", ConfigUtils.GetId(building.Entity.Template));
            parameters.Add("ig_item_quantity", "1");
            // A null upgradeTarget, meaning the building was being removed, is reported as
            // "removeObstacle".
            parameters.Add("ig_item_group", upgradeTarget == null ? "removeObstacle" : "building");
            Analytics.TrackEvent(eventName, parameters);

            AuxilliaryTrackEvents(upgradeTarget);
        }

        /////////////////////////////////////////////////////////////////////
        public static void AuxilliaryTrackEvents(BuildingTemplate upgradeTarget)
        {
            // Only producer templates at level 6 or below send an event, named from the level:
            // level 4 gives "HeadquarterLevel4". Null and other templates send nothing.
            if (upgradeTarget != null)
            {
                if (upgradeTarget.GetBuildingType() == BuildingType.producer && upgradeTarget.level <= 6)
                {
                    string eventString = "HeadquarterLevel" + upgradeTarget.level;
                    Analytics.TrackFBEvent(eventString);
                }
            }
        }

        /////////////////////////////////////////////////////////////////////
        public static Coroutine StartPostFinishUpgradeSequence(EntityBuilding building)
        {
            // Without a session there is nothing to run the coroutine on, so null is returned.
            if (Session.Exists)
            {
                return Session.Instance.StartCoroutine(PostFinishUpgradeTask(building));
            }
            return null;
        }

        /////////////////////////////////////////////////////////////////////
        private static IEnumerator PostFinishUpgradeTask(EntityBuilding building)
        {
            // Shows a quick-load transition for a quarter second and releases it before the dialog
            // appears.
            Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
            yield return new WaitForSeconds(0.25f);
            transition.Release();

            // If the upgrade replaced the building with a new one, the dialog is shown for the
            // replacement.
            if (building.ReplacedBy != null)
            {
                building = building.ReplacedBy.Building;
            }

            UpgradedBuildingDialog.ShowForBuilding(building);
        }
    }
}
