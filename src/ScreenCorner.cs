/// <summary>
/// Names two bottom screen corners, with left as zero and right as one.
/// </summary>
internal enum ScreenCorner
{
	LeftBottom = 0,
	RightBottom = 1,
}
