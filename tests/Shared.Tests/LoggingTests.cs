/*
 * Tests the shared logger: an exception logged on LoggerSingleton and exported as an XML file,
 * capacity trimming with observer notifications, an observer leaving during a notification, and
 * caller logging. xUnit creates one instance per test, so each test gets its own temp directory,
 * made in the constructor and removed in Dispose. LoggerSingleton is shared across the process, so
 * the export test reads its counts from the singleton and checks only the last exported entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.IO;
using Xunit;

namespace Telmelia.BIM.Shared.Tests;

public sealed class LoggingTests : IDisposable
{
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "SharedTests-" + Guid.NewGuid().ToString("N"));

    public LoggingTests() => Directory.CreateDirectory(_directory);

    public void Dispose() => Directory.Delete(_directory, true);

    [Fact]
    public void CrashLogIsExportedToTheErrorOutFile()
    {
        // What the programs do when a job fails: log the exception on the shared logger, then
        // export the logger to the ErrorOut file.
        var exception = Record(() => throw new InvalidOperationException("outer", new IOException("inner")));
        LogEntry entry = LoggerSingleton.Instance.AddException(exception);

        string errorOut = Path.Combine(_directory, "error.xml");
        // The filler is longer than the export, so any leftover old bytes would make
        // XDocument.Load fail.
        File.WriteAllText(errorOut, new string('x', 100000));
        LoggerExporter.ExportToFile(errorOut, LoggerSingleton.Instance);

        // The old, longer content is replaced, so the file is a complete XML document.
        XElement logger = XDocument.Load(errorOut).Root!;
        Assert.Equal("Logger", logger.Name.LocalName);
        Assert.Equal(LoggerSingleton.Instance.Name, (string)logger.Attribute("Name"));
        Assert.Equal(LoggerSingleton.Instance.LogEntryCount, (int)logger.Attribute("Count"));
        Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().Id, (int)logger.Element("Process")!.Attribute("Id"));

        // Last is used because other tests in the process may already have logged entries on the
        // singleton.
        XElement written = logger.Element("LogEntries")!.Elements("LogEntry").Last();
        Assert.Equal("Exception", (string)written.Element("Priority"));
        string message = (string)written.Element("Message");
        // XML parsing turns "\r\n" into "\n", so both sides are normalised before comparing.
        Assert.Equal(entry.Message.Replace("\r\n", "\n"), message.Replace("\r\n", "\n"));
        Assert.Contains("InvalidOperationException:", message);
        Assert.Contains("IOException:", message);
        // The outer exception is written before its inner one.
        Assert.True(message.IndexOf("outer", StringComparison.Ordinal) < message.IndexOf("inner", StringComparison.Ordinal));
        Assert.Contains(nameof(CrashLogIsExportedToTheErrorOutFile), message);
    }

    [Fact]
    public void LoggerKeepsTheNewestEntriesAndTellsObservers()
    {
        // Trace with capacity 2: "first" is added, the subscriber gets the current list, "second"
        // and an empty message (from null) follow, and the third entry pushes out "first" after
        // the Added event; "after unsubscribe" then pushes out "second" unseen.
        var logger = new Logger("test") { Capacity = 2 };
        logger.AddMessage("first");
        var observer = new Observer();
        using (logger.Subscribe(observer))
        {
            logger.AddMessage("second", LoggerPriority.Special);
            logger.AddMessage(null);
        }

        logger.AddMessage("after unsubscribe");

        Assert.Equal(new[] { "", "after unsubscribe" }, logger.Select(entry => entry.Message));
        Assert.Equal(new[] { "Subscribed:first", "Added:second", "Added:", "Removed:first" }, observer.Events);

        // Lowering the capacity drops the oldest entries at once.
        logger.Capacity = 1;
        Assert.Equal("after unsubscribe", logger.LogEntries.Single().Message);
    }

    [Fact]
    public void ObserverLeavingWhenNotifiedDoesNotStopTheOthers()
    {
        // The leaving observer subscribes first, so it is notified first and disposes its own
        // subscription while the logger is still notifying.
        var logger = new Logger("test");
        var leaving = new LeavingObserver();
        leaving.Subscription = logger.Subscribe(leaving);
        var observer = new Observer();
        using (logger.Subscribe(observer))
        {
            logger.AddMessage("first");
            logger.AddMessage("second");
        }

        // Only one Added reaches the leaving observer; the other observer still gets both, and its
        // Subscribed event is empty because the logger had no entries yet.
        Assert.Equal(1, leaving.Added);
        Assert.Equal(new[] { "Subscribed:", "Added:first", "Added:second" }, observer.Events);
    }

    [Fact]
    public void CallerIsLoggedWithItsMode()
    {
        var logger = new Logger("test");

        // The entry's message names the calling member and its source file, so the call must come
        // straight from the test method.
        string message = logger.AddCaller(CallerLogMode.Entering).Message;

        Assert.Contains("Caller logging (Entering)", message);
        Assert.Contains("Member name: " + nameof(CallerIsLoggedWithItsMode), message);
        Assert.Contains(nameof(LoggingTests) + ".cs", message);
    }

    /// <summary>
    /// Throwing, rather than only constructing, gives the exception a stack trace; an action that
    /// does not throw fails the test.
    /// </summary>
    private static Exception Record(Action action)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            return exception;
        }

        throw new InvalidOperationException("No exception.");
    }

    /// <summary>
    /// Records each notification as "Kind:message"; a Subscribed event lists the logger's current
    /// entries joined by commas.
    /// </summary>
    private sealed class Observer : IObserver<LogArgument>
    {
        public List<string> Events { get; } = new();

        public void OnNext(LogArgument value) => Events.Add(value switch
        {
            SubscribedLogArgument subscribed => "Subscribed:" + string.Join(",", subscribed.Logger.Select(entry => entry.Message)),
            AddedLogArgument added => "Added:" + added.AddedLogEntry.Message,
            RemovedLogArgument removed => "Removed:" + removed.RemovedLogEntry.Message,
            _ => "?"
        });

        public void OnError(Exception error) { }

        public void OnCompleted() { }
    }

    private sealed class LeavingObserver : IObserver<LogArgument>
    {
        public IDisposable? Subscription { get; set; }

        public int Added { get; private set; }

        public void OnNext(LogArgument value)
        {
            // The Subscribed notification arrives during Subscribe, before Subscription is
            // assigned, so only Added events may dispose it.
            if (value is not AddedLogArgument) return;

            Added++;
            Subscription!.Dispose();
        }

        public void OnError(Exception error) { }

        public void OnCompleted() { }
    }
}
