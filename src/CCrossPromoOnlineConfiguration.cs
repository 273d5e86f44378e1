/*
 * Polls a remote text file and turns it into a cross-promo trigger. A coroutine checks every 30
 * seconds and downloads at most once per 30 minutes. The text is split into tokens on spaces and
 * newlines and parsed by position into a CrossPromoConfiguration. With no errors, a launch or
 * change trigger is added to m_CrossPromo; with errors, it only logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class CCrossPromoOnlineConfiguration : MonoBehaviour
{
	/// <summary>
	/// Nullable fields stay null when their token is missing or invalid.
	/// </summary>
	private struct CrossPromoConfiguration
	{
		public ECrossPromoType? CrossPromoType;

		public ECrossPromoApplication? Application;

		public ECrossPromoApplication[] Applications;

		public ECrossPromoVersion? Version;

		public float? Time;

		public float? TimeToChange;

		public string Errors;

		public bool HasErrors
		{
			get
			{
				return !string.IsNullOrEmpty(this.Errors);
			}
		}

		/// <summary>
		/// Token 0 selects the type. LaunchApp reads app, version and time from tokens 1-3.
		/// ChangeApps reads a comma-separated app list, version, time and time-to-change from
		/// tokens 1-4. Parsing continues past problems so all errors are collected. An empty list,
		/// or a defined type other than these two, yields no errors and nothing to do.
		/// </summary>
		public static CrossPromoConfiguration Parse(ref List<string> configurationKeys)
		{
			CrossPromoConfiguration result = default(CrossPromoConfiguration);
			if (configurationKeys.Count > 0)
			{
				string errors = string.Empty;
				result.CrossPromoType = GetEnumFromConfigurationKey<ECrossPromoType>(ref configurationKeys, 0, ref errors);
				if (result.CrossPromoType == ECrossPromoType.LaunchApp)
				{
					result.Application = GetEnumFromConfigurationKey<ECrossPromoApplication>(ref configurationKeys, 1, ref errors);
					result.Version = GetEnumFromConfigurationKey<ECrossPromoVersion>(ref configurationKeys, 2, ref errors);
					result.Time = GetIntFromConfigurationKey(ref configurationKeys, 3, ref errors);
				}
				else if (result.CrossPromoType == ECrossPromoType.ChangeApps)
				{
					result.Applications = GetEnumsFromConfigurationKey<ECrossPromoApplication>(ref configurationKeys, 1, ',', ref errors);
					result.Version = GetEnumFromConfigurationKey<ECrossPromoVersion>(ref configurationKeys, 2, ref errors);
					result.Time = GetIntFromConfigurationKey(ref configurationKeys, 3, ref errors);
					result.TimeToChange = GetIntFromConfigurationKey(ref configurationKeys, 4, ref errors);
				}
				result.Errors = errors;
			}
			return result;
		}

		/// <summary>
		/// Accepts only "0" or "1". Anything else, or a missing index, returns false and adds an
		/// error.
		/// </summary>
		private static bool GetBoolFromConfigurationKey(ref List<string> configurationKeys, int index, ref string errors)
		{
			bool result = false;
			if (configurationKeys.Count > index)
			{
				int value;
				if (int.TryParse(configurationKeys[index], out value) && (value == 0 || value == 1))
				{
					result = Convert.ToBoolean(value);
				}
				else
				{
					errors += string.Format("Value {0} is not boolean!\n", configurationKeys[index]);
				}
			}
			else
			{
				errors += string.Format("Key at {0} is not in list!\n", index);
			}
			return result;
		}

		/// <summary>
		/// The token must be an integer that is a defined value of T; "abc" or an undefined number
		/// returns null with an error.
		/// </summary>
		private static T? GetEnumFromConfigurationKey<T>(ref List<string> configurationKeys, int index, ref string errors) where T : struct
		{
			T? result = null;
			if (configurationKeys.Count > index)
			{
				int value;
				if (int.TryParse(configurationKeys[index], out value) && Enum.IsDefined(typeof(T), value))
				{
					result = (T)(object)value;
				}
				else
				{
					errors += string.Format("Value {0} is not enum {1}!\n", configurationKeys[index], typeof(T).Name);
				}
			}
			else
			{
				errors += string.Format("Key at {0} is not in list!\n", index);
			}
			return result;
		}

		private static T[] GetEnumsFromConfigurationKey<T>(ref List<string> configurationKeys, int index, char separator, ref string errors) where T : struct
		{
			T[] result = null;
			if (configurationKeys.Count > index)
			{
				// Empty entries are dropped, so "2,,5," gives two entries. An invalid entry stays
				// default(T) but adds an error, which rejects the whole configuration.
				string[] entries = configurationKeys[index].Split(new char[]
				{
					separator
				}, StringSplitOptions.RemoveEmptyEntries);
				result = new T[entries.Length];
				for (int i = 0; i < entries.Length; i++)
				{
					int value;
					if (int.TryParse(entries[i], out value) && Enum.IsDefined(typeof(T), value))
					{
						result[i] = (T)(object)value;
					}
					else
					{
						errors += string.Format("Value {0} is not enum {1}!\n", entries[i], typeof(T).Name);
					}
				}
			}
			else
			{
				errors += string.Format("Key at {0} is not in list!\n", index);
			}
			return result;
		}

		/// <summary>
		/// Whole numbers only: "30" parses but "1.5" fails.
		/// </summary>
		private static int? GetIntFromConfigurationKey(ref List<string> configurationKeys, int index, ref string errors)
		{
			int? result = null;
			if (configurationKeys.Count > index)
			{
				int value;
				if (int.TryParse(configurationKeys[index], out value))
				{
					result = value;
				}
				else
				{
					errors += string.Format("Value {0} is not int!\n", configurationKeys[index]);
				}
			}
			else
			{
				errors += string.Format("Key at {0} is not in list!\n", index);
			}
			return result;
		}
	}

	public string m_RemoteConfigUrl;

	public CCrossPromo m_CrossPromo;

	private char[] m_Separators = new char[]
	{
		' ',
		'\n'
	};

	/// <summary>
	/// An early date makes the first check download immediately.
	/// </summary>
	private DateTime m_LastDownloadTime = new DateTime(1900, 1, 1);

	private void Awake()
	{
		base.StartCoroutine(this.LoadConfigurationWorker());
	}

	private IEnumerator LoadConfigurationWorker()
	{
		for (;;)
		{
			if (DateTime.UtcNow - this.m_LastDownloadTime > TimeSpan.FromMinutes(30.0))
			{
				// The timestamp is set before downloading, so a failed download also waits 30
				// minutes.
				this.m_LastDownloadTime = DateTime.UtcNow;
				yield return base.StartCoroutine(this.LoadConfiguration());
			}
			yield return new WaitForSeconds(30f);
		}
	}

	private IEnumerator LoadConfiguration()
	{
		WWW www = new WWW(this.m_RemoteConfigUrl);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// A null text yields an empty list, which Parse turns into a configuration with no
			// type and no errors.
			List<string> configurationKeys = (www.text != null) ? new List<string>(www.text.Split(this.m_Separators, StringSplitOptions.RemoveEmptyEntries)) : new List<string>();
			CrossPromoConfiguration crossPromoConfiguration = CrossPromoConfiguration.Parse(ref configurationKeys);
			if (crossPromoConfiguration.HasErrors)
			{
				Debug.Log("Errors when parse configuration:\n" + crossPromoConfiguration.Errors);
			}
			else if (crossPromoConfiguration.CrossPromoType == ECrossPromoType.LaunchApp)
			{
				// With no errors, every field read for this type parsed, so each .Value has a
				// value. Each successful download adds another trigger component, even when the
				// configuration repeats.
				this.m_CrossPromo.AddOpenTrigger(crossPromoConfiguration.Time.Value, crossPromoConfiguration.Application.Value, crossPromoConfiguration.Version.Value);
			}
			else if (crossPromoConfiguration.CrossPromoType == ECrossPromoType.ChangeApps)
			{
				this.m_CrossPromo.AddChangeTrigger(crossPromoConfiguration.Time.Value, crossPromoConfiguration.TimeToChange.Value, crossPromoConfiguration.Applications, crossPromoConfiguration.Version.Value);
			}
		}
		else
		{
			Debug.Log(string.Format("COnlineConfiguration.LoadConfiguration Error: {0}", (www.error == null) ? "null" : www.error));
		}
		// The WWW object is released after either branch.
		www.Dispose();
		yield break;
	}
}
