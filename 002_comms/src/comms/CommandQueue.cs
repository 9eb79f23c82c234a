using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// Commands waiting to be sent, and commands sent whose reply has not come yet. A request gets
	/// its id when it first goes into a batch; the reply carrying that id confirms its command.
	/// </summary>
	internal class CommandQueue
	{
		private readonly List<WolfServiceCommand> queued = new List<WolfServiceCommand>();
		private readonly List<WolfServiceCommand> sent = new List<WolfServiceCommand>();

		/// <summary>
		/// Commands waiting to be sent.
		/// </summary>
		public int Count
		{
			get { return queued.Count; }
		}

		/// <summary>
		/// With mocked comms nothing is sent: the command handles itself as mocked. A command
		/// enqueued without a request gets it built here.
		/// </summary>
		public void Enqueue(WolfServiceCommand command)
		{
			if (DeviceSettings.MockedComms)
			{
				command.HandleMocked();
				return;
			}

			if (command.Req == null)
			{
				command.BuildReq();
			}
			queued.Add(command);
		}

		public bool ContainsRPC()
		{
			return queued.Any(command => command.isRPC);
		}

		/// <summary>
		/// Takes up to max commands, oldest first, and marks them sent.
		/// </summary>
		public List<WolfServiceReq> CreateBatch(int max)
		{
			List<WolfServiceReq> batch = new List<WolfServiceReq>();
			int count = Math.Min(max, queued.Count);
			for (int i = 0; i < count; i++)
			{
				WolfServiceCommand command = queued[i];
				// A command sent again after a disconnect keeps its id.
				if (string.IsNullOrEmpty(command.Req.id))
				{
					command.Req.id = Guid.NewGuid().ToString("N");
				}
				sent.Add(command);
				batch.Add(command.Req);
			}
			queued.RemoveRange(0, count);
			return batch;
		}

		/// <summary>
		/// The sent command whose request has this id, no longer waiting; null if none is.
		/// </summary>
		public WolfServiceCommand Confirmed(string id)
		{
			WolfServiceCommand command = sent.Find(c => c.Req.id == id);
			if (command != null)
			{
				sent.Remove(command);
			}
			return command;
		}

		/// <summary>
		/// The replies of sent commands are lost with the connection. RPCs, sent or waiting, take
		/// their offline path; other sent commands go back to the front of the queue to be sent
		/// again.
		/// </summary>
		public void HandleDisconnect()
		{
			List<WolfServiceCommand> offline = sent.Concat(queued).Where(command => command.isRPC).ToList();
			queued.InsertRange(0, sent.Where(command => !command.isRPC));
			queued.RemoveAll(command => command.isRPC);
			sent.Clear();

			foreach (WolfServiceCommand command in offline)
			{
				command.HandleOffline();
			}
		}

		public void Clear()
		{
			queued.Clear();
			sent.Clear();
		}

		/// <summary>
		/// The types of the waiting commands, in order.
		/// </summary>
		public string GetForLog()
		{
			return string.Join(",", queued.Select(command => command.Req.type.ToString()).ToArray());
		}
	}
}
