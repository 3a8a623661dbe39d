// Stand-in for the licensing component RegSys. It accepts no key: registerKey answers INVALID for
// every input. It counts the demo days from the first start, which it keeps under HKCU.
using System;
using System.Globalization;
using Microsoft.Win32;

public class RegSys
{
	public enum RegStates { NULLKEY, FREEDEMO, REGISTEREDDEMO, FREEDEMO_EXPIRED, REGISTEREDDEMO_EXPIRED }

	public enum KeyType { DEMOKEY, FULLKEY, INVALID }

	private const string FirstStartKey = "Software\\Ralbevel Media\\RegSys";

	private int iMaxDemoDays;
	private int iMaxTrialDays;
	private int iDaysPassed;

	public RegSys(int iMaxDemoDays, int iMaxTrialDays)
	{
		this.iMaxDemoDays = iMaxDemoDays;
		this.iMaxTrialDays = iMaxTrialDays;

		RegistryKey key = Registry.CurrentUser.CreateSubKey(FirstStartKey);
		DateTime firstStart;
		if (!DateTime.TryParse(key.GetValue("FirstStart") as string, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out firstStart))
		{
			firstStart = DateTime.Now;
			key.SetValue("FirstStart", firstStart.ToString("o", CultureInfo.InvariantCulture));
		}
		iDaysPassed = (int)(DateTime.Now - firstStart).TotalDays;
	}

	public RegStates RegState
	{
		get { return iDaysPassed < iMaxDemoDays ? RegStates.FREEDEMO : RegStates.FREEDEMO_EXPIRED; }
	}

	public int OverallDemoDays
	{
		get { return iMaxDemoDays; }
	}

	public int RemainingDemoDays
	{
		get { return Math.Max(0, iMaxDemoDays - iDaysPassed); }
	}

	public int MaxTrialDays
	{
		get { return iMaxTrialDays; }
	}

	/// <summary>
	/// No licence is held, so there is no licence end.
	/// </summary>
	public int GetRemainingUpdateDays()
	{
		return -1;
	}

	public KeyType registerKey(string sKey)
	{
		return KeyType.INVALID;
	}
}
