#pragma warning disable CS1591
using App.Player;
using System;
using System.IO;

public sealed class FileLogger
{
	private readonly string pathPrefix;

	public FileLogger(string pathPrefix)
	{
		this.pathPrefix = pathPrefix;
	}

	public void WriteLog(string message)
	{
		if (!MainWindow2.Settings.Instance.IsLogging)
			return;

		// Any failure inside this block is swallowed and the message is lost.
		try
		{
			bool exists = false;

			DateTime time = DateTime.Now;
			// Part of the file name is formatted from the current time, so a new file begins
			// whenever that part changes.
			string filename = pathPrefix + StringResolver.ResolveString(2108075462) + time.ToString(StringResolver.ResolveString(2108075483)) + StringResolver.ResolveString(2108075498);

			FileStream stream;

			if (!File.Exists(filename))
			{
				stream = new FileStream(filename, FileMode.Create);
			}
			else
			{
				exists = true;
				stream = new FileStream(filename, FileMode.Append);
			}

			using (StreamWriter writer = new StreamWriter(stream))
			{
				// Only a newly created file gets the header; appending to an existing one skips
				// it.
				if (!exists)
				{
					//New - add header
					writer.Write(StringResolver.ResolveString(2108075519));
					writer.WriteLine(time.ToString(StringResolver.ResolveString(2108068362)));
					writer.WriteLine(StringResolver.ResolveString(2108068373));
				}

				writer.WriteLine(StringResolver.ResolveString(2108068429), time.ToString(StringResolver.ResolveString(2108068419)));
				writer.WriteLine(message);
				writer.WriteLine(StringResolver.ResolveString(2108068432));
			}
		}
		catch
		{
		}
	}
}
#pragma warning restore CS1591
