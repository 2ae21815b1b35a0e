/*
 * Runs a caller-supplied action a given number of times, timing each run with its own stopwatch.
 * It logs one report listing every run and the totals, and returns the elapsed times in run order.
 */
using Telmelia.BIM.Shared.Logging;

using System.Diagnostics;
using System.Text;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

public sealed class BenchmarkController
{
    private readonly Logger _logger;

    public BenchmarkController()
        : this(LoggerSingleton.Instance)
    {
    }

    public BenchmarkController(Logger logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public IReadOnlyList<TimeSpan> Run(int amount, Action action)
    {
        // A positive count also guarantees the Average calls below never see an empty sequence,
        // which would throw.
        if (amount <= 0)
            throw new ArgumentOutOfRangeException(nameof(amount));

        if (action == null)
            throw new ArgumentNullException(nameof(action));

        var stringBuilder = new StringBuilder();
        stringBuilder.Append($"{Environment.NewLine}Benchmark Rendering {amount}x" + Environment.NewLine);

        var list = new List<TimeSpan>();

        for (var i = 0; i < amount; i++)
        {
            var stopwatch = Stopwatch.StartNew();
            action.Invoke();
            stopwatch.Stop();

            list.Add(stopwatch.Elapsed);
            stringBuilder.Append(
                $" - Benchmark sub {i + 1} " + Environment.NewLine +
                $"   - Milliseconds: {stopwatch.ElapsedMilliseconds}" + Environment.NewLine +
                $"   - Ticks: {stopwatch.Elapsed.Ticks}" + Environment.NewLine);
        }

        // Each run is cut to whole milliseconds before summing, so runs of 1.9 ms and 2.9 ms give
        // a sum of 3 and an average of 1 (1.5 cut to a long). The tick figures keep full
        // resolution.
        var millisecondSum = list
            .Select(elapsed => (long)elapsed.TotalMilliseconds)
            .Sum();

        var millisecondAverage = (long)list
            .Select(elapsed => (long)elapsed.TotalMilliseconds)
            .Average();

        var ticksSum = list
            .Select(elapsed => elapsed.Ticks)
            .Sum();

        var ticksAverage = (long)list
            .Select(elapsed => elapsed.Ticks)
            .Average();

        stringBuilder.Append(
            " - Benchmark total" + Environment.NewLine +
            $"   - Milliseconds (Sum): {millisecondSum}" + Environment.NewLine +
            $"   - Milliseconds (Average): {millisecondAverage}" + Environment.NewLine +
            $"   - Ticks (Sum): {ticksSum}" + Environment.NewLine +
            $"   - Ticks (Average): {ticksAverage}" + Environment.NewLine);

        // The report is logged once, after all runs, so building and writing it is never inside a
        // timed section.
        _logger.AddMessage(stringBuilder.ToString());

        return list;
    }
}
