/*
 * Bundles the profile, target template and client context used to evaluate predicates. When
 * profile or client context is not passed and a session exists, it fills them from the current
 * session.
 */
using com.torvinex.wolf.config;
using UnityEngine;

using JsonFx.Json;

public class RequirementContext
{
    public PlayerProfile Profile;
    public EntityTemplate Target;
    public ClientContext ClientContext;

    public RequirementContext(PlayerProfile profile = null, EntityTemplate target = null, ClientContext clientContext = null)
    {
        Profile = profile ?? (Session.HasProfile ? Session.Instance.Profile : null);
        Target = target;
        ClientContext = clientContext;
        if (clientContext == null && Session.Exists)
        {
            ClientContext = Session.Instance.Context.Context;
        }
    }
}
