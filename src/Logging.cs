/*
 * Routes program messages by type through one static path. Each public Trace and Assert overload
 * adds the current time of day and passes the message to the private Trace. That method checks the
 * enable flag and the show flag for the message type. Hidden messages go only to the external
 * ILogger given to Initialize. Shown messages go to the output chosen by LogDestination, to the
 * two events, and to a text file when SaveToFile is on. All settings and the file writer are
 * static state that every caller shares.
 */
namespace BraroTec.Peldarel.CommonImaging
{
  using System;
  using System.Diagnostics;
  using System.IO;
  using BraroTec.ProcessingService.Common.Logging;

  public static class Logging
  {
    /// <summary>
    /// Set by Initialize. It receives only the messages whose type is switched off and is used
    /// without a null check, so Initialize must run before any such message arrives.
    /// </summary>
    private static ILogger logger;

    public enum Component
    {
      None = 0,
      Framework,
      Display,
      ArtImage,
      ArtImageIO,
      ArtIPL,
      UserSingleComponent,
      Multifocus,
      DualExposure,
      MultiEnergy,
      XtConnection,
    }

    public enum LoggingDestination
    {
      None = 0,
      Console,
      Trace,
    }

    public enum Type
    {
      Error = 0,
      Warning,
      Info,
      DetailedInfo,
      UserMessage,
      Application,
    }

    public class LogEventArgs : EventArgs
    {
      /// <summary>
      /// The only constructor sets every field, so these initial values are always replaced.
      /// </summary>
      public TimeSpan time = DateTime.Now.TimeOfDay;
      public Type messageType = Type.Info;
      public Component source;
      public string subsystem = "";
      public string message = "";

      public LogEventArgs(TimeSpan span, Component src, Type type, string subsystem, string message)
      {
        this.time = span;
        this.messageType = type;
        this.source = src;
        this.subsystem = subsystem;
        this.message = message;
      }
    }

    public delegate void ChangedLogEventHandler(object sender, LogEventArgs e);

    public static event ChangedLogEventHandler OnLogAdded;
    public static event ChangedLogEventHandler OnUserMessage;

    public static void Initialize(ILogger externalLogger)
    {
      logger = externalLogger;
    }

    public static LoggingDestination LogDestination
    {
      get
      {
        return _LoggingDestination;
      }

      set
      {
        _LoggingDestination = value;
      }
    }

    private static LoggingDestination _LoggingDestination = LoggingDestination.None;

    public static bool SaveToFile
    {
      get
      {
        return _SaveToFile;
      }

      set
      {
        _SaveToFile = value;
      }
    }

    private static bool _SaveToFile = false;

    public static string LogFileName
    {
      get
      {
        return _LogFileName;
      }

      set
      {
        _LogFileName = value;
      }
    }

    private static string _LogFileName = "";
    private static TextWriter _writer = null;

    public static bool enable = true;
    public static bool showErrors = true;
    public static bool showWarning = true;
    public static bool showInfo = true;
    public static bool showDetailed = false;
    public static bool showUserMessages = true;

    public static void Trace(Type messageType, string subsystem, string message)
    {
      Trace(DateTime.Now.TimeOfDay, Component.None, messageType, subsystem, message);
    }

    public static void Trace(Component src, Type messageType, string subsystem, string message)
    {
      Trace(DateTime.Now.TimeOfDay, src, messageType, subsystem, message);
    }

    public static void Trace(string subsystem, string message)
    {
      Trace(DateTime.Now.TimeOfDay, Component.None, Type.Info, subsystem, message);
    }

    public static void Trace(string message)
    {
      Trace(DateTime.Now.TimeOfDay, Component.None, Type.Info, "", message);
    }

    public static void Assert(bool condition, string message)
    {
      if (condition)
      {
        return;
      }

      Assert(message);
    }

    /// <summary>
    /// Logs the message as an Error under the subsystem "ASSERT", then always fails Trace.Assert,
    /// handing the message and a stack trace with file details to the trace listeners.
    /// </summary>
    public static void Assert(string message)
    {
      Trace(DateTime.Now.TimeOfDay, Component.None, Type.Error, "ASSERT", message);
      var stackTrace = new System.Diagnostics.StackTrace(fNeedFileInfo: true);
      System.Diagnostics.Trace.Assert(false, message, stackTrace.ToString());
    }

