/// <summary>
/// Which allocator an unmanaged block came from, so it is freed with the matching function.
/// </summary>
enum MemoryKind
{
	HGlobal,
	CoTaskMem
}
