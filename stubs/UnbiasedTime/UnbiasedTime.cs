// Stand-in for the Unbiased Time plug-in: a cheat-proof clock, here the host's device clock
using System;
using UnityEngine;

public class UnbiasedTime
{
	static UnbiasedTime _instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UnbiasedTime();
			}
			return _instance;
		}
	}

	public DateTime Now()
	{
		return EngineHost.DeviceNow;
	}
}
