/*
 * RedeemPromoCode sends a code and gives the server's result to a callback, which gets null when
 * no response arrives, and also records success or failure in analytics. RegisterDeviceCommand
 * sends a device token with the app's device type and runs an optional callback after a real or
 * mocked response.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;

namespace comms
{
	internal class RedeemPromoCode : WolfServiceCommand
	{
		private string code;

		public RedeemPromoCode()
		{
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.redeemPromoCode = new ReqRedeemPromoCode();
			req.redeemPromoCode.code = this.code;
		}

		/// <summary>
		/// Runs the command directly with success and failure callbacks instead of queueing it. A
		/// response without redeemPromoCode yields the enum's default value; the failure path
		/// passes null. onResult runs before analytics, and only RESULT_SUCCESS counts as
		/// "promocode.success".
		/// </summary>
		public static RedeemPromoCode Send(string code, Action<RespRedeemPromoCode.RedeemPromoCodeResult?> onResult)
		{
			RedeemPromoCode redeemPromoCode = new RedeemPromoCode()
			{
				code = code
			};
			redeemPromoCode.Execute((WolfServiceResp resp) => {
				RespRedeemPromoCode.RedeemPromoCodeResult redeemPromoCodeResult = (resp.redeemPromoCode != null ? resp.redeemPromoCode.result : default(RespRedeemPromoCode.RedeemPromoCodeResult));
				onResult(new RespRedeemPromoCode.RedeemPromoCodeResult?(redeemPromoCodeResult));
				string str = (redeemPromoCodeResult != RespRedeemPromoCode.RedeemPromoCodeResult.RESULT_SUCCESS ? "promocode.fail" : "promocode.success");
				Analytics.TrackEvent(str, new Dictionary<string, string>()
				{
					{ "ig_item", code }
				});
			}, () => onResult(new RespRedeemPromoCode.RedeemPromoCodeResult?()));
			return redeemPromoCode;
		}
	}

	internal class RegisterDeviceCommand : WolfServiceCommand
	{
		private string deviceToken;

		/// <summary>
		/// Optional; run after the base handling on both the mocked and the real response path.
		/// </summary>
		private Action onDone;

		public RegisterDeviceCommand()
		{
		}

		public static void CreateAndEnqueue(string deviceToken, Action onDone = null)
		{
			WolfNetwork network = Session.Instance.Network;
			RegisterDeviceCommand registerDeviceCommand = new RegisterDeviceCommand();
			registerDeviceCommand.deviceToken = deviceToken;
			registerDeviceCommand.onDone = onDone;
			network.Enqueue(registerDeviceCommand);
		}

		protected override void Execute(WolfServiceReq req)
		{
			WolfServiceReq wolfServiceReq = req;
			ReqRegisterDevice reqRegisterDevice = new ReqRegisterDevice()
			{
				deviceToken = this.deviceToken,
				deviceType = AppConfig.DEVICE_TYPE
			};
			wolfServiceReq.registerDevice = reqRegisterDevice;
		}

		internal override void HandleMocked()
		{
			base.HandleMocked();
			if (this.onDone != null)
			{
				this.onDone();
			}
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			base.HandleResponse(resp);
			if (this.onDone != null)
			{
				this.onDone();
			}
		}
	}
}
