/*
 * Holds the editable settings for generating terrain (size, octave count, frequency, height,
 * persistence). Every setter raises Changed, even when the value is unchanged, so listeners can
 * regenerate.
 */
namespace ZalraLix.Graphics.Terrain
{
	using System.ComponentModel;
	using System.Drawing.Design;
	using System;
	using System.Xml.Serialization;

	public class TerrainGenParams
	{
		public event System.Action Changed;

		public TerrainGenParams()
		{
		}

		float _powerTwoSize = 10;

		[DisplayName("Size")]
		public float PowerTwoSize
		{
			get { return this._powerTwoSize; }
			set { this._powerTwoSize = value; OnChanged(); }
		}

		[XmlIgnore]
		public int SizeInPatches
		{
			get
			{
				// Size is stored as a power of two: the default 10 gives 1024 patches, and 10.5
				// gives 1448.15, which the cast cuts to 1448.
				return (int)Math.Pow(2, this.PowerTwoSize);
			}
		}

		int _octaves = 3;

		public int Octaves
		{
			get { return this._octaves; }
			set { this._octaves = value; OnChanged(); }
		}

		float _frequency = 1f;

		[DisplayName("Ruggedness")]
		public float Frequency
		{
			get { return this._frequency; }
			set { this._frequency = value; OnChanged(); }
		}

		float _height = 120;

		[DisplayName("Mountain Height")]
		public float Height
		{
			get { return this._height; }
			set { this._height = value; OnChanged(); }
		}

		float _persistence = 0.65f;

		[DisplayName("Mountain Shape")]
		public float Persistence
		{
			get
			{
				return this._persistence;
			}
			set
			{
				this._persistence = value;
				OnChanged();
			}
		}

		protected void OnChanged()
		{
			this.Changed.Fire();
		}
	}
}
