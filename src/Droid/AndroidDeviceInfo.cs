/*
 * Gathers identifiers and descriptions of the device, the app and the OS. The device and archive
 * IDs are random GUIDs created the first time one is missing and kept in default shared
 * preferences, so later runs reuse them. The other values come from Build and the package info.
 */
using System;
using System.Net.NetworkInformation;
using Android.Content;
using Android.OS;
using Android.Preferences;

namespace cyriLia.Certificati.Droid
{
	public class AndroidDeviceInfo : IDeviceInfo
	{
		string _deviceId;
		string _deviceName;
		string _applicationName;
		string _applicationVersion;
		string _archiveId;
		
		ISharedPreferences _sharedPreferences;
		
		public AndroidDeviceInfo()
		{
			// Get returns an empty string for a missing key, so a first run generates and saves a
			// new ID.
			_deviceId = Get("DeviceId");
			
			if(string.IsNullOrEmpty(_deviceId))
			{
				_deviceId = Guid.NewGuid().ToString();
				Set ("DeviceId", _deviceId);
			}

            _archiveId = Get("ArchiveId");

            if (string.IsNullOrEmpty(_archiveId))
            {
                _archiveId = Guid.NewGuid().ToString();
                Set("ArchiveId", _archiveId);
            }

			_deviceName = String.Format("{0} {1}", Build.Manufacturer, Build.Model);
			
			var applicationContext = Android.App.Application.Context;
			var info = applicationContext.PackageManager.GetPackageInfo(applicationContext.PackageName, 0);
			
			_applicationName = applicationContext.ApplicationInfo.NonLocalizedLabel.ToString();
			// Example: version name 1.2 with version code 15 gives "1.2 (15)".
			_applicationVersion = String.Format("{0} ({1})", info.VersionName, info.VersionCode);
		}
		
		public string DeviceId { get { return _deviceId; } }
		public string DeviceName { get { return _deviceName; } }
		public string ApplicationName { get { return _applicationName; } }
		public string ApplicationCode { get { return "CERMEF"; } }
		public string ApplicationVersion { get { return _applicationVersion; } }
		public string ArchiveId { get { return _archiveId; } }
		/// <summary>
		/// Uses the enum name of the SDK level. A level with no name in BuildVersionCodes makes
		/// GetName return null, giving just "Android ".
		/// </summary>
		public string OS { get { return "Android " + Enum.GetName(typeof(BuildVersionCodes), Build.VERSION.SdkInt); } }
		public string OSVersion { get { return Build.VERSION.Release; } }
		public string OSArchitecture { get { return Build.CpuAbi; } }

		private string Get(string name)
		{
			// The preferences are fetched on first use because Get and Set are called from the
			// constructor.
			if(_sharedPreferences==null)
				_sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			
			return _sharedPreferences.GetString(name, "");
		}

		private void Set(string name, string value)
		{
			if(_sharedPreferences==null)
				_sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			
			var editor = _sharedPreferences.Edit();
			editor.PutString(name, value);
			editor.Apply();			
		}
	}
}
