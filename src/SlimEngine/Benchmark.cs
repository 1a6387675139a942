namespace SlimEngine
{
    /// <summary>
    /// A named time measurement over a number of repetitions; subclasses decide where the result
    /// is written.
    /// </summary>
    public abstract class Benchmark
    {
        protected readonly string name;
        protected readonly int nrRepetitions;

        protected Benchmark(string name, int nrRepetitions)
        {
            this.name = name;
            this.nrRepetitions = nrRepetitions;
        }

        public abstract void OutputResult(string msg);
    }
}
