using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using ZalraLixShared;

/// <summary>
/// Memory figures for an error report: the ones recorded while the program loaded, and those of
/// the renderer and the process at the time of the error. It is the report's MemoryStats; its text
/// is one "name: bytes" line per figure.
/// </summary>
internal sealed class DiagnosticsInfo : MemoryStats
{
	private static readonly Dictionary<MemoryStatType, long> recorded = new Dictionary<MemoryStatType, long>();
	private readonly List<KeyValuePair<string, long>> figures = new List<KeyValuePair<string, long>>();

	private DiagnosticsInfo()
	{
	}

	/// <summary>
	/// Keeps a figure for later reports; a second record of the same kind replaces the first.
	/// </summary>
	public static void RecordMemory(MemoryStatType type, long bytes)
	{
		lock (recorded)
		{
			recorded[type] = bytes;
		}
	}

	/// <summary>
	/// Records, when disposed, how much managed memory the code in between has taken.
	/// </summary>
	public static IDisposable MeasureMemory(MemoryStatType type)
	{
		return new Measurement(type);
	}

	/// <summary>
	/// The figures now, with the renderer's free texture memory when there is a renderer.
	/// </summary>
	public static DiagnosticsInfo Create(SceneRenderer2 renderer)
	{
		DiagnosticsInfo info = new DiagnosticsInfo();
		lock (recorded)
		{
			foreach (KeyValuePair<MemoryStatType, long> figure in recorded)
			{
				info.figures.Add(new KeyValuePair<string, long>(figure.Key.ToString(), figure.Value));
			}
		}
		if (renderer != null)
		{
			try
			{
				info.figures.Add(new KeyValuePair<string, long>("AvailableTextureMemory", renderer.GetAvailableTextureMemory()));
			}
			catch (Exception)
			{
				// A renderer that has failed may no longer answer; the report goes without it.
			}
		}
		info.figures.Add(new KeyValuePair<string, long>("ManagedMemory", GC.GetTotalMemory(false)));
		using (Process process = Process.GetCurrentProcess())
		{
			info.figures.Add(new KeyValuePair<string, long>("WorkingSet", process.WorkingSet64));
		}
		return info;
	}

	/// <summary>
	/// The name the error paths use for Create.
	/// </summary>
	public static DiagnosticsInfo Collect(SceneRenderer2 renderer)
	{
		return Create(renderer);
	}

	public override string ToString()
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, long> figure in figures)
		{
			text.Append(figure.Key).Append(": ").AppendLine(figure.Value.ToString(CultureInfo.InvariantCulture));
		}
		return text.ToString();
	}

	private sealed class Measurement : IDisposable
	{
		private readonly MemoryStatType type;
		private readonly long before;

		public Measurement(MemoryStatType type)
		{
			this.type = type;
			before = GC.GetTotalMemory(false);
		}

		public void Dispose()
		{
			RecordMemory(type, GC.GetTotalMemory(false) - before);
		}
	}
}
