// Stand-in for the macOS host: the UI loop and the host input. The main thread runs posted work and host-input
// lines, one a line: `open <url>` (a GetURL Apple event), `click <toolbar item identifier>`, `look`, `close` and
// `quit`. Any other line is an answer and waits for the next alert.
using AppKit;
using Foundation;
using WebKit;

static class Host
{
    static readonly object gate = new object();
    static readonly Queue<Action> work = new Queue<Action>();
    static readonly Queue<string> lines = new Queue<string>();
    static readonly string[] commands = { "open", "click", "look", "close", "quit" };
    static bool inputEnded;

    internal static readonly List<NSWindow> Windows = new List<NSWindow>();

    sealed class UIContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) { Enqueue(() => d(state)); }
        public override SynchronizationContext CreateCopy() { return this; }
    }

    internal static void Print(string line)
    {
        Console.Out.WriteLine(line);
    }

    static void Enqueue(Action action)
    {
        lock (gate)
        {
            work.Enqueue(action);
            Monitor.PulseAll(gate);
        }
    }

    static bool IsCommand(string line)
    {
        return commands.Contains(line.Trim().Split(' ')[0]);
    }

    /// <summary>Runs the UI loop on the calling thread until the app terminates.</summary>
    internal static void Run(Action start)
    {
        SynchronizationContext.SetSynchronizationContext(new UIContext());
        new Thread(() => {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                lock (gate) { lines.Enqueue(line); Monitor.PulseAll(gate); }
            lock (gate) { inputEnded = true; Monitor.PulseAll(gate); }
        }) { IsBackground = true }.Start();
        Enqueue(start);
        while (true)
        {
            Action next;
            lock (gate)
            {
                // Posted work always runs before input commands, and a line at the head that is
                // not a command keeps the loop from taking any later command until an alert reads
                // it as an answer.
                while (work.Count == 0 && !(lines.Count > 0 && IsCommand(lines.Peek())))
                    Monitor.Wait(gate);
                if (work.Count > 0)
                {
                    next = work.Dequeue();
                }
                else
                {
                    var line = lines.Dequeue().Trim();
                    next = () => Command(line);
                }
            }
            try
            {
                next();
            }
            catch (Exception e)
            {
                Print("host: " + e);
            }
        }
    }

    /// <summary>The next host-input line, or null at the end of the input.</summary>
    internal static string ReadAnswer()
    {
        lock (gate)
        {
            while (lines.Count == 0 && !inputEnded)
                Monitor.Wait(gate);
            return lines.Count > 0 ? lines.Dequeue() : null;
        }
    }

    static void Command(string line)
    {
        var word = line.Split(' ')[0];
        var argument = line.Substring(word.Length).Trim();
        var front = Windows.LastOrDefault();
        switch (word)
        {
            case "open":
                var events = NSAppleEventManager.SharedAppleEventManager;
                // With no handler registered, Send has a null target and throws; the loop in Run
                // catches the exception and prints it.
                events.HandlerSelector.Send(events.Handler, NSAppleEventDescriptor.GetUrlEvent(argument), null);
                break;
            case "click":
                var item = front?.Toolbar?.Items.FirstOrDefault(i => i.Identifier == argument);
                if (item == null)
                    Print("host: no toolbar item " + argument);
                else if (item.Action == null)
                    Print("host: " + argument + " is disabled");
                else
                    item.Action.Send(item.Target, item);
                break;
            case "look":
                if (front == null)
                {
                    Print("look: no window");
                    break;
                }
                Print("look: window \"" + front.Title + "\"");
                foreach (var i in front.Toolbar?.Items ?? new NSToolbarItem[0])
                    Print("look:   " + i.Identifier + (i.Action != null ? " enabled" : " disabled"));
                var n = 0;
                foreach (var view in new[] { front.ContentView }.Concat(front.ContentView.AllSubviews()).OfType<WebView>())
                    Print("look:   webview " + ++n + " " + (view.Hidden ? "hidden " : "shown ") + view.MainFrameUrl);
                break;
            case "close":
                front?.Close();
                break;
            case "quit":
                NSApplication.SharedApplication.Terminate(null);
                break;
        }
    }
}
