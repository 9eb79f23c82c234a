using System;
using System.Collections.Generic;


/////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Represents a logical grouping of command responders and UI elements 
/// for ApeLink related functionality.
/// </summary>
/////////////////////////////////////////////////////////////////////////////////
namespace com.torvinex.apelink
{
	/// <summary>
	/// Load gets a callback and registers each command through it, so a module never owns the
	/// registry.
	/// </summary>
	public interface IApeLinkModule
	{
		/// <summary>
		/// Loads the module, registering its commands
		/// </summary>
		void Load(Action<IApeLinkCommand> registerCommand);

		/// <summary>
		/// Retrieves the Views
		/// </summary>
		IEnumerable<ApeLinkViewDescriptor> GetViews();
	}
}
