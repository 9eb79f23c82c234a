/*
 * Collects client log reports as JSON Lines, one serialized object per message with @message and
 * @fields keys, and ships them to a Logstash server over TCP. ReportLog adds device and session
 * fields and serializes the report. It then queues the bytes in memory under a size cap,
 * overwrites a crash-log file on disk and starts a coroutine. The coroutine runs
 * LogstashLoggerTask on a background thread, which drains the shared queue over one connection
 * with growing pauses; the coroutine retries after errors and deletes the crash-log file once the
 * queue is empty. A crash log left from an earlier run is re-queued when the singleton is created.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/**
* This class sends messages to the Logstash logging service using the JSON Lines
* protocol (http://jsonlines.org/) over TCP.
*
* Optionally, you can specify ServerHostname, and ServerPort.  Normally these defaults will suffice.
*/
public class LogstashLogger : Loggable
{
    /// <summary>
    /// Path relative to the persistent data directory where the latest serialized message is kept,
    /// so it can be re-queued on the next start.
    /// </summary>
    private const String CRASH_LOG_FILE = "crashlog/crashlog.bytes";
    /// <summary>
    /// Guards each read, write and delete of the crash-log file, which the constructor,
    /// WriteMessageToDisk and LoggerTask all touch.
    /// </summary>
    private readonly static object fileLock = new object();
    private static LogstashLogger _instance;
    private string crashlogFile;
    /// <summary>
    /// Non-null while LoggerTask is in its send loop; TrySend checks it to avoid starting a second
    /// coroutine.
    /// </summary>
    private LogstashLoggerTask task;
    public int ServerPort = 9999;
    public string ServerHostname = string.Empty;
    /// <summary>
    /// Serialized messages waiting to be sent, shared by the main thread and the sender thread, so
    /// every access locks the queue itself.
    /// </summary>
    private Queue<byte[]> queuedMessages = new Queue<byte[]>();
    /// <summary>
    /// Static, and once set it is never cleared, so every later report carries it as lastBattleId.
    /// </summary>
    private static string lastBattleId = null;

    public static LogstashLogger Instance
    {
        get
        {
            // First access runs the constructor, which re-queues a crash log left on disk.
            if (_instance == null)
            {
                _instance = new LogstashLogger();
            }

            return _instance;
        }
    }

    public static void SetLastBattleId(string battleId)
    {
        // Null or empty ids are ignored, so the last real battle id is kept rather than cleared.
        if (!string.IsNullOrEmpty(battleId))
        {
            lastBattleId = battleId;
        }
    }

    private LogstashLogger()
    {
        try
        {
            // Overrides the field defaults with fixed endpoint values; TryParse writes the port
            // straight into ServerPort.
            ServerHostname = "clientlog.example";
            int.TryParse("9999", out ServerPort);

            var lockObj = fileLock;
            lock (lockObj)
            {
                // A file here holds a message from an earlier run that may not have been sent; its
                // bytes go back into the queue as one message but are not sent until a later
                // ReportLog calls TrySend.
                var filename = GetCrashLogFilename();
                if (System.IO.File.Exists(filename))
                {
                    var data = System.IO.File.ReadAllBytes(filename);
                    EnqueueMessageBytes(data);
                }
            }
        }
        catch (Exception e)
        {
            // A failure here only loses the old message; construction still completes.
            Console.WriteLine("Failed to reload old crashlog: " + e);
        }
    }

    private static com.torvinex.wolf.config.Globals GetGlobals()
    {
        com.torvinex.wolf.config.Globals globals;
        // Falls back to a default-constructed Globals while game config has not loaded, so the
        // queue cap and throttle settings still have values during early startup.
        if (Config.GameHandle.HasData)
        {
            globals = Config.GameHandle.Data.globals;
        }
        else
        {
            globals = new com.torvinex.wolf.config.Globals();
        }

        return globals;
    }

    public static bool SendOnError = true;

    /**
	* Send JSON data to the logstash server.
    *
    * The message parameter is mapped to Logstash's @message field, and the fields
    * parameter is mapped to the @fields field as a set of key/value pairs - the keys
    * and values must be JSON serializable.
	*
	* @param messageStr A descriptive, user-friendly message.
	*/
    public void SendMessageWithJBLog(String messageStr, Dictionary<string, string> fields = null)
    {
        if (string.IsNullOrEmpty(messageStr))
        {
            messageStr = string.Empty;
        }

        // Three newlines separate the caller's text from the collated log history; a null or empty
        // message leaves only the separator and the logs.
        messageStr += "\n\n\n" + LogCollator.GetInstance().GetCollatedLogs(true);
        ReportLog(messageStr, fields);
    }

