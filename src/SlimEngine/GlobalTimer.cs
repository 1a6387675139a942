using System.Runtime.InteropServices;

namespace SlimEngine {
	/// <summary>
	/// This timer has a higher precision and is positive. Thus it may sleep
	/// very shortly (much shorter than 1ms) and then return the same timestamp.
	/// In the viewer application use only for at most twice per frame.
	/// </summary>
	public class GlobalTimer : ITimer {
		[DllImport("kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);

		private long frequency;
		private double timecorrectionfactor;
		private double frameTimestamp;
		private double lastFrameTimestamp;
		private double globalStartTime;
		private double frameTime;

		public GlobalTimer() {
			if (!QueryPerformanceFrequency(out frequency))
				throw new System.InvalidOperationException("Can not query performance counter frequency.");

			// Multiplying counter ticks by this factor gives seconds, not milliseconds. For
			// example, 3,000,000 ticks at a 10 MHz frequency is 0.3 s.
			timecorrectionfactor = 1.0 / frequency;
			long currentTimerCount;
			QueryPerformanceCounter(out currentTimerCount);
			frameTimestamp = currentTimerCount * timecorrectionfactor;
			globalStartTime = frameTimestamp;
			lastFrameTimestamp = frameTimestamp;
			frameTime = 0.0;
		}

		private double CounterToMilliseconds(long countervalue) {
			return countervalue * timecorrectionfactor;
		}

		#region ITimer Members

		/// <summary>
		/// Discrete advances are ignored, because elapsed time always comes from the performance
		/// counter in Frame.
		/// </summary>
		public void Advance(double time) {
			// ignore discrete time advance - override elapsed time
		}

		/// <summary>
		/// Frame time is the wall-clock gap since the previous Frame call. The first call measures
		/// from construction.
		/// </summary>
		public void Frame() {
			long currentTimerCount;
			QueryPerformanceCounter(out currentTimerCount);
			frameTimestamp = currentTimerCount * timecorrectionfactor;
			frameTime = (frameTimestamp - lastFrameTimestamp) * Speed;
			lastFrameTimestamp = frameTimestamp;
		}

		public double FrameTime {
			// results normalized to Speed=1.0
			get { return frameTime; }
		}

		public double CurrentTimeExact {
			get {
				// normalized time series ignoring the update intervals, so this
				// results are not consistent/deterministic to other timestamps
				// in time slices of non zero time.
				long currentTimerCount;
				QueryPerformanceCounter(out currentTimerCount);
				// The value passes through float, so precision drops as the run gets longer. For
				// example, after about 4.6 hours, steps are roughly 1 ms.
				float normalizedTimestamp = (float)((currentTimerCount * timecorrectionfactor) - globalStartTime);
				return normalizedTimestamp;
			}
		}

		public double FrameTimestamp {
			[System.Diagnostics.DebuggerStepThrough]
			get { return (float)(frameTimestamp - globalStartTime); }
		}

		public Timer CreateChild(double timeSpeed, double startTime) {
			// The child's start offset is measured against the current exact time, not against the
			// frame timestamp.
			return new Timer(this, CurrentTimeExact - startTime, timeSpeed);
		}

		ITimer ITimer.CreateChild(double timeSpeed, double startTime) {
			return this.CreateChild(timeSpeed, startTime);
		}

		public ITimer CreateChild() {
			// speed=1 and reference to this timer as parent
			return this.CreateChild(1, 0);
		}

		public float Speed {
			get { return 1.0f; }
		}

		public double ExactFrameTime {
			get { return frameTime; }
		}

		#endregion


	}
}