    private static string FormatLogMessage(Component src, Type messageType, string subsystem, string message)
    {
      return string.Format("{0} - {1} - {2} - {3}", src, messageType, subsystem, message);
    }

    /// <summary>
    /// A disabled logger drops every message. A message type whose show flag is off goes only to
    /// the external logger; DetailedInfo and UserMessage are sent there as Info. Only shown
    /// messages reach the outputs, the events and the file.
    /// </summary>
    private static void Trace(TimeSpan span, Component src, Type messageType, string subsystem, string message)
    {
      if (!enable) return;

      var msg = FormatLogMessage(src, messageType, subsystem, message);

      if (messageType == Type.Error && !showErrors)
      {
        logger.Error(msg);
        return;
      }

      if (messageType == Type.Warning && !showWarning)
      {
        logger.Warning(msg);
        return;
      }

      if (messageType == Type.Info && !showInfo)
      {
        logger.Info(msg);
        return;
      }

      if (messageType == Type.DetailedInfo && !showDetailed)
      {
        logger.Info(msg);
        return;
      }

      if (messageType == Type.UserMessage && !showUserMessages)
      {
        logger.Info(msg);
        return;
      }

      // None, the default, writes to neither output, but the events and the file writing below
      // still run.
      switch (_LoggingDestination)
      {
        case LoggingDestination.Console:
          Console.WriteLine(messageType + ";\t" + subsystem + ";\t" + message);
          break;

        case LoggingDestination.Trace:
          System.Diagnostics.Trace.WriteLine(messageType + ";\t" + subsystem + ";\t" + message);
          break;
      }

      // Both events are raised with a null sender, and a user message raises both, each with its
      // own argument object.
      if (OnLogAdded != null)
        OnLogAdded(null, new LogEventArgs(span, src, messageType, subsystem, message));

      if (OnUserMessage != null && messageType == Type.UserMessage)
        OnUserMessage(null, new LogEventArgs(span, src, messageType, subsystem, message));

      if (_SaveToFile)
      {
        // The writer opens on first use. If no file name is set, InitSaveToFile builds one and
        // opens it; otherwise the stored name is opened for appending.
        if (_writer == null)
        {
          if (_LogFileName == "")
            InitSaveToFile();

          if (_writer == null)
            _writer = new StreamWriter(_LogFileName, append: true);
        }

        string curtime = FormatingHelper.GetCurrentDateTimeString();
        string messageTypeStr = messageType.ToString();
        // Types and subsystems shorter than nine characters get two tabs and longer ones get one,
        // which keeps the columns lined up.
        if (messageTypeStr.Length < 9)
        {
          messageTypeStr = messageTypeStr + "\t\t";
        }
        else
        {
          messageTypeStr = messageTypeStr + "\t";
        }

        string subsystemStr = subsystem;

        if (subsystemStr.Length < 9)
        {
          subsystemStr = subsystemStr + "\t\t";
        }
        else
        {
          subsystemStr = subsystemStr + "\t";
        }

        _writer.WriteLine(curtime + " " + messageTypeStr + subsystemStr + message);
        // Flushing after every line keeps the file complete up to the last message, even if the
        // writer is never closed.
        _writer.Flush();
      }
    }

    public static void InitSaveToFile()
    {
      // Names the file after the file-safe timestamp, inside the Logs folder under the runtime
      // root, and stores the name in LogFileName.
      _LogFileName = ArtGlobalConfiguration.RuntimeRootDirectory + "\\Logs\\Debug_" + FormatingHelper.GetCurrentDateTimeFileString() + ".txt";
      InitSaveToFile(_LogFileName);
    }

    public static void InitSaveToFile(string filename)
    {
      // Any open writer is closed first so that only one file is open at a time. Setting
      // SaveToFile through the property turns file output on for later Trace calls.
      StopSaveToFile();
      _writer = new StreamWriter(filename, append: true);
      SaveToFile = true;
    }

    public static void StopSaveToFile()
    {
      SaveToFile = false;

      if (_writer != null)
      {
        _writer.Close();
        _writer = null;
      }
    }
  }
}
