// Stand-in for the macOS run loop (Xamarin.Mac's NSApplication.Main), which does not run here.
// The host starts the app delegate, then reads one command a line from standard input, runs the
// main-thread queue between commands and prints what happens:
//   SELECTOR:        a menu or toolbar item with that selector is chosen ([Action] of the app
//                    delegate, else of the main window's toolbar delegate)
//   tap NAME         the element with that x:Name in the front window is clicked (an element
//                    without a name is found by the name of its tap or click handler)
//   type NAME TEXT   an Entry, Editor or SearchBar gets the text, then Completed
//   pick NAME N      a Picker's index N is selected; a list's item N is tapped
//   show             every open window (front last) with its page's visible elements
//   close            the front window closes
//   quit: or end of input ends the app.
// Alerts, action sheets, prompts and NSAlert print their text and take the next line as the answer.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    public static class StandInHost
    {
        private static readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        private static NSApplication _application;
        private static int _snapshots;

        public static void Run(NSApplication application)
        {
            _application = application;
            MainThreadQueue.BecomeMainThread();
            var reader = new Thread(ReadInput) { IsBackground = true };
            reader.Start();

            Listen();
            application.Delegate?.DidFinishLaunching(new NSNotification());
            RunQueue();
            LayOut();

            while (!application.Terminated)
            {
                // Unlike AppKit's run loop, which runs main-thread work as soon as it is posted,
                // this loop runs queued work only between commands. NextLine also polls the queue
                // every 50 ms while it waits for input.
                var line = NextLine(true);
                if (line == null)
                {
                    application.Terminate(null);
                    break;
                }
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                }
                RunQueue();
                LayOut();
            }
            RunQueue();
        }

        /// <summary>
        /// Lays out each window's page at the window's size, as AppKit does on a pass of its run loop.
        /// </summary>
        private static void LayOut()
        {
            // Only windows whose content view is a PageView are laid out. Any other content view
            // is left at whatever frame it has.
            foreach (var window in _application.Windows.ToList())
                (window.ContentView as PageView)?.Layout(new CGSize(window.Frame.Width, window.Frame.Height));
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                _lines.Add(line);
            _lines.CompleteAdding();
        }

        /// <summary>
        /// The next input line, null at its end; while waiting for it, the main-thread queue runs
        /// unless the wait is modal.
        /// </summary>
        private static string NextLine(bool runQueue)
        {
            while (true)
            {
                if (runQueue)
                    RunQueue();
                try
                {
                    if (_lines.TryTake(out var line, runQueue ? 50 : Timeout.Infinite))
                        return line;
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
                if (_lines.IsCompleted)
                    return null;
            }
        }

        /// <summary>
        /// Runs the main-thread queue until it stays empty for a moment, so that work the last
        /// command started on other threads can come back.
        /// </summary>
        private static void RunQueue()
        {
            int quiet = 0;
            while (quiet < 3)
            {
                MainThreadQueue.RunPending();
                Thread.Sleep(20);
                quiet = MainThreadQueue.HasPending ? 0 : quiet + 1;
            }
        }

        /// <summary>
        /// Prints a question with its answers and takes the next input line as the answer.
        /// </summary>
        public static string Ask(string kind, string title, string message, params string[] buttons)
        {
            Console.WriteLine($"[{kind}] {title}");
            if (!string.IsNullOrEmpty(message))
                Console.WriteLine("  " + message.Replace("\n", "\n  "));
            var choices = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
            if (choices.Count > 0)
                Console.WriteLine("  [" + string.Join("] [", choices) + "]");
            // While an answer is awaited, NextLine runs with runQueue false, so work posted to the
            // main thread waits until the line arrives.
            var answer = NextLine(false);
            Console.WriteLine("< " + (answer ?? "(end of input)"));
            return answer;
        }

        private static void Listen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(_application, Page.AlertSignalName, (page, args) =>
            {
                var answer = Ask("alert", args.Title, args.Message, args.Accept, args.Cancel);
                // The user answers by typing text rather than clicking a button. The result is
                // true only when the line equals the Accept text exactly. Any other line, the
                // Cancel text, or the end of input gives false.
                args.SetResult(args.Accept != null && answer == args.Accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_application, Page.ActionSheetSignalName, (page, args) =>
            {
                var answer = Ask("action sheet", args.Title, null,
                    new[] { args.Destruction }.Concat(args.Buttons ?? new string[0]).Concat(new[] { args.Cancel }).ToArray());
                // A Forms action sheet can return only one of its buttons, but here any typed line
                // is returned as it stands, even one that matches no button. The end of input
                // gives Cancel.
                args.SetResult(answer ?? args.Cancel);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(_application, Page.PromptSignalName, (page, args) =>
            {
                var answer = Ask("prompt", args.Title, args.Message, args.Accept, args.Cancel);
                // The typed line itself becomes the prompt's entered text. Typing the Cancel text,
                // or reaching the end of input, gives null as a cancelled prompt does.
                args.SetResult(answer == null || answer == args.Cancel ? null : answer);
            });
        }

        private static void Execute(string line)
        {
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "show":
                    Show();
                    return;
                case "close":
                    _application.KeyWindow?.Close();
                    return;
                case "tap" when parts.Length > 1:
                    Tap(Find(parts[1]));
                    return;
                case "type" when parts.Length > 1:
                    Type(Find(parts[1]), parts.Length > 2 ? parts[2] : "");
                    return;
                case "pick" when parts.Length > 2:
                    Pick(parts[1], int.Parse(parts[2]));
                    return;
            }

            if (parts.Length == 1 && line.EndsWith(":"))
            {
                if (!Send(line))
                    Console.WriteLine($"no action for {line}");
                return;
            }
            Console.WriteLine("commands: SELECTOR: | tap NAME | type NAME TEXT | pick NAME N | show | close");
        }

        /// <summary>
        /// Runs the [Action] method of the selector on the app delegate, else on the main window's
        /// toolbar delegate, else on the application, as AppKit sends a menu item's action up the
        /// responder chain.
        /// </summary>
        private static bool Send(string selector)
        {
            // AppKit tries the application before its delegate and starts at the key window's
            // first responder. This search instead tries the app delegate first, then only the
            // main window's toolbar delegate, then the application.
            foreach (var target in new object[] { _application.Delegate, _application.MainWindow?.Toolbar?.Delegate, _application })
            {
                var method = target?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttributes<ActionAttribute>().Any(a => a.Selector == selector));
                if (method != null)
                {
                    // AppKit passes the menu or toolbar item as the action's sender, but here the
                    // sender is always null.
                    method.Invoke(target, new object[] { null });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The page in front: the front window's, or the last page it shows modally.
        /// </summary>
        private static Page FrontPage
        {
            get
            {
                var page = (_application.KeyWindow?.ContentView as PageView)?.Page;
                return page?.Navigation.ModalStack.LastOrDefault() ?? page;
            }
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var descendant in Descendants(child))
                    yield return descendant;
        }

        private static Element Find(string name)
        {
            var page = FrontPage ?? throw new InvalidOperationException("no window with a page is open");
            // If no shown element carries the name, the second lookup accepts a hidden one, which
            // could not be clicked in a real window. For example, a Button named Save inside an
            // invisible StackLayout is still found and clicked.
            var element = Descendants(page).FirstOrDefault(e => e.StyleId == name && (!(e is VisualElement v) || IsShown(v)))
                          ?? Descendants(page).FirstOrDefault(e => e.StyleId == name)
                          ?? Descendants(page).FirstOrDefault(e => Handlers(e).Contains(name) && (!(e is VisualElement v) || IsShown(v)))
                          ?? (Element)page.ToolbarItems.FirstOrDefault(t => t.StyleId == name || t.Text == name);
            return element ?? throw new InvalidOperationException($"no element {name} in the front window");
        }

        /// <summary>
        /// The names of the methods that handle the element's taps or clicks.
        /// </summary>
        private static IEnumerable<string> Handlers(Element element)
        {
            var sources = new List<object> { element };
            if (element is View view)
                sources.AddRange(view.GestureRecognizers.OfType<TapGestureRecognizer>());
            foreach (var source in sources)
                foreach (var eventName in new[] { "Tapped", "Clicked" })
                    if (source.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(source) is Delegate handler)
                        foreach (var method in handler.GetInvocationList())
                            yield return method.Method.Name;
        }

        private static bool IsShown(VisualElement element)
        {
            for (Element e = element; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        private static void Tap(Element element)
        {
            switch (element)
            {
                case Button button:
                    button.SendClicked();
                    return;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return;
                case Switch toggle:
                    // The value flips even when the element is disabled, whereas a disabled
                    // control in a real window ignores clicks.
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return;
                case MenuItem menuItem:
                    ((IMenuItemController)menuItem).Activate();
                    return;
            }

            for (Element e = element; e != null; e = e.Parent)
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
            throw new InvalidOperationException($"{element.StyleId} can't be tapped");
        }

        private static void Type(Element element, string text)
        {
            switch (element)
            {
                case Entry entry:
                    entry.Text = text;
                    entry.SendCompleted();
                    return;
                case Editor editor:
                    editor.Text = text;
                    editor.SendCompleted();
                    return;
                case SearchBar searchBar:
                    searchBar.Text = text;
                    searchBar.OnSearchButtonPressed();
                    return;
            }
            var property = element.GetType().GetProperty("Text");
            if (property == null || !property.CanWrite)
                throw new InvalidOperationException($"{element.StyleId} takes no text");
            property.SetValue(element, text);
        }

        private static void Pick(string name, int index)
        {
            var popUp = _application.MainWindow?.Toolbar?.Items
                .Select(i => i.View).OfType<NSPopUpButton>().FirstOrDefault(v => v.GetType().Name == name);
            if (popUp != null)
            {
                popUp.Choose(index);
                return;
            }

            var element = Find(name);
            switch (element)
            {
                case Picker picker:
                    picker.SelectedIndex = index;
                    return;
                case ListView listView:
                    var item = Items(listView.ItemsSource)[index];
                    listView.SelectedItem = item;
                    // The row counts as tapped with a null cell, because no native cell exists
                    // here to pass.
                    listView.NotifyRowTapped(index, null);
                    return;
                case SelectableItemsView itemsView:
                    itemsView.SelectedItem = Items(itemsView.ItemsSource)[index];
                    return;
            }

            var tapRow = element.GetType().GetMethod("TapRow", new[] { typeof(int) });
            if (tapRow != null)
            {
                tapRow.Invoke(element, new object[] { index });
                return;
            }
            var selectedIndex = element.GetType().GetProperty("SelectedIndex");
            if (selectedIndex == null)
                throw new InvalidOperationException($"{name} has nothing to pick");
            selectedIndex.SetValue(element, index);
        }

        private static List<object> Items(object source) => (source as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        private static void Show()
        {
            LayOut();
            RunQueue();
            foreach (var window in _application.Windows)
            {
                Console.WriteLine($"window \"{window.Title}\"{(window == _application.MainWindow ? " (main)" : "")}");
                if (window == _application.MainWindow && _application.MainMenu != null)
                    Console.WriteLine("  menu: " + string.Join(", ", _application.MainMenu.Items.Select(i => $"{i.Title} ({i.Action?.Name})")));
                if (window.Toolbar != null)
                    Console.WriteLine("  toolbar: " + string.Join(", ", window.Toolbar.Items.Select(ToolbarText)));
                if (window.ContentView is PageView pageView)
                {
                    Print(pageView.Page, 1);
                    foreach (var modal in pageView.Page.Navigation.ModalStack)
                    {
                        // Modal pages are enabled and laid out at the window's size only when show
                        // prints them. LayOut does not reach them between commands.
                        PageView.Enable(modal);
                        modal.Layout(new Rectangle(0, 0, window.Frame.Width, window.Frame.Height));
                        Console.WriteLine("  modal:");
                        Print(modal, 2);
                    }
                }
            }
        }

        private static string ToolbarText(NSToolbarItem item)
        {
            var text = $"{item.Label ?? item.Identifier}";
            if (item.Action != null)
                text += $" ({item.Action.Name})";
            if (item.View is NSPopUpButton popUp)
                text += $" [{popUp.GetType().Name}: {string.Join(" | ", popUp.ItemTitles)}{(popUp.TitleOfSelectedItem != null ? "; selected " + popUp.TitleOfSelectedItem : "")}]";
            return text;
        }

        private static void Print(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            var text = Describe(element);
            var handlers = string.IsNullOrEmpty(element.StyleId) ? string.Join(", ", Handlers(element)) : "";
            var name = string.IsNullOrEmpty(element.StyleId) ? (handlers.Length > 0 ? $" ({handlers})" : "") : " " + element.StyleId;
            Console.WriteLine($"{new string(' ', depth * 2)}{element.GetType().Name}{name}{(text == null ? "" : " " + text)}");

            if (element is Page page)
                foreach (var toolbarItem in page.ToolbarItems)
                    Console.WriteLine($"{new string(' ', depth * 2 + 2)}ToolbarItem {toolbarItem.StyleId} \"{toolbarItem.Text}\"");

            if (!(element is Picker) && element.GetType().GetProperty("ItemsSource")?.GetValue(element) is IEnumerable source)
            {
                var rows = Items(source);
                for (int i = 0; i < rows.Count; i++)
                    Console.WriteLine($"{new string(' ', depth * 2 + 2)}[{i}] {RowText(rows[i])}");
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Print(child, depth + 1);
        }

        private static string Describe(Element element)
        {
            switch (element)
            {
                case Page page:
                    return string.IsNullOrEmpty(page.Title) ? null : $"\"{page.Title}\"";
                case Label label:
                    return $"\"{label.FormattedText?.ToString() ?? label.Text}\"";
                case Button button:
                    return $"\"{button.Text}\"";
                case Entry entry:
                    return $"\"{entry.Text}\"" + (string.IsNullOrEmpty(entry.Placeholder) ? "" : $" ({entry.Placeholder})");
                case Editor editor:
                    return $"\"{editor.Text}\"";
                case SearchBar searchBar:
                    return $"\"{searchBar.Text}\"";
                case Switch toggle:
                    return toggle.IsToggled ? "on" : "off";
                case CheckBox checkBox:
                    return checkBox.IsChecked ? "checked" : "unchecked";
                case Picker picker:
                    return $"{(picker.SelectedIndex >= 0 ? $"\"{picker.Items.ElementAtOrDefault(picker.SelectedIndex) ?? RowText(picker.SelectedItem)}\"" : "(none)")} of {picker.Items.Count}";
                case Slider slider:
                    return slider.Value.ToString("0.##");
                case Stepper stepper:
                    return stepper.Value.ToString("0.##");
                case ProgressBar progressBar:
                    return progressBar.Progress.ToString("P0");
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "running" : "stopped";
                case Image image:
                    return Source(image.Source);
                case ImageButton imageButton:
                    return Source(imageButton.Source);
                case DatePicker datePicker:
                    return datePicker.Date.ToString("yyyy-MM-dd");
            }

            var snapshot = element.GetType().GetMethod("Snapshot", System.Type.EmptyTypes);
            if (snapshot != null && snapshot.Invoke(element, null) is SkiaSharp.SKImage image2)
                return "painted: " + WritePng(image2, element.StyleId ?? element.GetType().Name);

            var textProperty = element.GetType().GetProperty("Text");
            if (textProperty?.PropertyType == typeof(string))
                return $"\"{textProperty.GetValue(element)}\"";
            return null;
        }

        private static string Source(ImageSource source) => source is FileImageSource file ? file.File : source?.GetType().Name;

        private static string RowText(object row)
        {
            if (row == null)
                return "";
            var type = row.GetType();
            if (type.GetMethod("ToString", System.Type.EmptyTypes)?.DeclaringType != typeof(object))
                return row.ToString();
            foreach (var name in new[] { "Name", "Text", "Title", "FileName", "Label" })
                if (type.GetProperty(name)?.GetValue(row) is object value)
                    return value.ToString();
            return type.Name;
        }

        private static string WritePng(SkiaSharp.SKImage image, string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), "omn3-show");
            Directory.CreateDirectory(folder);
            // Each painted element goes to its own file in the temp folder. The name is the
            // element's x:Name or type name, the process id, and a counter that rises with each
            // snapshot, such as Chart-4120-3.png.
            var path = Path.Combine(folder, $"{name}-{Environment.ProcessId}-{++_snapshots}.png");
            using (var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
            using (var file = File.Create(path))
                data.SaveTo(file);
            return path;
        }
    }
}
