// Stand-in for Android.Content and Android.Content.Res (Context, Intent, SharedPreferences, Resources, assets):
// assets are the files under the Assets folder beside the app, preferences a file under the Personal folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Content
{
	public class Context
	{
		public const string VibratorService = "vibrator";

		AssetManager assets;
		Vibrator vibrator;

		public AssetManager Assets
		{
			get { return assets ?? (assets = new AssetManager(Path.Combine(AppContext.BaseDirectory, "Assets"))); }
		}

		public Resources Resources
		{
			get { return Resources.System; }
		}

		public object GetSystemService(string name)
		{
			if (name == VibratorService)
				return vibrator ?? (vibrator = new Vibrator());
			// Any name but the vibrator gives null here, whereas Android also serves many other
			// system services.
			return null;
		}

		// A phone with a browser and no store app.
		public virtual void StartActivity(Intent intent)
		{
			string uri = intent.Data == null ? "" : intent.Data.ToString();
			if (uri.StartsWith("market:", StringComparison.Ordinal))
				throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + intent.Action + " dat=" + uri + " }");
			string action = intent.Action.StartsWith("android.intent.action.", StringComparison.Ordinal) ? intent.Action.Substring(22) : intent.Action;
			Console.WriteLine("startActivity " + action + " " + uri);
		}
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		internal string Action;
		internal Android.Net.Uri Data;

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent SetData(Android.Net.Uri uri)
		{
			Data = uri;
			return this;
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}

	public enum FileCreationMode
	{
		Private = 0
	}

	public interface ISharedPreferences
	{
		bool Contains(string key);
		int GetInt(string key, int defValue);
		bool GetBoolean(string key, bool defValue);
		long GetLong(string key, long defValue);
		float GetFloat(string key, float defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		bool Commit();
	}

	// One line a value: type, key and value separated by tabs.
	class SharedPreferences : ISharedPreferences
	{
		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public SharedPreferences(string path)
		{
			this.path = path;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('\t');
				var inv = CultureInfo.InvariantCulture;
				switch (f[0])
				{
					case "int": values[f[1]] = int.Parse(f[2], inv); break;
					case "long": values[f[1]] = long.Parse(f[2], inv); break;
					case "float": values[f[1]] = float.Parse(f[2], inv); break;
					case "boolean": values[f[1]] = bool.Parse(f[2]); break;
				}
			}
		}

		T Get<T>(string key, T defValue)
		{
			lock (values)
			{
				object v;
				if (!values.TryGetValue(key, out v))
					return defValue;
				return (T)v;
			}
		}

		public bool Contains(string key)
		{
			lock (values)
				return values.ContainsKey(key);
		}

		public int GetInt(string key, int defValue)
		{
			return Get(key, defValue);
		}

		public bool GetBoolean(string key, bool defValue)
		{
			return Get(key, defValue);
		}

		public long GetLong(string key, long defValue)
		{
			return Get(key, defValue);
		}

		public float GetFloat(string key, float defValue)
		{
			return Get(key, defValue);
		}

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		/// <summary>
		/// The whole file is rewritten with every value, not only the changes, and the answer is
		/// always true; a failed write throws here, where Android's commit answers false.
		/// </summary>
		bool Commit(Dictionary<string, object> changes)
		{
			var lines = new List<string>();
			lock (values)
			{
				foreach (var c in changes)
					values[c.Key] = c.Value;
				foreach (var v in values)
				{
					string type = v.Value is int ? "int" : v.Value is long ? "long" : v.Value is float ? "float" : "boolean";
					string text = v.Value is float ? ((float)v.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v.Value, CultureInfo.InvariantCulture);
					lines.Add(type + "\t" + v.Key + "\t" + text);
				}
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllLines(path, lines);
			}
			return true;
		}

		class Editor : ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();

			public Editor(SharedPreferences prefs)
			{
				this.prefs = prefs;
			}

			ISharedPreferencesEditor Put(string key, object value)
			{
				lock (changes)
					changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutInt(string key, int value)
			{
				return Put(key, value);
			}

			public ISharedPreferencesEditor PutBoolean(string key, bool value)
			{
				return Put(key, value);
			}

			public ISharedPreferencesEditor PutLong(string key, long value)
			{
				return Put(key, value);
			}

			public ISharedPreferencesEditor PutFloat(string key, float value)
			{
				return Put(key, value);
			}

			public bool Commit()
			{
				Dictionary<string, object> pending;
				lock (changes)
				{
					pending = new Dictionary<string, object>(changes);
					changes.Clear();
				}
				return prefs.Commit(pending);
			}
		}
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		public static readonly Resources System = new Resources();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
	}

	public class AssetManager
	{
		readonly string root;

		internal AssetManager(string root)
		{
			this.root = root;
		}

		internal string PathOf(string name)
		{
			return Path.Combine(root, name);
		}

		public Stream Open(string name)
		{
			return File.OpenRead(PathOf(name));
		}

		public AssetFileDescriptor OpenFd(string name)
		{
			// No file is opened or checked here, so a missing asset still gives a descriptor;
			// Android's openFd throws FileNotFoundException for one.
			return new AssetFileDescriptor(name);
		}

		public string[] List(string folder)
		{
			var names = new List<string>();
			foreach (string entry in Directory.GetFileSystemEntries(PathOf(folder)))
				names.Add(Path.GetFileName(entry));
			names.Sort(StringComparer.Ordinal);
			return names.ToArray();
		}
	}

	public class AssetFileDescriptor
	{
		internal readonly string Name;

		internal AssetFileDescriptor(string name)
		{
			Name = name;
		}
	}
}
