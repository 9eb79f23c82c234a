using System.Collections.Generic;

/// <summary>
/// Interface for any object that needs to load resources in the background, but only considers itself 
/// complete after the resource loading AND some processing has been done (e.g. loading scene elements
/// after the scene resource has finished loading).
/// </summary>
public interface ILoadable
{
	/// <summary>
	/// OnLoadFinished runs only after all of these handles have loaded.
	/// </summary>
	ICollection<ResourceHandle> GetRequiredResources();

	void OnLoadFinished();
}
