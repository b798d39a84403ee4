/*
 * Reports a connection unless Unity says the internet is unreachable.
 */
using UnityEngine;

public static class ConnectionManager
{
	public static bool HasConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
