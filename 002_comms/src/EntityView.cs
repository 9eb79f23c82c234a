/*
 * Binds a GameObject to a TileEntity and passes its lifecycle on to that entity's ViewComponents.
 * SetEntity picks a model (a pooled projectile, a factory model or this GameObject itself),
 * collects its ViewComponents, gives each the entity and calls OnInit. Update forwards OnUpdate
 * each frame and the entity's Killed event forwards OnKilled. Removal releases or destroys the
 * view only once every component is Removable. Cleanup, reached from OnDestroy or a pool release,
 * calls OnRelease on each component, unhooks entity events and releases the model.
 */
using System;
using UnityEngine;

public class EntityView : MonoBehaviour {
	Model model;
	
	public TileEntity Entity { get; private set;}
	private ViewComponent[] viewComponents;
	private PooledObject pooledObject;
	private GameObject cachedGameObject;

	void Awake () {
		cachedGameObject = gameObject;
		// When pooled, a release runs Cleanup through the pool event instead of through OnDestroy.
		pooledObject = GetComponent<PooledObject>();

		if (pooledObject != null) {
			pooledObject.OnReleased += PooledObject_OnReleased;
		}
		
		if (WorldView.Current != null) {
			WorldView.Current.AddEntityView(this);
		}
	}

	public void SetEntity (TileEntity entity) {
		Entity = entity;	
		cachedGameObject.SetActive(true);
		if (Entity != null && WorldView.Current)
		{

			// An entity that is already removed skips all model and component setup.
			if (Entity.IsRemoved)
			{
				HandleRemoved(Entity);
				return;
			}

			WorldView.Current.AddEntityView(this);
			Entity.Removed += HandleRemoved;

			if (EntityTemplateCommonUtils.GetPrefab(Entity.Template, null) != null && EntityModelFactory.Instance)
			{
				if (GameFeatures.Instance.Battle_ProjectilePooling
					&& (Entity.Template is ProjectileTemplate)
					&& WorldView.Current != null
					&& WorldView.Current.ProjectileFactory != null)
				{
					// Pooled projectiles bring their own model and components; the callback
					// populates only a newly made instance.
					var pooled = WorldView.Current.ProjectileFactory.Get(Entity.Template as ProjectileTemplate, 
						delegate(GameObject instance) 
						{
							PopulateModel(instance.GetComponent<Model>());
						});
					model = pooled.Model;
					viewComponents = pooled.ViewComponents;
				}
				else
				{
					model = EntityModelFactory.Instance.GetModelForEntity(Entity);
					if (model)
					{
						PopulateModel(model);
					}
				}
			}
			
			// With no model, the components are added to and gathered from this GameObject.
			if (model == null)
			{
				Entity.PopulateViewComponents(gameObject);
				viewComponents = gameObject.GetComponents<ViewComponent>();
			}
			for (int i = 0; i < viewComponents.Length; ++i) {
				var viewComponent = viewComponents[i];
				viewComponent.Entity = Entity;
				viewComponent.OnInit();
			}
			
			
			Entity.Status.Killed += OnKilled;
			// The model is activated only after every component has run OnInit.
			if(model != null) model.gameObject.SetActive(true);
		}
	}
	
	public void Update()
	{
		if (viewComponents != null && isActiveAndEnabled && cachedGameObject != null && cachedGameObject.activeInHierarchy)
		{
			for (int i = 0; i < viewComponents.Length; ++i)
			{
				ViewComponent viewComponent = viewComponents[i];
				// Destroyed, disabled or inactive components are skipped.
				if (viewComponent != null && viewComponent.gameObject != null && viewComponent.enabled && viewComponent.gameObject.activeInHierarchy)
				{
					viewComponent.OnUpdate();
				}
			}
		}
	}
	
	void PopulateModel(Model model)
	{
		// An existing parent is kept; only an unparented model is put under the world view.
		if (model.transform.parent == null)
		{
			model.transform.parent = WorldView.Current.transform;
		}
		model.transform.position = Entity.ViewPosition;
		if (!model.GetComponent<GreyBoxEntityView>())
		{
			Entity.PopulateViewComponents(model.gameObject);
		}

		// When particles are off, every particle system in the model, inactive ones included, is
		// stopped and deactivated.
		if (!GameFeatures.Instance.Display_Particles)
		{
			var ps = model.gameObject.GetComponentsInChildren<ParticleSystem>(true);
			foreach (var particleSystem in ps)
			{
				if (particleSystem)
				{
					particleSystem.Stop();
					particleSystem.SetEmissionEnabled(false);
					particleSystem.gameObject.SetActive(false);
				}
			}
		}
		viewComponents = model.GetComponents<ViewComponent>();
	}
	
	void HandleRemoved(TileEntity entity)
	{
		// HACK: For particle systems and other non-destroyable components, we need to keep the component alive until it is ready for cleanup
		// EffectFadeOut's seem to work fine with this method(Removable in EffectFadeOut)
		//
		// The view should self-destruct once all others have cleaned up(Removable)
		if (this && viewComponents != null && Array.TrueForAll(viewComponents, 
			delegate(ViewComponent a) { return a == false || a.Removable; }))
		{
			if (pooledObject != null) {
				pooledObject.Release();
			} else {
				Destroy(gameObject);
			}
		}
	}

	void OnKilled(EntityStatus Status) {
		// Death sound key is the template's sound key with the _death suffix.
		Sound.PostPrefixed(EntityTemplateCommonUtils.GetSoundKey(Entity.Template), "_death");

		if (viewComponents != null) {
			foreach (var comp in viewComponents) {
				if (comp != null) {
					comp.OnKilled();
				}
			}
		}
	}


	void OnDestroy() {
		Cleanup();
	}

	void PooledObject_OnReleased(PooledObject releasedObject) {
		Cleanup();
	}
	
	public void Cleanup()
	{
		if (WorldView.Current != null) {
			WorldView.Current.RemoveEntityView(this);
		}

		if (viewComponents != null) {
			foreach (var comp in viewComponents) {
				if (comp != null) {
					comp.OnRelease();
				}
			}
		}

		if (Entity != null) {
			Entity.Removed -= HandleRemoved;
			Entity.Status.Killed -= OnKilled;
		}

		// model and viewComponents are nulled so a second Cleanup skips releasing them again.
		if (model != null) {
			model.Release();
			model = null;
		}
		viewComponents = null;
	}
	
	// for Buildings/Projectiles/etc
	public GameObject ModelGameObject
	{
		get
		{
			// Falls back to this GameObject when there is no model.
			return (!model) ? gameObject : model.gameObject;
		}
	}

	/// <summary>
	/// Returns the first component of type T in collection order, or null when there is none.
	/// </summary>
	public T FindViewComponent<T>() where T : ViewComponent
	{
		if (viewComponents != null)
		{
			for (int i = 0; i < viewComponents.Length; ++i)
			{
				T viewComponent = viewComponents[i] as T;
				if (viewComponent != null)
				{
					return viewComponent;
				}
			}
		}
		return null;
	}
}
