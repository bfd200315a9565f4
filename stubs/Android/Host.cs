// The text host that plays Android's part: it runs the activity on one main loop, prints the
// shown page as text and takes the player's commands (tap n, pick n k, row n k, type n text,
// toggle n, yes, no, back, wait seconds, look, quit).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    /// <summary>The main thread: one loop whose SynchronizationContext brings awaits back to it.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        public static new MainLoop Current { get; private set; }

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int pending;

        public MainLoop()
        {
            Current = this;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>
        /// Post and Send both go to the main loop, unlike the base SynchronizationContext, which
        /// queues Post to the thread pool and runs Send on the calling thread; Send blocks until
        /// the callback has run.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public void Enqueue(Action action)
        {
            Interlocked.Increment(ref pending);
            try { queue.Add(action); }
            catch (InvalidOperationException) { Interlocked.Decrement(ref pending); } // stopped: dropped
        }

        public void PostAfter(TimeSpan delay, Action action)
        {
            if (delay <= TimeSpan.Zero)
            {
                Enqueue(action);
                return;
            }
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); Enqueue(action); }, null, delay, Timeout.InfiniteTimeSpan);
        }

        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Returns once nothing has been queued for a tenth of a second.</summary>
        public void WaitIdle()
        {
            for (int quiet = 0; quiet < 4; quiet = Volatile.Read(ref pending) == 0 ? quiet + 1 : 0)
                Thread.Sleep(25);
        }

        public void Stop() => queue.CompleteAdding();

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                // An exception is recorded and printed, and the loop goes on, whereas on Android
                // an unhandled exception on the main thread ends the app.
                try { action(); }
                catch (Exception e) { Launcher.Current?.Fail(e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }
    }

    /// <summary>Starts an activity as Android does and shows Application.Current.MainPage as text.</summary>
    public class Launcher
    {
        public static Launcher Current { get; private set; }

        /// <summary>Everything printed since the start: screens, toasts, alerts and errors.</summary>
        public static List<string> Log { get; } = new List<string>();

        static TextWriter output = Console.Out;
        readonly MainLoop loop = new MainLoop();
        readonly List<Element> numbered = new List<Element>();
        AlertArguments alert;
        Page shown;

        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>True once the activity has finished: the game is closed and takes no more commands.</summary>
        public bool Finished { get; private set; }

        static Launcher()
        {
            // Page alerts are caught from MessagingCenter and shown as an ALERT line that is
            // answered with yes or no, instead of the dialog Android would open.
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Launcher), Page.AlertSignalName,
                (page, args) => Current.alert = args);
        }

        Launcher() { }

        public static void Print(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                output?.WriteLine(line);
            }
        }

        /// <summary>Calls the activity's OnCreate on the main loop, as Android does at launch.</summary>
        public static Launcher Start(Android.App.Activity activity, TextWriter writer = null)
        {
            Current?.loop.Stop();
            output = writer ?? Console.Out;
            lock (Log)
                Log.Clear();
            Current = new Launcher();
            // Only OnCreate is called; Android would go on to call OnStart and OnResume.
            Current.loop.Invoke(() => { activity.Create(null); return 0; });
            Current.Look();
            return Current;
        }

        internal void Finish()
        {
            // The loop just stops; no OnPause, OnStop or OnDestroy is called, as Android would do.
            Finished = true;
            loop.Stop();
        }

        internal void Fail(Exception e)
        {
            Errors.Add(e);
            Print("ERROR: " + e);
        }

        internal void Show(Application application)
        {
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Enable(application.MainPage);
            };
            Enable(application.MainPage);
            application.SendStart();
        }

        void Enable(Page page)
        {
            shown?.SendDisappearing();
            shown = page;
            alert = null;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        // The commands: each acts on the main loop, waits until the loop is idle and returns the screen.

        public string Look()
        {
            loop.WaitIdle();
            string screen = Finished ? "== closed" : loop.Invoke(Render);
            Print(screen);
            return screen;
        }

        public string Tap(int n) => Act(() =>
        {
            Element element = Numbered(n);
            if (element is Button button)
            {
                if (button.IsEnabled)
                    button.SendClicked();
            }
            else if (element is ImageButton imageButton)
                imageButton.SendClicked();
            else if (element is View view)
                foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    tap.SendTapped(view);
        });

        public string Pick(int n, int k) => Act(() => ((Picker)Numbered(n)).SelectedIndex = k);

        public string Row(int n, int k) => Act(() =>
        {
            var list = (ListView)Numbered(n);
            list.NotifyRowTapped(k, ((ITemplatedItemsView<Cell>)list).TemplatedItems[k]);
        });

        public string Type(int n, string text) => Act(() => ((Entry)Numbered(n)).Text = text);

        public string Toggle(int n) => Act(() => { var s = (Switch)Numbered(n); s.IsToggled = !s.IsToggled; });

        public string Yes() => Answer(true);

        public string No() => Answer(false);

        /// <summary>
        /// When the page does not handle Back, nothing more happens, whereas on Android the
        /// activity would then handle Back itself and leave the game.
        /// </summary>
        public string Back() => Act(() => Application.Current.MainPage.SendBackButtonPressed());

        /// <summary>Stops the main loop: nothing of this run acts after it.</summary>
        public void Quit() => loop.Stop();

        public string Wait(double seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            return Look();
        }

        /// <summary>Reads commands a line each until quit or the end of input.</summary>
        public void Run(TextReader input)
        {
            string line;
            while (!Finished && (line = input.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "tap": Tap(int.Parse(words[1])); break;
                        case "pick": Pick(int.Parse(words[1]), int.Parse(words[2])); break;
                        case "row": Row(int.Parse(words[1]), int.Parse(words[2])); break;
                        case "type": Type(int.Parse(words[1]), words.Length > 2 ? words[2] : ""); break;
                        case "toggle": Toggle(int.Parse(words[1])); break;
                        case "yes": Yes(); break;
                        case "no": No(); break;
                        case "back": Back(); break;
                        case "wait": Wait(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                        case "look": Look(); break;
                        case "quit": Quit(); return;
                        default: Print("commands: tap n, pick n k, row n k, type n text, toggle n, yes, no, back, wait seconds, look, quit"); break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException)
                {
                    Print("?? " + e.Message);
                }
            }
            Quit();
        }

        string Answer(bool yes) => Act(() =>
        {
            AlertArguments answered = alert ?? throw new ArgumentException("no alert is shown");
            alert = null;
            answered.SetResult(yes);
        });

        string Act(Action action)
        {
            loop.WaitIdle();
            loop.Invoke(() => { action(); return 0; });
            return Look();
        }

        Element Numbered(int n) => n >= 1 && n <= numbered.Count ? numbered[n - 1] : throw new ArgumentException("no [" + n + "] on the screen");

        // The screen as text.

        string Render()
        {
            numbered.Clear();
            var lines = new List<string> { "== " + Application.Current.MainPage.GetType().Name };
            if (Application.Current.MainPage is ContentPage page && page.Content != null)
                Render(page.Content, lines);
            if (alert != null)
                lines.Add("ALERT " + alert.Title + ": " + alert.Message + (alert.Accept != null ? " [yes: " + alert.Accept + "]" : "") + " [no: " + alert.Cancel + "]");
            return string.Join(Environment.NewLine, lines);
        }

        string Number(Element element)
        {
            numbered.Add(element);
            return "[" + numbered.Count + "] ";
        }

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string File(ImageSource source) => (source as FileImageSource)?.File ?? "";

        void Render(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    string text = label.Text ?? label.FormattedText?.ToString();
                    if (Tappable(label))
                        lines.Add(Number(label) + text);
                    else if (!string.IsNullOrWhiteSpace(text))
                        lines.Add(text);
                    break;
                case Button button:
                    lines.Add(Number(button) + button.Text);
                    break;
                case ImageButton imageButton:
                    lines.Add(Number(imageButton) + "<" + File(imageButton.Source) + ">");
                    break;
                case Image image:
                    lines.Add(Tappable(image) ? Number(image) + "<" + File(image.Source) + ">" : "(" + File(image.Source) + ")");
                    break;
                case Entry entry:
                    lines.Add(Number(entry) + "entry: " + entry.Text);
                    break;
                case Switch toggle:
                    lines.Add(Number(toggle) + "switch: " + (toggle.IsToggled ? "on" : "off"));
                    break;
                case Picker picker:
                    lines.Add(Number(picker) + "picker: " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : picker.Title));
                    for (int k = 0; k < picker.Items.Count; k++)
                        lines.Add("  " + k + ": " + picker.Items[k]);
                    break;
                case ListView list:
                    lines.Add(Number(list) + "list");
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    int count = (list.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
                    for (int k = 0; k < count; k++)
                        lines.Add("  " + k + ": " + string.Join(" | ", RowTexts(cells[k])));
                    break;
                case Layout layout:
                    foreach (Element child in ((ILayoutController)layout).Children)
                        Render(child, lines);
                    break;
            }
        }

        static IEnumerable<string> RowTexts(Cell cell)
        {
            if (cell is TextCell textCell)
                return new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrWhiteSpace(t));
            var texts = new List<string>();
            if (cell is ViewCell viewCell)
                Collect(viewCell.View, texts);
            return texts;
        }

        static void Collect(Element element, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label && !string.IsNullOrWhiteSpace(label.Text))
                texts.Add(label.Text);
            else if (element is Layout layout)
                foreach (Element child in ((ILayoutController)layout).Children)
                    Collect(child, texts);
        }
    }
}
