using System;
using System.Collections.Generic;

namespace com.torvinex.apelink
{
	/// <summary>
	/// A command that takes no parameters and answers nothing: running it executes it and then
	/// answers null.
	/// </summary>
	public abstract class ApeLinkCommandNoInputOutput : IApeLinkCommand
	{
		public abstract string GetID();

		protected abstract void Execute();

		public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
		{
			Execute();
			if (onResponse != null)
			{
				onResponse(null);
			}
		}

		public IEnumerable<ApeLinkCommandParameter> GetParameters()
		{
			return new ApeLinkCommandParameter[0];
		}

		public ApeLinkCommandDescriptor GetDescriptor()
		{
			return new ApeLinkCommandDescriptor();
		}
	}
}
