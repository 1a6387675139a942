namespace ZalraLix.Export.FireOne
{
	/// <summary>
	/// Writes into a Jet (Access) database: SQL statements, and rows given as column name / value
	/// pairs.
	/// </summary>
	public interface IJetDBAdapter
	{
		int ExecNonQuery(string query);

		void Insert(string table, params object[] keyValues);
	}
}
