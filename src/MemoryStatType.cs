/// <summary>
/// The memory figures DiagnosticsInfo keeps: texture memory free when the engine was loaded and
/// after the first renderer, and managed memory taken by the thumbnail cache and the effect
/// selector.
/// </summary>
internal enum MemoryStatType
{
	EngineLoading = 0,
	InitialTextureMem = 1,
	ThumbnailCache = 2,
	EffectSelector = 3,
}
