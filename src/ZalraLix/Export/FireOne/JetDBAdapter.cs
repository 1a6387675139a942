using System;
using System.Linq.Bridge;
using System.Data.OleDb;

namespace ZalraLix.Export.FireOne
{
	using ZalraLixShared;
	using System.Windows.Forms;

	/// <summary>
	/// An implementation of IJetDBAdapter that sends SQL statements directly to a Jet database over OLE DB.
	/// Note that we're using Jet here, because we're targetting that for the output.
	/// </summary>
	public class JetDBAdapter : IJetDBAdapter, IDisposable
	{
		private readonly OleDbConnection con;

		/// <param name="existingFilename">The existing filename to open.</param>
		public JetDBAdapter(string existingFilename)
		{
			var conStr = "Provider=Microsoft.Jet.OLEDB.4.0;" +
			                       "Data Source=" + existingFilename+";";

			con = new OleDbConnection(conStr);
			// The connection stays open from here until Dispose, and every command from this
			// adapter shares it.
			con.Open();
		}

		public int ExecNonQuery(string query)
		{
			using (var cmd = new OleDbCommand(query, con))
			{
				return cmd.ExecuteNonQuery();
			}
		}

		public void Insert(string table, params object[] keyValues)
		{
			// Arguments come as name/value pairs, so an odd count would leave the last column
			// without a value.
			if (keyValues.Length % 2 != 0)
			{
				throw new ArgumentException("keyvalues length must be divisible by 2");
			}
			
			using (var cmd = new OleDbCommand())
			{
				cmd.Connection = con;
				cmd.CommandType = System.Data.CommandType.Text;

				// Even positions hold column names and must be strings, or the cast throws.
				var keys = keyValues.Where((x, i) => i % 2 == 0).Cast<string>().ToArray();
				var keyString =  "(" + string.Join(",", keys.Select(k => "[" + k + "]").ToArray()) + ")";
				var paramNames = "(" + string.Join(",", keys.Select(k => "@" + k + "Param").ToArray()) + ")";

				cmd.CommandText = "insert into " + table + keyString + " values " + paramNames;

				// OLE DB binds parameters by position, not by name, so values must be added in the
				// same order as the column list built above.
				for (var i = 0; i < keyValues.Length; i += 2)
				{
					var key = keyValues[i];
					var value = keyValues[i + 1];
					cmd.Parameters.AddWithValue("@" + key + "Param", value);
				}

				cmd.ExecuteNonQuery();
			}
		}


		#region IDisposable implementation

		public void Dispose()
		{
			con.Dispose();
		}

		#endregion // IDisposable implementation
	}
}
