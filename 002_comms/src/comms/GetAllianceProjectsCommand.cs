/*
 * Fetches alliance project statuses, or one project's leaderboard, and stores them on the
 * alliance. The two Request overloads differ only in whether a project template id is set. Execute
 * always sends the alliance id, and when a project id is given it adds that id and the leaderboard
 * flag. HandleResponse fills the alliance's projects, and HandleMocked fabricates a small set of
 * statuses from the configured projects.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Ask for alliance project statuses.
    /// </summary>
    internal class GetAllianceProjectsCommand : WolfServiceCommand
    {
        /// <summary>
        /// Both fields are set by Request before Execute reads them.
        /// </summary>
        private Alliance alliance;
        /// <summary>
        /// Null makes a plain status request; a value turns it into a leaderboard request for that
        /// project.
        /// </summary>
        private string projectTemplateId;

        /// <summary>
        /// Constructors
        /// </summary>
        public GetAllianceProjectsCommand()
        {
        }

        /// <summary>
        /// Request project statuses.
        /// </summary>
        public static void Request(Alliance alliance, System.Action<WolfServiceResp> onResponse,
            System.Action onOffline)
        {
            GetAllianceProjectsCommand command = new GetAllianceProjectsCommand();
            command.alliance = alliance;
            // The command runs directly with the callbacks rather than being queued.
            command.Execute(onResponse, onOffline);
        }

        /// <summary>
        /// Request the leaderboard for a specified project.
        /// </summary>
        public static void Request(Alliance alliance, string projectTemplateId,
            System.Action<WolfServiceResp> onResponse, System.Action onOffline)
        {
            GetAllianceProjectsCommand command = new GetAllianceProjectsCommand();
            command.alliance = alliance;
            command.projectTemplateId = projectTemplateId;
            command.Execute(onResponse, onOffline);
        }

        /// <summary>
        /// Execute.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            req.getAllianceProjects = new ReqGetAllianceProjects()
            {
                allianceId = alliance.Id
            };

            if (projectTemplateId != null)
            {
                req.getAllianceProjects.projectTemplateId = projectTemplateId;
                req.getAllianceProjects.leaderboard = true;
            }
        }

        /// <summary>
        /// Handle Response.
        /// </summary>
        internal override void HandleResponse(WolfServiceResp resp)
        {
            // Without the projects payload, the alliance's projects are left as they were.
            if (resp.getAllianceProjects != null)
            {
                alliance.Projects.PopulateFromTO(resp.getAllianceProjects.projects);
            }

            base.HandleResponse(resp);
        }

        /// <summary>
        /// Handle Mocked.
        /// </summary>
        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.type = ReqRepType.GET_ALLIANCE_PROJECTS;
            resp.getAllianceProjects = new RespGetAllianceProjects();

            // Project templates are grouped by upgrade path, so each list holds one path's stages
            // in config order.
            var template = Config.Shared.allianceProjects.GroupBy(p => p.upgradePath)
                .ToDictionary(g => g.Key, g => g.ToList());
            // Fixed stage picks, one per path; the loop stops when they run out, so at most five
            // paths are used.
            var stageRandom = new List<int>() {2, 1, 3, 1, 1 }.GetEnumerator();

            foreach (var stageList in template.Values)
            {
                if (!stageRandom.MoveNext())
                {
                    break;
                }

                // A group always has at least one stage, so the clamp keeps the index valid. A
                // pick of 3 on a two-stage path becomes 1.
                var inProgress = Mathf.Clamp(stageRandom.Current, 0, stageList.Count - 1); // Force index valid

                // The in-progress stage gets a random donated amount between zero and its required
                // amount.
                ArrayUtils.AddToArray(ref resp.getAllianceProjects.projects,
                    new AllianceProjectStatusTO()
                    {
                        completed = false,
                        totalDonated = (int) (stageList[inProgress].resourceRequired.amount * new System.Random().NextDouble()),
                        projectTemplateId = stageList[inProgress].id
                    });

                // A stage after the first also reports the stage just before it as completed;
                // earlier stages are not listed.
                if (inProgress > 0)
                {
                    int previous = inProgress - 1;
                    ArrayUtils.AddToArray(ref resp.getAllianceProjects.projects,
                        new AllianceProjectStatusTO()
                        {
                            completed = true,
                            projectTemplateId = stageList[previous].id
                        });
                }

                // Ends the loop once more than five statuses exist. On paths of two or more stages
                // every pick here gives two entries, so three paths make six and stop the loop.
                if (resp.getAllianceProjects.projects.Length > 5)
                    break;
            }

            HandleResponse(resp);
        }
    }
}
