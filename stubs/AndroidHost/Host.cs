// Stand-in for Android's part in running the app. It creates MainActivity, as Android does for the
// MainLauncher activity, and runs its create, start and resume on a main thread of its own. It prints
// the shown page as text (title, labels, buttons, list entries) when it changes and after each tap.
// Each line on standard input is a tap on the button or list entry with that text, once it is
// shown; when input ends it sends pause and stop, and exits.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using Oblatix.Droid;
using Xamarin.Forms;

namespace AndroidHost
{
    /// <summary>The main thread: runs what is posted to it, in order, until Quit.</summary>
    public class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback callback, object state)
        {
            try
            {
                queue.Add((callback, state));
            }
            catch (InvalidOperationException)
            {
                // Quit: the app has ended.
            }
        }

        public void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
                callback(state);
        }

        public void Quit() => queue.CompleteAdding();
    }

    public static class Host
    {
        private static string printed;

        public static void Main()
        {
            var loop = new MainLoop();
            var activity = new MainActivity();
            activity.PageShown += (s, page) => Print(page);
            loop.Post(_ =>
            {
                activity.Create(null);
                activity.Start();
                activity.Resume();
            }, null);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    if (line.Trim() != "")
                        Tap(loop, line.Trim());
                loop.Post(_ =>
                {
                    activity.Pause();
                    activity.Stop();
                    loop.Quit();
                }, null);
            }) { IsBackground = true }.Start();
            new Timer(_ => loop.Post(__ => Print(Application.Current.MainPage, false), null), null, 500, 500);
            loop.Run();
        }

        /// <summary>Waits until the text is shown, then taps it on the main thread.</summary>
        private static void Tap(MainLoop loop, string text)
        {
            for (int tries = 0; tries < 300; tries++)
            {
                var tapped = new ManualResetEventSlim();
                bool found = false;
                loop.Post(_ =>
                {
                    found = Tap(Application.Current.MainPage, text);
                    if (found)
                        Print(Application.Current.MainPage);
                    tapped.Set();
                }, null);
                tapped.Wait();
                if (found)
                    return;
                Thread.Sleep(100);
            }
            Console.WriteLine($"Not shown: {text}");
        }

        /// <summary>Taps the button or list entry with that text; false while none is shown.</summary>
        public static bool Tap(Element element, string text)
        {
            if (element is Button button && button.Text == text)
            {
                ((IButtonController)button).SendClicked();
                return true;
            }
            if (element is ListView list && list.ItemsSource != null)
            {
                object item = list.ItemsSource.Cast<object>().FirstOrDefault(i => i.ToString() == text);
                if (item != null)
                {
                    list.SelectedItem = item;
                    return true;
                }
            }
            return ((IElementController)element).LogicalChildren.Any(child => Tap(child, text));
        }

        /// <summary>The page as text: a line for each page, label, button and list entry.</summary>
        public static string Render(Element element, StringBuilder text = null)
        {
            text = text ?? new StringBuilder();
            if (element is Page page)
                text.AppendLine($"== {page.GetType().Name} {page.Title}".TrimEnd());
            else if (element is Label label && !string.IsNullOrEmpty(label.Text))
                text.AppendLine("  " + label.Text);
            else if (element is Button button)
                text.AppendLine($"  [{button.Text}]");
            else if (element is ListView list && list.ItemsSource != null)
                foreach (object item in list.ItemsSource)
                    text.AppendLine($"  {(Equals(item, list.SelectedItem) ? "*" : "-")} {item}");
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Render(child, text);
            return text.ToString();
        }

        private static void Print(Page page, bool always = true)
        {
            string text = Render(page);
            if (always || text != printed)
                Console.Write(text);
            printed = text;
        }
    }
}
