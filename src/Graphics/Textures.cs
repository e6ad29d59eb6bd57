using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Набор текстур из ресурсов Textures/, по имени файла без расширения
	/// </summary>
	public class Textures
	{
		Dictionary<string, Texture2D> collection = new Dictionary<string, Texture2D>();

		/// <param name="names">имена файлов в папке Textures/ ресурсов (с расширением)</param>
		public Textures(Core.ContentManager content, string[] names)
		{
			foreach (string name in names)
			{
				Bitmap bitmap;
				using (Stream s = content.GetAsset.Open("Textures/" + name))
					bitmap = BitmapFactory.DecodeStream(s);
				collection[System.IO.Path.GetFileNameWithoutExtension(name)] = new Texture2D(bitmap, true);
				bitmap.Recycle();
			}
		}

		public Texture2D GetTexture(string name)
		{
			return collection[name];
		}

		public void Release()
		{
			foreach (Texture2D texture in collection.Values)
				texture.Release();
			collection.Clear();
		}
	}
}
