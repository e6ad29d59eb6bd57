/*
 * Loads a whole file into memory and reads it front to back with a cursor. Integers and doubles
 * are decoded with BitConverter in the device's byte order, and strings as UTF-8 with a one-byte
 * length. Reads do not check for the end of the data, so reading past the buffer throws.
 */
using System;
using Android.Content.Res;
using Java.IO;
using System.IO;

namespace Core
{
	public class ReaderBin
	{
		private byte[] _buffer;
		private int _pos;

		private ReaderBin(byte[] buffer)
		{ _buffer = buffer; _pos = 0; }

		static public ReaderBin FromAsset(ContentManager Content, string filename) {
			var a = new BufferedInputStream(Content.GetAsset.Open(filename));
			int N = a.Available();
			byte[] buffer = new byte[N];
			a.Read(buffer);
			a.Close();

			return new ReaderBin(buffer);
		}

		/// <summary>
		/// Returns null when the file does not exist.
		/// </summary>
		static public ReaderBin FromStorage(ContentManager Content, string filename) {
			Java.IO.File file = new Java.IO.File (filename);
			if (!file.Exists ())
				return null;

			byte[] buffer = new byte[(int)file.Length()];
			FileInputStream fis = new FileInputStream (file);
			fis.Read (buffer, 0, (int)file.Length());
			fis.Close ();

			return new ReaderBin(buffer);
		}

		public bool ReadBoolean()
		{
			bool val = BitConverter.ToBoolean(_buffer, _pos);
			_pos++;
			return val;
		}

		public int ReadInt32()
		{
			int val = BitConverter.ToInt32(_buffer, _pos);
			_pos += 4;
			return val;
		}

		public double ReadDouble()
		{
			double val = BitConverter.ToDouble(_buffer, _pos);
			_pos += 8;
			return val;
		}

		/// <summary>
		/// The length byte limits a string to 255 bytes; a byte of 5 followed by five bytes yields
		/// a five-byte string.
		/// </summary>
		public string ReadString()
		{
			int val = _buffer[_pos++];

			string s = System.Text.Encoding.UTF8.GetString(_buffer, _pos, val);
			_pos += val;
			return s;
		}
	}
}
