using System;
using System.Collections.Generic;


/////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Represents a command that can modify the game state when run
/// </summary>
/////////////////////////////////////////////////////////////////////////////////
namespace com.torvinex.apelink
{
	/// <summary>
	/// Serializable so the descriptor can be saved and sent as data along with a command.
	/// </summary>
	[System.Serializable]
	/////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// describe specific details about a command
	/// </summary>
	/////////////////////////////////////////////////////////////////////////////////
	public struct ApeLinkCommandDescriptor
	{
		/// <summary>
		/// Whether or not this command should have it's text outputted without formatting
		/// </summary>
		public bool RawOutput;
	}

	/// <summary>
	/// A console command: GetID is the key it is registered and called by, and parameters arrive as
	/// name to string pairs.
	/// </summary>
	public interface IApeLinkCommand
	{
		/// <summary>
		/// The identifier of the command
		/// </summary>
		string GetID();

		/// <summary>
		/// Run the command with the given parameters, the response is passed to onResponse
		/// </summary>
		void Run(IDictionary<string, string> parameters, Action<object> onResponse);

		/// <summary>
		/// The parameters the command accepts
		/// </summary>
		IEnumerable<ApeLinkCommandParameter> GetParameters();

		/// <summary>
		/// The details of the command
		/// </summary>
		ApeLinkCommandDescriptor GetDescriptor();
	}
}
