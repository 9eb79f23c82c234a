using System;
using System.Collections.Generic;
using System.Linq;

namespace com.torvinex.apelink
{
	/// <summary>
	/// The ApeLink host: modules register their commands and offer their views here, and a command
	/// runs by its id.
	/// </summary>
	public class ApeLink : IApeLink
	{
		private readonly List<IApeLinkModule> modules = new List<IApeLinkModule>();
		private readonly Dictionary<string, IApeLinkCommand> commands = new Dictionary<string, IApeLinkCommand>();

		public void RegisterModule(IApeLinkModule module)
		{
			modules.Add(module);
			module.Load(RegisterCommand);
		}

		private void RegisterCommand(IApeLinkCommand command)
		{
			commands[command.GetID()] = command;
		}

		/// <summary>
		/// Modules may register commands while listing their views, so this also brings the
		/// commands up to date.
		/// </summary>
		public IEnumerable<ApeLinkViewDescriptor> GetViews()
		{
			return modules.SelectMany(module => module.GetViews()).ToList();
		}

		/// <summary>
		/// Runs the command registered under id; an id no module knows answers false and runs
		/// nothing.
		/// </summary>
		public bool RunCommand(string id, IDictionary<string, string> parameters, Action<object> onResponse)
		{
			IApeLinkCommand command;
			if (!commands.TryGetValue(id, out command))
			{
				GetViews();
				if (!commands.TryGetValue(id, out command))
				{
					Logger.WarnCh("apelink", "No ApeLink command " + id);
					return false;
				}
			}
			command.Run(parameters ?? new Dictionary<string, string>(), onResponse);
			return true;
		}
	}
}
