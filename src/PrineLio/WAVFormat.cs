/*
 * A value type describing a WAV stream's channel count, sample rate in hertz and bits per sample,
 * compared field by field.
 */
namespace PrineLio
{
	/// <summary>
	/// Channel count, sample rate and sample size of a WAV file
	/// </summary>
	public struct WAVFormat
	{
		private byte numChannels;
		private int sampleRateHz;
		private short bitsPerSample;

		public WAVFormat(byte pNumChannels, int pSampleRateHz, short pBitsPerSample)
		{
			numChannels = pNumChannels;
			sampleRateHz = pSampleRateHz;
			bitsPerSample = pBitsPerSample;
		}

		public static bool operator ==(WAVFormat pWAVFormat1, WAVFormat pWAVFormat2)
		{
			return pWAVFormat1.numChannels == pWAVFormat2.numChannels
				&& pWAVFormat1.sampleRateHz == pWAVFormat2.sampleRateHz
				&& pWAVFormat1.bitsPerSample == pWAVFormat2.bitsPerSample;
		}

		public static bool operator !=(WAVFormat pWAVFormat1, WAVFormat pWAVFormat2)
		{
			// This is the exact negation of ==, so two formats differ as soon as any one of the
			// three fields differs.
			return pWAVFormat1.numChannels != pWAVFormat2.numChannels
				|| pWAVFormat1.sampleRateHz != pWAVFormat2.sampleRateHz
				|| pWAVFormat1.bitsPerSample != pWAVFormat2.bitsPerSample;
		}

		public override bool Equals(object obj)
		{
			// Null or a value of any other type is unequal; otherwise the boxed value is unpacked
			// and compared with ==.
			if (obj == null || GetType() != obj.GetType())
				return false;

			WAVFormat other = (WAVFormat)obj;
			return this == other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public byte NumChannels
		{
			get { return numChannels; }
			// The setters change the struct in place, so changing a copy leaves the original
			// untouched.
			set { numChannels = value; }
		}

		public bool IsStereo
		{
			// Only exactly two channels count as stereo, so 1 or 6 channels give false.
			get { return numChannels == 2; }
		}

		public int SampleRateHz
		{
			get { return sampleRateHz; }
			set { sampleRateHz = value; }
		}

		public short BitsPerSample
		{
			get { return bitsPerSample; }
			set { bitsPerSample = value; }
		}
	}
}