    internal bool AnyMessagesToSend()
    {
        lock (queuedMessages)
        {
            return queuedMessages.Count > 0;
        }
    }

    internal byte[] DequeueMessageBytes()
    {
        lock (queuedMessages)
        {
            // Returning null when empty is what tells LogstashLoggerTask.Run to stop its loop.
            if (queuedMessages.Count > 0)
            {
                return queuedMessages.Dequeue();
            }
            else
            {
                return null;
            }
        }
    }

    internal void EnqueueMessageBytes(byte[] data)
    {
        bool didEnqueue;
        long size = 0;
        lock (queuedMessages)
        {
            // Total size is recomputed from every queued message on each call, then the new
            // message is added.
            foreach (var messagesData in queuedMessages)
            {
                if (messagesData != null)
                {
                    size += messagesData.LongLength;
                }
            }
            size += data.LongLength;

            // Strict cap: with a 64 KB limit (65536 bytes), 60000 queued plus a 6000-byte message
            // gives 66000, so the new message is dropped and the queued ones are kept.
            didEnqueue = size < GetGlobals().logstashMaximumQueueSizeKB * 1024;
            if (didEnqueue)
            {
                queuedMessages.Enqueue(data);
            }
        }
        // A dropped message is lost, including one re-queued by a failed send; only this console
        // line records it.
        if (!didEnqueue)
        {
            Console.Error.WriteLine("LogstashLogger: Dropping " + data.LongLength + " bytes message because too much (" + size +
                                  " bytes) would be queued");
        }
    }

    public void ReportLog(String message, Dictionary<string, string> fields)
    {
        // A caller's dictionary is modified in place; a null one is replaced so AddStandardFields
        // always has a target.
        if (fields == null)
        {
            fields = new Dictionary<string, string>();
        }
        // Standard fields are written with the indexer, so they overwrite caller entries with the
        // same keys.
        AddStandardFields(fields);

        var data = ConvertMessageToBytes(message, fields);
        // Null means serialization failed: the message is neither queued nor saved, but TrySend
        // still runs for anything already queued.
        if (data != null)
        {
            EnqueueMessageBytes(data);
            // WriteAllBytes replaces the file, so it holds only the latest message, which the
            // constructor re-queues on the next start unless LoggerTask deleted it.
            WriteMessageToDisk(data);
        }

        TrySend();
    }

