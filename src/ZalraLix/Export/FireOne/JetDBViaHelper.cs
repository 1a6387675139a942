namespace ZalraLix.Export.FireOne
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Linq.Bridge;
	using System.Windows.Forms;
	using ZalraLixShared; // ExtensionShared methods

	/// <summary>
	/// An implementation of IJetDBAdapter that processes all commands in a temporary file 
	/// and passes them to a seperate process to actually fufill
	/// </summary>
	public class JetDBViaHelper : IJetDBAdapter, IDisposable
	{
		private const string delimiter = " &fwsimdelim; ";

		private readonly List<string> lines = new List<string>();
		
		private readonly string exe;
		private readonly string controlfile;

		public JetDBViaHelper(string helperEXE, string temporaryfilePathToUse, string dbFilenameToUse)
		{
			this.exe = helperEXE;
			this.controlfile = temporaryfilePathToUse;
			lines.Add(dbFilenameToUse);
		}

		public void Dispose()
		{
#if !MONO
			File.WriteAllLines(controlfile, lines.ToArray());

			var process = new Process();
			process.StartInfo = new ProcessStartInfo(this.exe, "\"" + this.controlfile + "\"");

			try
			{
				process.Start();
			}
			catch (Win32Exception ex)
			{
				throw new InvalidOperationException("Could not start process: " + ex.Message + ", path is " + process.StartInfo.FileName);
			}

			process.WaitForExit();

			var exitCode = process.ExitCode;
			if (exitCode != 0)
			{
				MessageBox.Show("Error: Could not export to FireOne. Error code " + exitCode);
			}
#endif
		}

		public int ExecNonQuery(string query)
		{	
			lines.Add("enq:" + query);
			return 0;
		}

		public void Insert(string table, params object[] keyValues)
		{
			lines.Add("ins:" + table + ":" + ObjectListToString(keyValues));
		}

		// Utility method to execute the commands
		public static void ExecCommands(string cmdFile)
		{
			var q = new Queue<string>(File.ReadAllLines(cmdFile));

			// Open the database named on the first line
			using (var jdb = new JetDBAdapter(q.Dequeue()))
			{
				while (q.Count > 0)
				{
					var cur = q.Dequeue();
					if (cur.Length == 0)
					{
						continue;
					}

						if (cur.StartsWith("enq:"))
						{
							jdb.ExecNonQuery(cur.EverythingAfter("enq:"));
						}
							else if (cur.StartsWith("ins:"))
						{
							cur = cur.EverythingAfter("ins:");
							var table = cur.EverythingBefore(":");

							cur = cur.EverythingAfter(":");
							var objects = StringtoObjectList(cur);

							jdb.Insert(table, objects);
						}

						else
						{
							throw new InvalidOperationException("Error: unknown line " + cur);
						}
				}
			}
		}

		// Utility methods to send object data via a string without shennanigans that OleDB otherwise gives us...
		public static string ObjectListToString(IEnumerable<object> list)
		{
			return Enumerable.Select(list, item => ObjectToString(item)).ToStringList(delimiter);
		}		

		public static object[] StringtoObjectList(string s)
		{
			var split = s.Split(new[] { delimiter }, StringSplitOptions.None);

			return Enumerable.Select(split, sts => StringToObject(sts)).ToArray();
		}

		public static string ObjectToString(object o)
		{
			if (o == null)
			{
				throw new ArgumentNullException("o");
			}

			if (o is int)
			{
				return "i:" + o.ToString();
			}
			else if (o is string)
			{
				return "s:" + o.ToString();
			}
			else if (o is float)
			{
				return "f:" + o.ToString();
			}
			throw new InvalidOperationException("data type: " + o.GetType().Name);
		}

		public static object StringToObject(string s)
		{
			if (s.StartsWith("i:"))
			{
				return int.Parse(s.EverythingAfter("i:"));
			}
			else if (s.StartsWith("s:"))
			{
				return s.EverythingAfter("s:");
			}
			else if (s.StartsWith("f:"))
			{
				return float.Parse(s.EverythingAfter("f:"));
			}
			throw new InvalidOperationException("string input: " + s);
		}
	}
}
