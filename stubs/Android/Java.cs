// Stand-in for Java.IO, Java.Lang and Java.Util (streams, File, Thread, Date, Calendar): over System.IO, System.Threading and DateTime.
using System;

namespace Java.IO
{
	public class IOException : Exception
	{
		public IOException(string message) : base(message)
		{
		}
	}

	public class InputStream
	{
		readonly System.IO.Stream stream;

		internal InputStream(System.IO.Stream stream)
		{
			this.stream = stream;
		}

		public int Available()
		{
			return (int)(stream.Length - stream.Position);
		}

		public int Read(byte[] buffer)
		{
			return Read(buffer, 0, buffer.Length);
		}

		// Reads until len bytes or the end; -1 at the end, as Java.
		public int Read(byte[] buffer, int offset, int len)
		{
			int total = 0;
			while (total < len)
			{
				int n = stream.Read(buffer, offset + total, len - total);
				if (n <= 0)
					break;
				total += n;
			}
			return total == 0 && len > 0 ? -1 : total;
		}

		public long Skip(long n)
		{
			long skip = Math.Min(n, stream.Length - stream.Position);
			stream.Position += skip;
			return skip;
		}

		public void Close()
		{
			stream.Dispose();
		}
	}

	public class BufferedInputStream : InputStream
	{
		public BufferedInputStream(System.IO.Stream stream) : base(stream)
		{
		}
	}

	public class FileInputStream : InputStream
	{
		public FileInputStream(File file) : base(System.IO.File.OpenRead(file.Path))
		{
		}
	}

	public class FileOutputStream
	{
		readonly System.IO.Stream stream;

		public FileOutputStream(File file)
		{
			stream = System.IO.File.Create(file.Path);
		}

		public void Write(byte[] buffer)
		{
			stream.Write(buffer, 0, buffer.Length);
		}

		public void Close()
		{
			stream.Dispose();
		}
	}

	public class File
	{
		internal readonly string Path;

		public File(string path)
		{
			Path = path;
		}

		public bool Exists()
		{
			return System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
		}

		public long Length()
		{
			return new System.IO.FileInfo(Path).Length;
		}

		public bool IsDirectory
		{
			get { return System.IO.Directory.Exists(Path); }
		}

		/// <summary>
		/// This always answers true and throws on failure; Java's mkdirs answers false when the
		/// directory already exists or cannot be made.
		/// </summary>
		public bool Mkdirs()
		{
			System.IO.Directory.CreateDirectory(Path);
			return true;
		}

		public bool CreateNewFile()
		{
			if (System.IO.File.Exists(Path))
				return false;
			System.IO.File.Create(Path).Dispose();
			return true;
		}
	}
}

namespace Java.Lang
{
	public class Thread
	{
		readonly System.Threading.Thread thread;

		public Thread(Action runnable)
		{
			// The thread is a background thread, so it does not keep the process alive, unlike a
			// Java thread, which is not a daemon unless it is made one.
			thread = new System.Threading.Thread(() => runnable()) { IsBackground = true };
		}

		public void Start()
		{
			thread.Start();
		}
	}
}

namespace Java.Util
{
	public class Date
	{
		public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
		{
		}

		public Date(long milliseconds)
		{
			Time = milliseconds;
		}

		public long Time { get; private set; }
	}

	public enum CalendarField
	{
		Date = 5
	}

	public class Calendar
	{
		DateTime local = DateTime.Now;

		public static Calendar Instance
		{
			get { return new Calendar(); }
		}

		// only CalendarField.Date is used
		public void Add(CalendarField field, int amount)
		{
			local = local.AddDays(amount);
		}

		public Date Time
		{
			get { return new Date(new DateTimeOffset(local).ToUnixTimeMilliseconds()); }
		}
	}
}
