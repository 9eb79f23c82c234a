/*
 * Base for user service commands. A subclass fills the BaseReq in Execute, and Send wraps it with
 * a numbered request ID and a header. The response listener then validates the header, parses a
 * BaseResp and passes it to the caller's callback.
 */
using System;
using System.Collections;

using com.torvinex.rpc.userservice;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.wolf.config;
using raksha;

public abstract class UserServiceCommand
{
	private static int sequenceId;
	
	protected abstract void Execute(BaseReq req);

	protected UserServiceCommand()
	{
	}
	
	/// <summary>
	/// Coroutine that yields once per frame until the network calls back. There is no timeout in
	/// this loop itself.
	/// </summary>
	public IEnumerator ExecuteTask(Action<BaseResp> onResponse)
	{
		bool haveResponse = false;
		Session.Instance.Network.Execute(this, new Action<BaseResp>(
			delegate(BaseResp response) 
			{ 
				haveResponse = true; 
				onResponse(response);
			}));
		while (!haveResponse)
		{
			yield return null;
		}
	}

	internal void Send(INetwork network, AuthTicket ticket, Action<BaseResp> onResponse)
	{
		BaseReq request = new BaseReq();
		// Static counter shared by all user service commands. It is post-incremented, so the first
		// request has id 0.
		request.id = sequenceId++;
		if (ticket != null)
		{
			request.authenticationTicket = ticket.Hash;
		}
		Execute(request);
		
		ClientServerMessageHeader header = new ClientServerMessageHeader();
		DateTime now = DateTime.Now;

		// The time part joins minute, second and millisecond without separators: 5, 7 and 42 give
		// "5742".
		header.tokenid = "" + request.type + "-" + request.id + "-" + now.Minute + now.Second + now.Millisecond;
		header.version = "1.0.0.20";
		header.service = "userservice";
		header.platform = Platform.ios;
		
		byte[] bytes = request.ToBytes(128);
		
		Logger.InfoCh("comms", "Sending user service command");
		
		network.Send(header, bytes, new UserServiceCommandResponseListener(onResponse));
	}
	
	private class UserServiceCommandResponseListener : INetworkResponseListener
    {
		/// <summary>
		/// Defaults to 30 seconds and can be changed through TimeoutMilliseconds.
		/// </summary>
		private int timeoutMilliseconds = 30000;
		
		public Action<BaseResp> OnResponse;

		public UserServiceCommandResponseListener(Action<BaseResp> onResponse)
		{
			this.OnResponse = onResponse;
		}
		
		public int TimeoutMilliseconds
		{
			get { return timeoutMilliseconds; }
			set { timeoutMilliseconds = value; }
		}
		
		public void OnNetworkResponse(NetworkResponse response)
		{
			Yodo1.Utils.DebugColorG("Unity _____ OnNetworkResponse: UserServiceCommand");
			comms.GatewayResponseValidator.Validate(response.header, false);
			
			BaseResp baseResp = ProtoItem.FromBytes<BaseResp>(response.payload, null);
			
			if (OnResponse != null)
			{
				Yodo1.Utils.DebugColorG("Unity _____ OnNetworkResponse____2");
				OnResponse(baseResp);
			}
		}
	}
}
