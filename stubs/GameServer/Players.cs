// Stands in for the game's server: the accounts it knows and what it holds for each.
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using JsonFx.Json;

namespace gameserver
{
	/// <summary>
	/// One account: its login, its current ticket, the player as last synced or changed by what
	/// the client sent, the notifications waiting for its next poll, every request it sent (oldest
	/// first) and when it last sent a batch.
	/// </summary>
	public class Player
	{
		public string Cinta;
		public string Clide;
		public string Ticket;
		public PlayerTO State;
		public readonly List<NotificationTO> Notifications = new List<NotificationTO>();
		public readonly List<WolfServiceReq> Received = new List<WolfServiceReq>();
		public long LastSeen;
	}

	/// <summary>
	/// The accounts. Lock on this object while reading or changing a player.
	/// </summary>
	public class Players
	{
		private readonly string startingPlayer;
		private readonly Dictionary<string, Player> byCinta = new Dictionary<string, Player>();
		private readonly Dictionary<string, Player> byTicket = new Dictionary<string, Player>();
		private readonly Dictionary<string, Player> byClide = new Dictionary<string, Player>();

		internal Players(string dataFile)
		{
			startingPlayer = File.ReadAllText(dataFile);
		}

		public Player FindByCinta(string cinta)
		{
			lock (this)
			{
				Player player;
				return !string.IsNullOrEmpty(cinta) && byCinta.TryGetValue(cinta, out player) ? player : null;
			}
		}

		public Player FindByClide(string clide)
		{
			lock (this)
			{
				Player player;
				return !string.IsNullOrEmpty(clide) && byClide.TryGetValue(clide, out player) ? player : null;
			}
		}

		/// <summary>
		/// Every account, in no particular order.
		/// </summary>
		public List<Player> All()
		{
			lock (this)
			{
				return new List<Player>(byClide.Values);
			}
		}

		/// <summary>
		/// The player whose current ticket this is; null for an unknown or replaced ticket.
		/// </summary>
		public Player FindByTicket(string ticket)
		{
			lock (this)
			{
				Player player;
				return !string.IsNullOrEmpty(ticket) && byTicket.TryGetValue(ticket, out player) ? player : null;
			}
		}

		/// <summary>
		/// A new account starting as the data file's player, under the given cinta or a new one.
		/// </summary>
		public Player Create(string cinta)
		{
			lock (this)
			{
				Player player = new Player();
				player.Cinta = string.IsNullOrEmpty(cinta) ? NewId() : cinta;
				player.Clide = NewId();
				player.State = JsonReader.Deserialize<PlayerTO>(startingPlayer);
				if (player.State.profile == null)
				{
					player.State.profile = new ProfileTO();
				}
				player.State.profile.clide = player.Clide;
				player.State.profile.registrationTimestamp = Now();
				byCinta[player.Cinta] = player;
				byClide[player.Clide] = player;
				return player;
			}
		}

		/// <summary>
		/// Gives the player a new ticket; the one before stops working.
		/// </summary>
		public string IssueTicket(Player player)
		{
			lock (this)
			{
				if (player.Ticket != null)
				{
					byTicket.Remove(player.Ticket);
				}
				player.Ticket = NewId();
				byTicket[player.Ticket] = player;
				return player.Ticket;
			}
		}

		/// <summary>
		/// Holds a notification for the player's next poll.
		/// </summary>
		public void Notify(Player player, NotificationTO notification)
		{
			lock (this)
			{
				if (string.IsNullOrEmpty(notification.id))
				{
					notification.id = NewId();
				}
				if (notification.timestamp == 0)
				{
					notification.timestamp = Now();
				}
				player.Notifications.Add(notification);
			}
		}

		internal static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		internal static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
