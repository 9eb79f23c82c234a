/*
 * Activates a combiner lab. A null activation queues nothing. Execute spends the activation's
 * first cost locally, sends the activation time, cost and combiner id, then activates the combiner
 * in the profile with an expiry taken from server time.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	public class ActivateCombinerLabCommand : WolfServiceCommand
	{
		private CombinerActivationTemplate activation;
		ICombiner combiner;

		public static void CreateAndEnqueue(CombinerActivationTemplate activation, ICombiner combiner)
		{
			if (activation != null)
			{
				WolfNetwork network = Session.Instance.Network;
				ActivateCombinerLabCommand cmd = new ActivateCombinerLabCommand()
				{
					activation = activation,
					combiner = combiner,
				};

				network.Enqueue(cmd);
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			long deployTime = ServerTime.Instance.GetCurrentTimeLong();
			// Both factors are cast to long so the product cannot overflow int; for example 3600
			// seconds gives deployTime + 3,600,000 ms.
			long expiryInMs = deployTime + (long)activation.durationInSeconds * (long)1000;
			// With no combiner, the empty string is both sent and passed to Activate.
			string combinerId = combiner == null ? string.Empty : combiner.IdentityTemplate.id;

			// Only the first cost counts; a null or empty costs array gives a null cost.
			Resource cost = activation.costs != null && activation.costs.Length > 0 ? activation.costs[0] : null;

			// Spend the cost locally and activate
			profile.Resources.Spend(cost);

			req.activateCombinerLab = new ReqActivateCombinerLab()
			{
				activationTime = deployTime,
				cost = cost,
				combinerId = combinerId,
			};

			profile.Combiners.Activate(expiryInMs, combinerId);
		}
	}
}
