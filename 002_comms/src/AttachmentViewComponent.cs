/*
 * Spawns attachment prefabs into named sockets on an entity's model and, when the device profile
 * allows animated attachments, makes them follow the entity's animations. OnInit first subscribes
 * to every AnimationEventHook under this object. It then builds attachments from either a troop
 * template or a combiner level template. SetUpAttachements records each spawned prefab that has an
 * Animation, and the hook handlers walk that list, mapping each started animation name through the
 * attachment's aliases and stopping all recorded animations on stop.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;
using UnityEngine;

public sealed class AttachmentViewComponent : ViewComponent
{
    /// <summary>
    /// Pairs a spawned attachment's Animation with its template, plus a cache of resolved alias
    /// lookups keyed by the incoming animation name; a cached null means no alias matched that
    /// name.
    /// </summary>
    private class AnimatedAttachment
    {
        public Animation Animation;
        public AttachmentTemplate Template;
        public Dictionary<string, string> AnimationAliasCache = new Dictionary<string, string>();
    }

    public Transform[] AttachmentSockets;

    /// <summary>
    /// Filled only by SetUpAttachements and only when animated attachments are enabled; when it is
    /// empty both hook handlers do nothing.
    /// </summary>
    List<AnimatedAttachment> animatedAttachments = new List<AnimatedAttachment>();

    public override void OnInit()
    {
        base.OnInit();
        DeviceProfileTemplate devProfile = WolfDevice.DeviceProfile;
        if(devProfile != null && devProfile.animatedAttachments)
        {
            // The true argument includes inactive children, so hooks on currently hidden parts are
            // subscribed too.
            foreach(AnimationEventHook eventHook in GetComponentsInChildren<AnimationEventHook>(true))
            {
                eventHook.OnAnimationStarted += HandleOnAnimationStarted;
                eventHook.OnAnimationStopped += HandleOnAnimationStopped;
            }
        }
        TroopTemplate template = this.Entity.Template as TroopTemplate;
        if(template != null)
        {
            SetUpFromTroopTemplate(new TroopEntity3DView(template));
        }
        CombinerLevelTemplate combinerTemplate = this.Entity.Template as CombinerLevelTemplate;
        if(combinerTemplate != null && combinerTemplate.combiner != null)
        {
            SetUpAttachements(combinerTemplate.attachments, combinerTemplate.combiner.faction);
        }
    }

    public void SetUpFromTroopTemplate(IEntity3DView troopTemplate)
    {
        if (troopTemplate != null)
        {
            SetUpAttachements(troopTemplate.GetAttachments(), troopTemplate.GetFaction());
        }
    }

    /// <summary>
    /// Each socket transform uses the first template whose socketName equals the socket's
    /// GameObject name; sockets with no match, or whose template has no attachment, get nothing.
    /// Templates naming a socket missing from AttachmentSockets are ignored, and a null or empty
    /// array does nothing.
    /// </summary>
    void SetUpAttachements(AttachmentSocketTemplate[] attachments, FactionConfig faction)
    {
        if(attachments != null && attachments.Length > 0)
        {
            foreach(Transform socket in this.AttachmentSockets)
            {
                AttachmentSocketTemplate socketTemplate = ArrayUtils.Find<AttachmentSocketTemplate>(attachments, a => a.socketName == socket.name);
                // Not using socketTemplate.attachment because we need to get the attachment from the config the asset server downloads
                if(socketTemplate != null && socketTemplate.attachment != null)
                {
                    // The lambda looks the attachment up by id in the loaded GameConfig and
                    // resolves its prefab for this faction; an unknown id yields null, and a null
                    // resource skips the socket.
                    UnityEngine.Object resource = ResourceLoader.Instance.LoadWithFallback<GameConfig, UnityAsset>(config =>
                    {
                        AttachmentTemplate attachment = config.GetAttachmentById(socketTemplate.attachment_id);
                        return attachment == null ? null : FactionUtils.Resolve(attachment.factionPrefab, faction);
                    });
                    if(resource != null)
                    {
                        GameObject go = (GameObject)UnityEngine.Object.Instantiate(resource, socket.position, socket.rotation);
                        // NGUITools.SetLayer applies this view's layer to the instance and all of
                        // its children.
                        NGUITools.SetLayer(go, this.gameObject.layer);

                        Transform transform = go.transform;
                        // After parenting, local position, rotation and scale are reset so the
                        // prefab sits exactly on the socket whatever the socket's own transform
                        // is.
                        transform.SetParent(socket);
                        transform.localPosition = Vector3.zero;
                        transform.localScale = Vector3.one;
                        transform.localRotation = Quaternion.identity;

                        VFXNodeHolder vfxNodeHolder = transform.GetComponent<VFXNodeHolder>();
                        if(vfxNodeHolder != null)
                        {
                            // GetComponentsInParent also returns the new object's own holder,
                            // hence the self check before aggregating into each ancestor holder.
                            VFXNodeHolder[] parentHolders = transform.GetComponentsInParent<VFXNodeHolder>(true);
                            foreach(VFXNodeHolder parentHolder in parentHolders)
                            {
                                if(parentHolder != vfxNodeHolder)
                                {
                                    parentHolder.AggregateHolder(vfxNodeHolder);
                                }
                            }
                        }

                        DeviceProfileTemplate devProfile = WolfDevice.DeviceProfile;
                        if(devProfile != null && devProfile.animatedAttachments)
                        {
                            Animation animation = transform.GetComponent<Animation>();
                            if(animation != null)
                            {
                                animatedAttachments.Add(new AnimatedAttachment()
                                {
                                    Animation = animation,
                                    Template = socketTemplate.attachment
                                });
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each animated attachment, resolves the clip to play: a cached alias, else the first
    /// alias whose key matches the whole name with '*' as a wildcard (key "Idle*" becomes
    /// "^Idle.*$", matching "Idle_02"), else the started name itself. The result, including no
    /// match, is cached so the regex scan runs once per name per attachment. Attachments lacking
    /// the resolved clip are left untouched.
    /// </summary>
    void HandleOnAnimationStarted(string name)
    {
        foreach(AnimatedAttachment att in animatedAttachments)
        {
            string animation = null;
            if(att.Template.animationAliases != null)
            {
                if(!att.AnimationAliasCache.TryGetValue(name, out animation))
                {
                    foreach(KeyValuePair pair in att.Template.animationAliases)
                    {
                        Regex regex = new Regex(string.Format("^{0}$", pair.key.Replace("*", ".*")));
                        if(regex.Match(name).Success)
                        {
                            animation = pair.value;
                            break;
                        }
                    }
                    att.AnimationAliasCache[name] = animation;
                }
            }
            // An alias that maps to an empty value also falls back to the original name.
            if(string.IsNullOrEmpty(animation))
            {
                animation = name;
            }
            Animation comp = att.Animation;
            if(!string.IsNullOrEmpty(animation) && comp.GetClip(animation) != null)
            {
                comp.Play(animation);
            }
        }
    }

    /// <summary>
    /// Stops every recorded attachment's animation, with no filtering by name.
    /// </summary>
    void HandleOnAnimationStopped()
    {
        foreach(AnimatedAttachment att in animatedAttachments)
        {
            Animation comp = att.Animation;
            comp.Stop();
        }
    }
}
