/*
 * Creates an alliance and then sets it up locally. StartCoroutine stores the chosen name, message,
 * motto, type and flag, then runs a coroutine that executes the request; the request sends only
 * the name and spends the creation cost locally. When a result arrives, the alliance is fetched or
 * created by id, the player joins as creator, analytics are sent, the other settings are written
 * into the alliance info and follow-up commands are queued. With no response, the player sees an
 * offline dialog or an error incident is raised.
 */
using System;
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
    public class CreateAllianceCommand : WolfServiceCommand
    {
        private string allianceName;
        private string MessageOfTheDay;
        private string Motto;
        private AllianceTO.AllianceType Type;
        private AllianceFlag Flag;

        public static Coroutine StartCoroutine(string allianceName, string messageOfTheDay, string motto, AllianceTO.AllianceType type, AllianceFlag flag)
        {
            var command = new CreateAllianceCommand();
            command.allianceName = allianceName;
            command.MessageOfTheDay = messageOfTheDay;
            command.Motto = motto;
            command.Type = type;
            command.Flag = flag;
            return Session.Instance.StartCoroutine(command.CreateAllianceCoroutine());
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.createAlliance = new ReqCreateAlliance
            {
                name = allianceName
            };

            var profile = Session.Instance.Profile;
            profile.Resources.Spend(Config.Shared.globals.allianceCreateCost);
        }

        private IEnumerator CreateAllianceCoroutine()
        {
            WolfServiceResult result = new WolfServiceResult();
            // Waits for the whole request to finish before the result is read.
            yield return Session.Instance.StartCoroutine(Execute(result));

            // Runs whatever the outcome, before success or failure is handled.
            CreateAllianceDialog.PlayerCanJoinAlliance();

            RespCreateAlliance createdAlliance = result.Response == null ? null : result.Response.createAlliance;
            // In mocked mode a random id from 1 to 99999 replaces any response, so the success
            // path still runs.
            if (DeviceSettings.MockedComms)
            {
                createdAlliance = new RespCreateAlliance
                {
                    allianceId = UnityEngine.Random.Range(1, 100000).ToString()
                };
            }
            SetAllianceData(result, createdAlliance);
        }

        private void SetAllianceData(WolfServiceResult result, RespCreateAlliance createdAlliance)
        {
            if (createdAlliance != null)
            {
                var profile = Session.Instance.Profile;
                // The full alliance object's id is preferred; the bare allianceId is used when
                // only that came back.
                var id = createdAlliance.alliance == null ? createdAlliance.allianceId : createdAlliance.alliance.id;
                var alliance = Session.Instance.Alliances.GetOrCreate(id, allianceName);
                if (createdAlliance.alliance != null)
                {
                    alliance.PopulateFromTO(createdAlliance.alliance);
                }
                // The add is skipped when the profile already belongs to this alliance, so the
                // creator is not added twice.
                if (profile.Alliance == null || profile.Alliance != alliance)
                {
                    alliance.Members.Add(profile, AllianceUtils.GetCreatorRole());
                }

                Analytics.TrackFBEvent("CreatedAlliance", null, null);
                //Analytics
                var eventId = "alliance.create";
                var props = new System.Collections.Generic.Dictionary<string, string>();
                props.Add("alliance_id", alliance.Id);
                props.Add("alliance_name", alliance.Name);
                Analytics.TrackEvent(eventId, props);

                // These settings were not part of the request; they are written locally here
                // before the follow-up commands are queued.
                alliance.Info.MotD = MessageOfTheDay;
                alliance.Info.MotdDate = ServerTime.Instance.GetCurrentTime();
                alliance.Info.Motto = Motto;
                alliance.Info.Type = Type;
                alliance.Info.SetFlag(Flag);

                UpdateAllianceSettings();
            }
            else
            {
                // An offline result shows the offline dialog; any other failure raises an alliance
                // error incident.
                if (result.Offline)
                {
                    OfflineUtils.ShowOfflineDialog();
                }
                else
                {
                    App.Instance.Errors.Throw(new ErrorIncident(IncidentCode.Alliance, null, "Failed to create alliance"));
                }
            }
        }

        private void UpdateAllianceSettings()
        {
            UpdateAllianceSettingsCommand.CreateAndEnqueue();
            // The flag command is queued only when the profile is allowed to change the flag.
            if(Session.Instance.Profile.CanChangeAllianceFlag ())
            {
				SetAllianceFlagCommand.CreateAndEnqueue(Flag);
            }
        }
    }
}
