// Stand-in for Android.App (Activity, AlertDialog): the activity lifecycle as the phone drives it, dialogs printed to stdout.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Context
	{
		volatile bool finishing;

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public void SetContentView(View view)
		{
			var metrics = Resources.DisplayMetrics;
			view.Attach(metrics.WidthPixels, metrics.HeightPixels);
		}

		public void PerformCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
		}

		public void PerformPause()
		{
			OnPause();
		}

		public void PerformResume()
		{
			OnResume();
		}

		public void PerformDestroy()
		{
			OnDestroy();
		}

		public void Finish()
		{
			// This only sets the flag; Android's finish also takes the activity through onPause
			// and onDestroy, which here happen only through PerformPause and PerformDestroy.
			finishing = true;
		}

		// No activity is ever started for a result here, so there is none to finish.
		public void FinishActivity(int requestCode)
		{
		}

		public bool IsFinishing
		{
			get { return finishing; }
		}

		public ISharedPreferences GetPreferences(FileCreationMode mode)
		{
			// An app's data folder always exists on a phone; .NET answers "" for a missing one unless asked to create it.
			string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
			return new SharedPreferences(Path.Combine(personal, "shared_prefs", GetType().Name + ".prefs"));
		}
	}

	public class AlertDialog
	{
		static volatile AlertDialog showing;

		string title, message, negativeText;
		string[] items;
		EventHandler<DialogClickEventArgs> itemsHandler, negativeHandler;

		public static AlertDialog Showing
		{
			get { return showing; }
		}

		public void Show()
		{
			var parts = new List<string>();
			if (title != null)
				parts.Add("title=\"" + title + "\"");
			if (message != null)
				parts.Add("message=\"" + message.Replace("\r", "").Replace("\n", " ") + "\"");
			if (items != null)
			{
				var list = new List<string>();
				for (int i = 0; i < items.Length; i++)
					list.Add(i + ": " + items[i]);
				parts.Add("items=[" + string.Join(", ", list) + "]");
			}
			if (negativeText != null)
				parts.Add("negative=\"" + negativeText + "\"");
			Console.WriteLine("dialog " + string.Join(" ", parts));
			showing = this;
		}

		public void Click(int which)
		{
			showing = null;
			(which == -2 ? negativeHandler : itemsHandler)(this, new DialogClickEventArgs(which));
		}

		public class Builder
		{
			readonly AlertDialog dialog = new AlertDialog();

			public Builder(Context context)
			{
			}

			public Builder SetTitle(string title)
			{
				dialog.title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				dialog.message = message;
				return this;
			}

			public Builder SetCancelable(bool cancelable)
			{
				// The flag is ignored here; on Android, a dialog that is not cancelable ignores
				// the back key.
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.negativeText = text;
				dialog.negativeHandler = handler;
				return this;
			}

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.items = items;
				dialog.itemsHandler = handler;
				return this;
			}

			public AlertDialog Create()
			{
				return dialog;
			}
		}
	}
}
