using System.Collections.Generic;


namespace com.torvinex.apelink
{
	/////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// An API for ApeLink allowing you to get views and register new modules
	/// </summary>
	/////////////////////////////////////////////////////////////////////////////////
	public interface IApeLink
	{
		/// <summary>
		/// Register a new module with the apelink system.
		/// </summary>
		void RegisterModule(IApeLinkModule module);

		/// <summary>
		/// Get the list of views
		/// </summary>
		IEnumerable<ApeLinkViewDescriptor> GetViews();
	}
}
