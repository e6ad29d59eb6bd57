using System;
using Android.Content.Res;
using Java.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace ArcManager
{
	/// <summary>
	/// Reads a pack from assets. It starts with an 8-byte header: the data area offset, then the
	/// file count, both read as Int32 in BitConverter byte order. A table of 8 bytes per file
	/// follows.
	/// </summary>
	public class Decompress
	{
		#region . Local vars and properties .

		private int tempNum = 0;
		private Core.ContentManager _content = null;
		private string _infile = string.Empty;
		private string _path = string.Empty;
		private int offsetData = 0;
		private int countFiles = 0;
		private Byte[] filesInfo = null;

		#endregion

		#region . Public methods .
		
		/// <summary>
		/// конструктор класса разжимки
		/// </summary>
		/// <param name="infile">входной файл</param>
		/// <param name="path">путь для распаковки</param>
		public Decompress(Core.ContentManager Content, String infile, String path)
		{
			_content = Content;
			_infile = infile;
			_path = path;

			// получаем информацию с Pack файла из assets
			System.IO.Stream rawResource = Content.GetAsset.Open(infile);
			InputStream rawFile = new BufferedInputStream(rawResource);
			
			Byte[] b = new byte[8];
			rawFile.Read(b); //читаем первые 8 байт с файла
			offsetData = BitConverter.ToInt32(b,0); //читаем как int32
			countFiles = BitConverter.ToInt32(b,4); //читаем как int32
			
			// Each entry is a 4-byte offset plus a 4-byte length. For example, 3 files need a
			// 24-byte table.
			filesInfo = new byte[8 * countFiles]; //8 - потому что файл смещения и файл длины в сумме занимают 8 байт (4 байта - смещение, 4 байта - длина)
			rawFile.Read(filesInfo); //читаем таблицу смешений и записей на декомпакцию!
			
			
			rawFile.Close(); //закрываем - не нужен больше
			

			// проверяем, есть ли папка куда распаковывать, если нет - создаем.
			check(path);
		}

		/// <summary>
		/// Расжимает файл по его номеру в PACK архиве
		/// </summary>
		/// <param name="numFile">номер файла 0..Length-1</param>
		/// <param name="ext">расширение файла</param>
		/// <returns>Путь к расжатому файлу</returns>
		public string DecompFile(int numFile, string ext)
		{
			Log.Debug("Decomp","Start Decomp " + numFile);
			// Output names alternate between tmp0 and tmp1. A returned path is overwritten two
			// calls later.
			tempNum ^= 1; //0 <-> 1
			int offset = BitConverter.ToInt32(filesInfo,numFile * 8); //смещение  ищет ___в блоке_ размеров (от 0 до countFiles*8)
			int size = BitConverter.ToInt32(filesInfo,(numFile * 8)+4); //длина +4 байта после блока смещений
			
			//подключаем файл
			InputStream rawResource = new BufferedInputStream(_content.GetAsset.Open(_infile));
			
			byte[] b = new byte[size];
			// Entry offsets are relative to the data area, so offsetData is added. The stream is
			// reopened on every call, so the skip counts from the file start. For example,
			// offsetData 100 and entry offset 40 skip 140 bytes.
			rawResource.Skip(offset + offsetData); //переходим в место, откуда начать читать

			rawResource.Read(b,0,size); //читаем сам файл(байты) в массив!
			
			// The path is concatenated without a separator, so _path must end with one.
			Java.IO.File outTemp = new Java.IO.File(_path + "tmp" + tempNum+ext); //создаем _новый_ файл
			outTemp.CreateNewFile();
			
			//пишем в него байты!
			FileOutputStream fileOut = new FileOutputStream(outTemp);
			fileOut.Write(b);
			//closing
			fileOut.Close();
			rawResource.Close();
			//return filePath
			Log.Debug("Decomp","End Decomp " + numFile);
			return  _path + "tmp" + tempNum+ext;
		}
		#endregion

		#region . Private methods .

		/// <summary>
		/// Проверка папки для распаковки.
		/// если нет - создаем сразу
		/// </summary>
		/// <param name="path">папка распаковки</param>
		private void check(string path)
		{
			Java.IO.File file = new Java.IO.File(path);
			if (!file.IsDirectory)
				file.Mkdirs();
		}
		#endregion
		
		
	}
}
