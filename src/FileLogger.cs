#pragma warning disable CS1591
using App.Player;
using System;
using System.IO;

public sealed class FileLogger
{
	private readonly string logFile;

	public FileLogger(string file)
	{
		logFile = file;
	}

	public void WriteLog(string message)
	{
		if (!MainWindow2.Settings.Instance.IsLogging)
			return;

		try
		{
			bool exists = false;

			DateTime time = DateTime.Now;
			string filename = logFile + StringResolver.ResolveString(2108075462) + time.ToString(StringResolver.ResolveString(2108075483)) + StringResolver.ResolveString(2108075498);

			FileStream fs;

			if (!File.Exists(filename))
			{
				fs = new FileStream(filename, FileMode.Create);
			}
			else
			{
				exists = true;
				fs = new FileStream(filename, FileMode.Append);
			}

			using (StreamWriter w = new StreamWriter(fs))
			{
				if (!exists)
				{
					//New - add header
					w.Write(StringResolver.ResolveString(2108075519));
					w.WriteLine(time.ToString(StringResolver.ResolveString(2108068362)));
					w.WriteLine(StringResolver.ResolveString(2108068373));
				}

				w.WriteLine(StringResolver.ResolveString(2108068429), time.ToString(StringResolver.ResolveString(2108068419)));
				w.WriteLine(message);
				w.WriteLine(StringResolver.ResolveString(2108068432));
			}
		}
		catch
		{
		}
	}
}
#pragma warning restore CS1591
