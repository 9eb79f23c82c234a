/*
 * Console command that reports a fixed id and, when executed, runs its stored callback with no
 * input or output.
 */
using System;
using com.torvinex.wolf;
using UnityEngine;

namespace com.torvinex.apelink
{
	public class ApeLinkJBConsoleCommand : ApeLinkCommandNoInputOutput
	{
		private String id;
		private Action callback;

		public ApeLinkJBConsoleCommand(String id, Action callback)
		{
			this.id = id;
			this.callback = callback;
		}

		public override String GetID()
		{
			return id;
		}

		protected override void Execute()
		{
			callback();
		}
	}
}