    private string GetCrashLogFilename()
    {
        
        if (crashlogFile == null)
        {
            // Computed once and cached; the directory is created on that first call so later
            // writes have a parent folder.
            crashlogFile = System.IO.Path.Combine(Application.persistentDataPath, CRASH_LOG_FILE);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(crashlogFile));
        }
        return crashlogFile;
    }

    private static byte[] ConvertMessageToBytes(String messageStr, Dictionary<string, string> fields)
    {
        byte[] data = null;
        try
        {
            var message = new Dictionary<string, object>();
            message.Add("@message", messageStr);
            message.Add("@fields", fields);
            string messageJson = JsonWriter.Serialize(message);
            // The trailing newline ends one JSON Lines record, which is how the server splits
            // messages on the stream.
            data = System.Text.Encoding.UTF8.GetBytes(messageJson + '\n');
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Failed to serialize log message: " + e);
        }

        return data;
    }

    internal void WriteMessageToDisk(byte[] bytes)
    {
        try
        {
            var lockObj = fileLock;
            lock (lockObj)
            {
                var filename = GetCrashLogFilename();
                System.IO.File.WriteAllBytes(filename, bytes);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Failed to save crashlog: " + e);
        }
    }

    private void TrySend()
    {
        // Only one send loop runs at a time; a report made while it runs is still sent, because
        // the loop continues while the queue is non-empty.
        if (task == null)
        {
            Session.Instance.StartCoroutine(LoggerTask());
        }
    }

    /// <summary>
    /// Runs on the main thread: each pass starts a fresh LogstashLoggerTask on its own thread and
    /// polls it every quarter second without blocking frames, repeating while messages remain.
    /// </summary>
    private IEnumerator LoggerTask()
    {
        var globals = GetGlobals();
        while (AnyMessagesToSend())
        {
            // A new task per pass resets the throttle to its initial interval and starts with an
            // empty ErrorMessage.
            task = new LogstashLoggerTask(ServerHostname, ServerPort,
                globals.logstashMessageThrottleInitial, globals.logstashMessageThrottleMultiple, this);
            var thread = new Thread(task.Run);
            thread.Start();
            while (thread.IsAlive)
            {
                yield return new WaitForSeconds(0.25f);
            }

            // Run has re-queued any half-sent message, so waiting logstashSendErrorWaitTime and
            // looping retries it on a new connection.
            if (!String.IsNullOrEmpty(task.ErrorMessage))
            {
                Logger.WarnCh("net", task.ErrorMessage);
                yield return new WaitForSeconds(globals.logstashSendErrorWaitTime);
            }
        }
        // Everything queued has been handed to the server, so the saved report is no longer needed.
        try
        {
            // The queue is rechecked under fileLock: a report that arrives after the loop ends
            // enqueues before writing the file, so its file is kept.
            lock (fileLock)
            {
                if (!AnyMessagesToSend())
                {
                    System.IO.File.Delete(GetCrashLogFilename());
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Failed to delete crashlog: " + e);
        }
        // Clearing task lets the next TrySend start a new coroutine.
        task = null;
    }

    private void AddStandardFields(Dictionary<string, string> fields)
    {
        // The getter runs inside try, so a throwing property stores "ERROR: " plus its message
        // instead of aborting the report; a null result is stored as NULL.
        var addFieldSafely = new Action<string, Func<string>>(delegate(string name, Func<string> get) {
            string val;
            try
            {
                val = get();
                if (val == null)
                {
                    val = "NULL";
                }
            }
            catch (Exception e)
            {
                val = "ERROR: " + e.Message;
            }
            fields[name] = val;
        });

        // Same storage rule for a value the caller has already computed.
        var addFieldSafelyStr = new Action<string, string>(delegate (string name, string str) {
            string val;
            try
            {
                val = str;
                if (val == null)
                {
                    val = "NULL";
                }
            }
            catch (Exception e)
            {
                val = "ERROR: " + e.Message;
            }
            fields[name] = val;
        });

        try
        {
            // A missing config or any exception while reading it gives "unknown".
            var envConfig = AppConfig.Selected();
            if (envConfig != null)
            {
                fields["environment"] = envConfig.logEnv;
            }
            else
            {
                fields["environment"] = "unknown";
            }
        }
        catch(Exception)
        {
            fields["environment"] = "unknown";
        }

        // Version fields are only added once the matching config has data.
        if (Config.GameHandle.HasData)
        {
            addFieldSafely("cmsVersion", () => Config.Shared.version);
        }
        if(Config.LangHandle.HasData)
        {
            addFieldSafely("langVersion", () => Config.LangConfig.version);
        }

        addFieldSafely("clientVersion", () => "1.0.0.20");

        // sessionStatus records which case applied: no session, a session without profile, or a
        // profile present.
        if (Session.Exists)
        {
            var profile = Session.Instance.Profile;
            if (profile != null)
            {
                addFieldSafelyStr("sessionStatus", "has profile");
                addFieldSafely("clientName", () => Session.Instance.Profile.Clide);

                addFieldSafely("clide", () => profile.Clide);
                addFieldSafely("name", () => profile.Name);
                addFieldSafely("castleLevel", () => profile.CastleLevel.ToString());
                if (profile.Resources != null)
                {
                    // One field per resource type, named "resource" plus the key, so key K gives
                    // field resourceK.
                    foreach (var resource in profile.Resources.ResourcesByType)
                    {
                        addFieldSafely("resource" + resource.Key, () => resource.Value.ToString());
                    }
                }
            }
            else
            {
                addFieldSafelyStr("sessionStatus", "no profile");
            }
        }
        else
        {
            addFieldSafelyStr("sessionStatus", "no session");
        }

        addFieldSafely("clientID", () => AuthSettings.Instance.Clide);
        // Local, UTC and server-adjusted times all use the round-trip "O" format, so they can be
        // compared directly.
        addFieldSafely("clientDate", () => DateTime.Now.ToString("O"));
        addFieldSafely("clientUtcDate", () => DateTime.UtcNow.ToString("O"));
        addFieldSafely("clientServerTime", () => ServerTime.Instance.GetCurrentTime().ToString("O"));
        addFieldSafely("clientServerTimeOffset", () => ServerTime.Instance.serverTimeMsOffset.ToString());

        addFieldSafely("deviceType", () => string.Empty + SystemInfo.deviceType);
        addFieldSafely("deviceModel", () => WolfDevice.Model);
        addFieldSafely("deviceName", () => SystemInfo.deviceName);
        addFieldSafely("deviceOS", () => SystemInfo.operatingSystem);
        addFieldSafely("devicePlatform", () => Application.platform.ToString());
        addFieldSafely("processorType", () => SystemInfo.processorType);
        addFieldSafely("graphicsDeviceID", () => string.Empty + SystemInfo.graphicsDeviceID);
        addFieldSafely("graphicsDeviceName", () => SystemInfo.graphicsDeviceName);
        addFieldSafely("graphicsDeviceVendor", () => SystemInfo.graphicsDeviceVendor);
        addFieldSafely("graphicsDeviceVendorID", () => string.Empty + SystemInfo.graphicsDeviceVendorID);
        addFieldSafely("systemMemorySize", () => string.Empty + SystemInfo.systemMemorySize);
        addFieldSafely("graphicsMemorySize", () => string.Empty + SystemInfo.graphicsMemorySize);

        if (Session.Exists)
        {
            addFieldSafely("clientContext", () => Session.Instance.Context.GetContextTrackingString());
        }

        if(lastBattleId != null)
        {
            addFieldSafely("lastBattleId", () => lastBattleId);
        }

        // If the network object throws while adding its fields, the exception text is stored as
        // networkStatus instead.
        try
        {
            Session.Instance.Network.AddLogFields(fields);
        }
        catch (Exception e)
        {
            addFieldSafelyStr("networkStatus", "Error: " + e);
        }
    }

    public void Init()
    {
        UnityEngine.Debug.LogWarning("Initializing" + " LogstashLogger");
    }

    //speical interface to the logger, debug levels not used/kept on server!
    public void Log(params object[] objects)
    {
    }

    public void Debug(params object[] objects)
    {
    }

    public void Warn(params object[] objects)
    {
    }

    public void Info(params object[] objects)
    {
    }

    public void Error(int errorCode, params object[] objects)
    {
        // Errors reach the server only while the logError entry in shared config is enabled, and
        // then always under the Error channel.
        if (Config.Shared.GetYodo1ConfigById("logError").AllEnable)
        {
            ErrorCh("Error", errorCode, objects);
        }
    }

    public void LogCh(string channel, params object[] objects)
    {
    }

    public void DebugCh(string channel, params object[] objects)
    {
    }

    public void InfoCh(string channel, params object[] objects)
    {
        // With the logIAP entry enabled, only the iap channel is forwarded, with no dedupe; any
        // other channel, and every call while the entry is off, is dropped.
        if (Config.Shared.GetYodo1ConfigById("logIAP").AllEnable)
        {
            if (channel != "iap")
            {
                return;
            }
            OtherCh(channel, objects);
        }
    }

    public void WarnCh(string channel, params object[] objects)
    {
        // Same gate as InfoCh, so warnings reach the server only on the iap channel.
        if (Config.Shared.GetYodo1ConfigById("logIAP").AllEnable)
        {
            if (channel != "iap")
            {
                return;
            }
            OtherCh(channel, objects);
        }
    }

    /// <summary>
    /// Code of the last error sent; ErrorCh skips an error with the same code, so only back-to-back
    /// repeats are suppressed: codes 5, 5, 7, 5 send 5, 7 and 5.
    /// </summary>
    public static int LastErrorCode { get; private set; }

    /// <summary>
    /// One dictionary reused by each CreateFields call and cleared each time, so a returned
    /// reference holds only until the next call.
    /// </summary>
    private Dictionary<string, string> LogstashFields;

    private Dictionary<string, string> CreateFields(string channel, params object[] objects)
    {
        if (LogstashFields == null)
        {
            LogstashFields = new Dictionary<string, string>();
        }
        else
        {
            LogstashFields.Clear();
        }

        if(channel != null)
        {
            LogstashFields["channel"] = channel;
        }

        // A Dictionary<string, string> given as the last argument is taken as extra fields, and
        // its entries are copied in.
        if (objects != null && objects.Length > 0 && objects[objects.Length - 1] is Dictionary<string, string>)
        {
            var extras = (Dictionary<string, string>)objects[objects.Length - 1];
            for (var i = 0; i < extras.Keys.Count; i++)
            {
                var k = AppUtils.ElementAtClamped(extras.Keys, i);
                LogstashFields[k] = extras[k];
            }
        }

        return LogstashFields;
    }

    public void ErrorCh(string channel, int errorCode, params object[] objects)
    {
        // SendOnError is a global switch; while it is false, ErrorCh drops every error.
        if (!SendOnError)
        {
            return;
        }

        // Concatenating with an empty string turns null arguments into empty text; the pieces are
        // joined with spaces.
        var message = String.Join(" ", Array.ConvertAll<object, String>(objects, o => String.Empty + o));
        if (WolfLogging.IsIgnoredError(message))
        {
            return;
        }
        // The shared Unity error code is replaced by a code that Logger.CreateErrorHash derives
        // from the message, so different messages are ignored and deduplicated separately.
        errorCode = errorCode == ErrorCodes.UnityError ? Logger.CreateErrorHash(message) : errorCode;
        if (WolfLogging.IsIgnoredErrorCode(errorCode))
        {
            return;
        }

        if (LastErrorCode == errorCode)
        {
            // Already log this error
            return;
        }

        LastErrorCode = errorCode;

        var extras = CreateFields(channel, objects);
        // Set after CreateFields, so it overrides an errorCode key in the caller's extras.
        extras["errorCode"] = errorCode.ToString();
        // Together with the separator SendMessageWithJBLog adds, this puts five newlines between
        // the error text and the collated logs.
        SendMessageWithJBLog(message + "\n\n", extras);
    }

    public void OtherCh(string channel, params object[] objects)
    {
        // Like ErrorCh but without the switch, the ignore checks, the error code or the dedupe.
        var message = String.Join(" ", Array.ConvertAll<object, String>(objects, o => String.Empty + o));
        var extras = CreateFields(channel, objects);
        SendMessageWithJBLog(message + "\n\n", extras);
    }
}

/// <summary>
/// One send attempt on a background thread: opens a single TCP connection, writes queued messages
/// one after another until the queue is empty, and pauses after each write. Any failure is recorded
/// in ErrorMessage for LoggerTask to read.
/// </summary>
public class LogstashLoggerTask
{
    private string hostname;
    private int port;
    private LogstashLogger logger;
    int intervalMilliseconds;
    float intervalMultiple;

    public LogstashLoggerTask(string hostname, int port, int initialMessageIntervalMilliseconds, float messageIntervalMultiple, LogstashLogger logstashLogger)
    {
        this.hostname = hostname;
        this.port = port;
        this.intervalMilliseconds = initialMessageIntervalMilliseconds;
        this.intervalMultiple = messageIntervalMultiple;
        this.logger = logstashLogger;
    }

    /// <summary>
    /// Null unless Run failed; set on the worker thread and read by LoggerTask only after that
    /// thread has ended.
    /// </summary>
    public String ErrorMessage
    {
        get;
        private set;
    }

    public void Run()
    {
        byte[] unsentData = null;
        try
        {
            TcpClient client = new TcpClient();
            Console.WriteLine(DateTime.UtcNow.ToString("O") + " LogstashLoggerTask: Connecting to " + hostname + ":" + port);
            client.Connect(hostname, port);
            Console.WriteLine(DateTime.UtcNow.ToString("O") + " LogstashLoggerTask: Connected to " + hostname + ":" + port + " " + client);

            // Hex hash of the client object, used only to tell connections apart in console
            // output.
            String identifier = client.GetHashCode().ToString("x");

            using (NetworkStream stream = client.GetStream())
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
            {
                // Messages queued by other threads during the loop are sent on this same
                // connection.
                for (; ; )
                {
                    // 1. dequeue data
                    unsentData = logger.DequeueMessageBytes();

                    // 2. check if done
                    if (unsentData == null)
                    {
                        break;
                    }

                    // 3. write data
                    var length = unsentData.Length;
                    Console.WriteLine(DateTime.UtcNow.ToString("O") + " LogstashLoggerTask: Writing " + length +
                                      " bytes on " + identifier + " to " + hostname + ":" + port);
                    writer.Write(unsentData);
                    writer.Flush();
                    // Cleared once written, so a later failure does not re-queue a message already
                    // sent.
                    unsentData = null;

                    Console.WriteLine(DateTime.UtcNow.ToString("O") + " LogstashLoggerTask: Wrote " + length +
                                      " bytes on " + identifier + " to " + hostname + ":" + port +
                                      " throttling for " + intervalMilliseconds + "ms");

                    // 4. throttle
                    Thread.Sleep(intervalMilliseconds);
                    // Growth is geometric and rounded up: an initial 100 ms with multiple 1.5
                    // gives pauses of 100, 150, 225, then 338 (337.5 rounded up).
                    intervalMilliseconds = Mathf.CeilToInt(intervalMultiple * intervalMilliseconds);
                }
                writer.Close();
            }
            client.Close();
            Console.WriteLine(DateTime.UtcNow.ToString("O") + " LogstashLoggerTask: Connection " + identifier + " closed");
        }
        catch (Exception e)
        {
            ErrorMessage = "Error writing to logstash: " + e;
            Console.Error.WriteLine(DateTime.UtcNow.ToString("O") + " " + ErrorMessage);
            // Only a message taken from the queue but not fully written goes back, to the tail and
            // subject to the size cap; a connect failure loses nothing, since nothing was
            // dequeued.
            if (unsentData != null)
            {
                logger.EnqueueMessageBytes(unsentData);
            }
        }
    }
}
