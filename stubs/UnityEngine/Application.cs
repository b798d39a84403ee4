// Stand-in for the Unity engine: screens (levels), network reachability and the social platform. There is no
// network and no sign-in here.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

		/// <summary>
		/// Ends every object of the scene, then builds the scene the host registered under that name,
		/// if any; asked for during a frame, this happens at the frame's end.
		/// </summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}

	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}
	}
}
