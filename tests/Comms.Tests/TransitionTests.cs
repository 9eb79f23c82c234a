using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The loading overlay: up while a lock is held, showing the text and progress it is given, gone
	/// in the frame after the last lock is released.
	/// </summary>
	[Collection("game")]
	public class TransitionTests : GameTest
	{
		[Fact]
		public void TheOverlayStaysWhileLockedAndGoesOnceReleased()
		{
			Transition.Lock first = Transition.Show();
			Transition.Lock second = Transition.Show();
			Transition.SetText("Syncing...");
			Transition.SetProgress(0.5f);
			PlayerLoop.Run(2);

			Assert.True(Transition.IsTransitionActive());
			Assert.Equal(TranstionState.FadedIn, Transition.State);
			Transition overlay = GameObject.Find("Persisted UI").GetComponentInChildren<Transition>();
			Assert.Equal("Syncing...", overlay.GetComponentInChildren<UILabel>().text);
			Assert.Equal(0.5f, overlay.GetComponentInChildren<UIProgressBar>().value);

			first.Release();
			PlayerLoop.Run(2);
			Assert.True(Transition.IsTransitionActive());

			second.Release();
			PlayerLoop.Run(2);
			Assert.Equal(TranstionState.FadedOut, Transition.State);
		}
	}
}
