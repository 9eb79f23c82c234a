// Stands in for the game's server: the user service (logins).
using com.torvinex.rpc.userservice;
using raksha;

namespace gameserver
{
	internal class UserService
	{
		/// <summary>
		/// The status of a refused request; the records name only SUCCESS.
		/// </summary>
		private const ReqRepStatus Refused = (ReqRepStatus)1;

		/// <summary>
		/// How long a ticket is valid, in milliseconds.
		/// </summary>
		private const long TicketLifetime = 24L * 60 * 60 * 1000;

		private readonly Players players;

		public string RequiredAccessCode;

		public UserService(Players players)
		{
			this.players = players;
		}

		public byte[] Answer(byte[] payload)
		{
			BaseReq request = ProtoItem.FromBytes<BaseReq>(payload);
			BaseResp response = new BaseResp();
			response.status = ReqRepStatus.SUCCESS;
			if (request.type == ReqRepType.allInOneLoginReq)
			{
				Login(request.reqAllInOneLogin ?? new ReqAllInOneLogin(), response);
			}
			return response.ToBytes();
		}

		/// <summary>
		/// Signs in the account of the request's cinta, or a new account (under that cinta when one
		/// is given), and hands out a new ticket.
		/// </summary>
		private void Login(ReqAllInOneLogin request, BaseResp response)
		{
			if (!string.IsNullOrEmpty(RequiredAccessCode) && request.accessCode != RequiredAccessCode)
			{
				response.status = Refused;
				response.errorCode = (int)ReqRepError.AUTH_CODE_REQUIRED;
				return;
			}

			Player player = request.loginBy == LoginBy.NEW ? null : players.FindByCinta(request.cinta);
			if (player == null)
			{
				player = players.Create(request.loginBy == LoginBy.NEW ? null : request.cinta);
			}

			RespAllInOneLogin login = new RespAllInOneLogin();
			login.authenticationTicket = players.IssueTicket(player);
			login.expiryTime = Players.Now() + TicketLifetime;
			login.cinta = player.Cinta;
			login.clide = player.Clide;
			response.respAllInOneLogin = login;
		}
	}
}
