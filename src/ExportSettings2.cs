/*
 * Plain holder for export settings: a header flag plus header and value lists, both of which start
 * empty rather than null.
 */
using System.Collections.Generic;

sealed class ExportSettings2
{
	public bool hasHeader;
	public List<string> headers = new List<string>();
	public List<string> values = new List<string>();
}
