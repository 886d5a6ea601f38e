/*
 * Initializes the GameAnalytics SDK when its object starts. Declares three integration classes,
 * each with a static ListenForImpressions that takes a string callback.
 */
using GameAnalyticsSDK;
using System;
using UnityEngine;

public class GAManager : MonoBehaviour
{

	void Start()
	{
		GameAnalytics.Initialize();
	}
}


public class GAIronSourceIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}

public class GAMopubIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}

public class GAFyberIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
