// Stands in for the Unity engine: the social platform (no game centre on this player), and the UI, EventSystems and Events namespaces.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
	}

	/// <summary>No social service is reachable: the user stays signed out and reports fail.</summary>
	internal sealed class LocalPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser
		{
			get { return this; }
		}

		public bool authenticated
		{
			get { return false; }
		}

		public string userName
		{
			get { return ""; }
		}

		public string id
		{
			get { return "0"; }
		}

		public void Authenticate(Action<bool> callback)
		{
			callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(false);
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			callback(new IAchievementDescription[0]);
		}

		public override string ToString()
		{
			return "Local";
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static readonly LocalPlatform s_Platform = new LocalPlatform();

		public static ISocialPlatform Active
		{
			get { return s_Platform; }
		}

		public static ILocalUser localUser
		{
			get { return s_Platform; }
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Empty in this stub, whereas Unity's UIBehaviour declares virtual lifecycle hooks such as
	/// Awake, OnEnable and IsActive.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// Empty in this stub, whereas Unity's Graphic carries colour, material, raycast target and
	/// redraw members.
	/// </summary>
	public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
	}
}
