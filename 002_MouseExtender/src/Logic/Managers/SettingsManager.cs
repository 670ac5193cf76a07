/*
 * Loads and saves UserSettings as DataContract XML, by default in MouseExtender.cfg beside the
 * executing assembly's first module. CurrentSettings builds one shared instance on first read, and
 * later reads return that same object. Loading fills unset timer and other values with defaults,
 * and a missing file yields default settings.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using MouseExtender.Logic.Entities;
using System.Runtime.Serialization;
using System.Xml;

namespace MouseExtender.Logic.Managers
{
	public class SettingsManager
	{
		private static object _settingsLock = new object();
		private static UserSettings _settings;

		public string SettingFileName { get; private set; }

		public static UserSettings CurrentSettings
		{
			get
			{
				if (_settings == null)
				{
					lock (_settingsLock)
					{
						// Checked again inside the lock because another thread may have loaded the
						// settings while this one waited, so the file is read only once.
						if (_settings == null)
						{
							_settings = new SettingsManager().LoadSettings();
						}
					}
				}
				return _settings;
			}
		}

		public SettingsManager()
		{
			string programDir = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
			this.SettingFileName = Path.Combine(Path.GetDirectoryName(programDir), "MouseExtender.cfg");
		}

		public SettingsManager(string settingsFileName)
		{
			SettingFileName = settingsFileName;
		}

		/// <summary>
		/// Loads settings from file and returns filled UserSettings object
		/// if settings file wasn't found, settings will be created from default values
		/// </summary>
		/// <returns>Returns UserSettings object</returns>
		public UserSettings LoadSettings()
		{
			UserSettings settings = null;
			if (!File.Exists(SettingFileName))
			{
				settings = new UserSettings(); //MouseExtender will work with default settings
			}
			else
			{
				using (FileStream fs = new FileStream(SettingFileName, FileMode.Open))
				{
					XmlDictionaryReader xdr = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas());

					DataContractSerializer dcs = new DataContractSerializer(typeof(UserSettings));
					// Passing true makes the serializer verify that the root element matches the
					// UserSettings contract. A malformed file throws here, and the exception is
					// not caught in this method.
					settings = (UserSettings)dcs.ReadObject(xdr, true);
					xdr.Close();
					fs.Close();
				}
			}
			settings.SetParametersDefaultsIfValueNotSpecified();
			return settings;
		}

		/// <summary>
		/// Save settings to configuration file
		/// </summary>
		public void SaveSettings(UserSettings settings)
		{
			// FileMode.Create truncates any existing file first. Serialization errors go to the
			// logger instead of being thrown to the caller.
			using (FileStream fs = new FileStream(SettingFileName, FileMode.Create, FileAccess.Write))
			{
				DataContractSerializer dcs = new DataContractSerializer(typeof(UserSettings));
				try
				{
					dcs.WriteObject(fs, settings);
				}
				catch (Exception e)
				{
					Common.Logger.HandleCriticalError(e);
				}
				finally
				{
					fs.Close();
				}
			}
		}
	}
}
