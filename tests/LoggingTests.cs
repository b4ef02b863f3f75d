/*
 * Tests the static Logging class: where Trace writes each message for each destination, which
 * types reach the caller's ILogger, the OnLogAdded and OnUserMessage events, Assert, and saving to
 * a log file. Logging's state is shared by every test, so the constructor initializes it with a
 * fresh recording logger and subscribes to both events, and Dispose unsubscribes and resets
 * destination, show flags and file saving. xUnit builds a new instance for each test, so each
 * starts with empty records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BraroTec.Peldarel.CommonImaging;
using BraroTec.ProcessingService.Common.Logging;
using Xunit;

public class LoggingTests : IDisposable
{
    private readonly RecordingLogger logger = new RecordingLogger();
    /// <summary>
    /// Each raised event, as text, in the order Logging raised them.
    /// </summary>
    private readonly List<string> events = new List<string>();
    private readonly Logging.ChangedLogEventHandler onLog;
    private readonly Logging.ChangedLogEventHandler onUser;

    public LoggingTests()
    {
        Logging.Initialize(logger);
        onLog = (sender, e) => events.Add("log " + e.source + " " + e.messageType + " " + e.subsystem + " " + e.message);
        onUser = (sender, e) => events.Add("user " + e.message);
        Logging.OnLogAdded += onLog;
        Logging.OnUserMessage += onUser;
    }

    public void Dispose()
    {
        Logging.OnLogAdded -= onLog;
        Logging.OnUserMessage -= onUser;
        Logging.LogDestination = Logging.LoggingDestination.None;
        Logging.showInfo = true;
        Logging.showWarning = true;
        Logging.StopSaveToFile();
        Logging.LogFileName = "";
    }

    [Fact]
    public void TraceGoesToConsoleAndEvents()
    {
        var console = new StringWriter();
        TextWriter previous = Console.Out;
        // Console output is captured and restored in finally, so a failing Trace cannot leave
        // later output redirected.
        Console.SetOut(console);
        try
        {
            Logging.LogDestination = Logging.LoggingDestination.Console;
            Logging.Trace(Logging.Type.Warning, "Camera", "too dark");
            Logging.Trace(Logging.Component.Display, Logging.Type.UserMessage, "View", "saved");
            Logging.Trace("plain");
        }
        finally
        {
            Console.SetOut(previous);
        }

        // Console lines read Type;\tsubsystem;\tmessage, and Trace with only a message gives Info
        // with an empty subsystem. Carriage returns are removed so the check holds under either
        // newline convention.
        Assert.Equal("Warning;\tCamera;\ttoo dark\nUserMessage;\tView;\tsaved\nInfo;\t;\tplain\n", console.ToString().Replace("\r", ""));
        // A UserMessage raises OnLogAdded and then OnUserMessage; the source is None unless a
        // Component is passed.
        Assert.Equal(new[] { "log None Warning Camera too dark", "log Display UserMessage View saved", "user saved", "log None Info  plain" }, events);
        // Types Logging shows itself never reach the caller's logger.
        Assert.Empty(logger.Messages);
    }

    [Fact]
    public void TraceDestinationWritesToTraceListeners()
    {
        var listener = new RecordingListener();
        System.Diagnostics.Trace.Listeners.Add(listener);
        try
        {
            Logging.LogDestination = Logging.LoggingDestination.Trace;
            Logging.Trace("Stage", "moved");
        }
        finally
        {
            System.Diagnostics.Trace.Listeners.Remove(listener);
        }

        // The Trace destination makes one WriteLine per message in the console's form;
        // RecordingListener ignores Write, so only WriteLine calls are counted.
        Assert.Equal(new[] { "Info;\tStage;\tmoved" }, listener.Lines);
    }

    [Fact]
    public void HiddenTypesGoOnlyToTheCallersLogger()
    {
        Logging.showInfo = false;
        Logging.showWarning = false;
        Logging.Trace(Logging.Type.Info, "Stage", "moved");
        Logging.Trace(Logging.Type.Warning, "Stage", "slow");
        Logging.Trace(Logging.Type.Error, "Stage", "stuck");

        // With both show flags off, Info and Warning go only to the logger, as source - type -
        // subsystem - message, and raise no event; Error still raises its event and skips the
        // logger.
        Assert.Equal(new[] { "Info None - Info - Stage - moved", "Warning None - Warning - Stage - slow" }, logger.Messages);
        Assert.Equal(new[] { "log None Error Stage stuck" }, events);
    }

    [Fact]
    public void AssertTracesAndFailsOnlyOnFalse()
    {
        var listener = new RecordingListener();
        System.Diagnostics.Trace.Listeners.Add(listener);
        try
        {
            Logging.Assert(true, "fine");
            Logging.Assert(false, "broken");
        }
        finally
        {
            System.Diagnostics.Trace.Listeners.Remove(listener);
        }

        // A false condition is logged as an Error with subsystem ASSERT and then passed to
        // Trace.Fail; a true one does neither.
        Assert.Equal(new[] { "log None Error ASSERT broken" }, events);
        Assert.Equal(new[] { "Fail broken" }, listener.Lines);
    }

    [Fact]
    public void SaveToFileAppendsEveryMessageToTheNamedFile()
    {
        string file = Path.GetTempFileName();
        Logging.LogFileName = file;
        Logging.SaveToFile = true;
        Logging.Trace("Stage", "first");
        Logging.Trace(Logging.Type.Error, "Acquisition", "second");
        Logging.StopSaveToFile();
        Logging.Trace("Stage", "not saved");

        string[] lines = File.ReadAllLines(file);
        File.Delete(file);
        // StopSaveToFile also clears SaveToFile, and the message after it is not written.
        Assert.False(Logging.SaveToFile);
        Assert.Equal(2, lines.Length);
        Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d:\d\d:\d\d Info\t\tStage\t\tfirst$", lines[0]);
        // Each saved line is a timestamp, the type, then the tab-separated subsystem and message;
        // two tabs follow Stage but only one follows Acquisition.
        Assert.EndsWith(" Error\t\tAcquisition\tsecond", lines[1]);
    }

    [Fact]
    public void InitSaveToFileKeepsSavingToTheNewFile()
    {
        string file = Path.GetTempFileName();
        // InitSaveToFile names the file and starts saving in one call.
        Logging.InitSaveToFile(file);
        Logging.Trace("Stage", "first");
        Logging.Trace("Stage", "second");
        Logging.StopSaveToFile();

        string[] lines = File.ReadAllLines(file);
        File.Delete(file);
        Assert.Equal(2, lines.Length);
        Assert.EndsWith("\tsecond", lines[1]);
    }

    [Fact]
    public void SaveToFileWithNoNameSavesEveryMessageUnderLogs()
    {
        // With no LogFileName the file goes under Logs beneath RuntimeRootDirectory, which needs
        // an entry assembly, hence the separate domain.
        var lines = (string[])EntryDomain.Run(SaveWithNoName);

        Assert.Equal(2, lines.Length);
        Assert.EndsWith("\tfirst", lines[0]);
        Assert.EndsWith("\tsecond", lines[1]);
    }

    private static void SaveWithNoName()
    {
        Directory.CreateDirectory(Path.Combine(ArtGlobalConfiguration.RuntimeRootDirectory, "Logs"));
        Logging.SaveToFile = true;
        Logging.Trace("Stage", "first");
        Logging.Trace("Stage", "second");
        Logging.StopSaveToFile();

        // LogFileName afterwards holds the generated name; backslashes become '/' so
        // Path.GetFileName finds the name under either separator convention.
        string file = Path.Combine(ArtGlobalConfiguration.RuntimeRootDirectory, "Logs", Path.GetFileName(Logging.LogFileName.Replace('\\', '/')));
        AppDomain.CurrentDomain.SetData("result", File.ReadAllLines(file));
        File.Delete(file);
    }

    private class RecordingLogger : ILogger
    {
        public readonly List<string> Messages = new List<string>();

        public void Error(string message) { Messages.Add("Error " + message); }

        public void Warning(string message) { Messages.Add("Warning " + message); }

        public void Info(string message) { Messages.Add("Info " + message); }
    }

    private class RecordingListener : TraceListener
    {
        public readonly List<string> Lines = new List<string>();

        public override void Write(string message) { }

        public override void WriteLine(string message) { Lines.Add(message); }

        public override void Fail(string message, string detailMessage) { Lines.Add("Fail " + message); }
    }
}
