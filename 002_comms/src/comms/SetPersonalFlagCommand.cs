/*
 * CreateAndEnqueue queues a command whose Execute writes the flag into setPersonalFlag and, in the
 * same call, applies it to the local profile info.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Sets the player's own flag (their avatar).
	/// </summary>
	public class SetPersonalFlagCommand : WolfServiceCommand
	{
		private PersonalFlag flag;

		public static void CreateAndEnqueue(PersonalFlag flag)
		{
			var cmd = new SetPersonalFlagCommand();
			cmd.flag = flag;
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.setPersonalFlag = new ReqSetPersonalFlag
			{
				flag = flag
			};
			Session.Instance.Profile.Info.SetPersonalFlag(flag);
		}
	}
}
