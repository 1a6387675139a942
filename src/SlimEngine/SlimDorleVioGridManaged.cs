/*
 * Specializes the generic grid for 16-bit indices and for vertex values, each overriding CreateNew
 * so the base can build instances of its own subtype.
 */
namespace SlimEngine {
	public class IndexGrid : Grid<ushort,IndexGrid> {
		public IndexGrid(int x, int y)	: base(x, y) {		}

		protected override IndexGrid CreateNew(int x, int y) {
			return new IndexGrid(x, y);
		}
	}

	public class VertexGrid<T> : Grid<T,VertexGrid<T>> 
	where T : struct,IVertexType,IPositionVertex {
		public VertexGrid(T[,] Values) : base(Values) { }
		public VertexGrid(int x, int y) : base(x, y) { }

		public ushort[] GetTriangleListIndices() {
			if (Width * Height > (ushort.MaxValue)) {
				throw new System.InvalidOperationException("Cannot create index grid with Width*Height > ushort.MaxValue (Width = " + Width + ", Height = " + Height + ")");
			}
			ConcreteGrid<ushort> result = new ConcreteGrid<ushort>(Width, Height);
			// Numbers cells column by column, so cell (x,y) gets x*Height+y; with Height 2, cell
			// (1,0) gets 2. The largest number, Width*Height-1, fits a ushort because of the check
			// above.
			ushort count = 0;
			for (int x = 0; x < Width; x++) {
				for (int y = 0; y < Height; y++) {
					result[x, y] = count++;
				}
			}
			return result.GetTriangleList();
		}

		protected override VertexGrid<T> CreateNew(int x, int y) {
			return new VertexGrid<T>(x,y);
		}
	}
}
