/*
 * bundleID and appID both return Application.identifier; deviceID returns Unity's device unique
 * identifier.
 */
using UnityEngine;

public static class EzIds {
	public static string bundleID { get { return Application.identifier; } }
	public static string appID { get { return Application.identifier; } }
	public static string deviceID { get { return SystemInfo.deviceUniqueIdentifier; } }
}
