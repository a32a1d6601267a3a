// Stand-in for the Android launcher and the user: starts MainActivity the way the launcher does,
// shows the current page as text and takes the user's taps from standard input. It supplies no
// class of the app; the app runs on the stand-ins of stubs/Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Elverex.AnyMap;
using Elverex.AnyMap.Droid;
using Xamarin.Forms;

namespace AndroidHost
{
    public static class Program
    {
        private const string Help = "commands: tap NAME | pick NAME INDEX | toggle NAME | type NAME TEXT | back (leaves the app on its first page) | yes | no | quit";

        public static int Main(string[] args)
        {
            // The files folder is taken from the first argument, else ./data, whereas Android
            // itself assigns an app's files folder.
            Android.App.Application.FilesPath = args.Length > 0 ? args[0] : "./data";
            var activity = Android.App.ActivityThread.Launch<MainActivity>();

            Console.WriteLine(Help);
            while (true)
            {
                Settle();
                Show();
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    return 0;
                try
                {
                    Run(activity, line.Trim());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Gives what a command started (animations, alerts, pushed pages) time to finish.
        /// </summary>
        private static void Settle() => Thread.Sleep(300);

        private static Page CurrentPage
        {
            get
            {
                Page page = Application.Current.MainPage;
                if (page.Navigation.ModalStack.Count > 0)
                    page = page.Navigation.ModalStack.Last();
                while (true)
                {
                    if (page is NavigationPage navigationPage)
                        page = navigationPage.CurrentPage;
                    else if (page is TabbedPage tabbedPage)
                        page = tabbedPage.CurrentPage;
                    else
                        return page;
                }
            }
        }

        private static void Show()
        {
            var page = CurrentPage;
            var names = Names(page);
            Console.WriteLine();
            Console.WriteLine("== " + page.Title + " ==");
            foreach (var element in Visible(page))
            {
                names.TryGetValue(element, out var name);
                var label = name != null ? name + ": " : "";
                switch (element)
                {
                    case PickerView picker:
                        Console.WriteLine($"  [picker] {label}{(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}  ({string.Join(" | ", picker.Items.Select((item, i) => i + "=" + item))}){(picker.IsEnabled ? "" : " (disabled)")}");
                        break;
                    case Label text:
                        if (!string.IsNullOrEmpty(text.Text))
                            Console.WriteLine($"  {label}{text.Text}");
                        break;
                    case Entry entry:
                        Console.WriteLine($"  [entry] {label}\"{entry.Text}\"");
                        break;
                    case Editor editor:
                        Console.WriteLine($"  [editor] {label}\"{editor.Text}\"");
                        break;
                    case Switch toggle:
                        Console.WriteLine($"  [switch] {label}{(toggle.IsToggled ? "on" : "off")}");
                        break;
                    case Button button:
                        Console.WriteLine($"  [button] {label}{button.Text}{(button.IsEnabled ? "" : " (disabled)")}");
                        break;
                }
            }
            foreach (var alert in Xamarin.Forms.Forms.PendingAlerts)
                Console.WriteLine($"  [alert] {alert.Title}: {alert.Message}  ({(alert.Accept != null ? "yes=" + alert.Accept + ", " : "")}no={alert.Cancel})");
        }

        private static void Run(MainActivity activity, string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            var page = CurrentPage;
            switch (parts[0])
            {
                case "tap":
                    var target = Find(page, parts[1] + (parts.Length > 2 ? " " + parts[2] : ""));
                    if (target is Button button)
                        button.SendClicked();
                    else if (target is PickerView || target.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                        Tap(target);
                    else
                        throw new InvalidOperationException(parts[1] + " takes no tap");
                    break;
                case "pick":
                    ((PickerView)Find(page, parts[1])).SelectedIndex = int.Parse(parts[2]);
                    break;
                case "toggle":
                    var toggle = (Switch)Find(page, parts[1]);
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case "type":
                    var input = (InputView)Find(page, parts[1]);
                    input.Text = parts.Length > 2 ? parts[2] : "";
                    break;
                case "back":
                    activity.OnBackPressed();
                    if (activity.IsFinishing)
                        Environment.Exit(0);
                    break;
                case "yes":
                case "no":
                    Xamarin.Forms.Forms.AnswerAlert(parts[0] == "yes");
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        /// <summary>
        /// A tap reaches the view's tap recognizers, as the platform sends it; a picker view takes
        /// it on its label.
        /// </summary>
        private static void Tap(View view)
        {
            if (view is PickerView)
                view = Visible(view).OfType<Label>().First();
            foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                recognizer.SendTapped(view);
        }

        /// <summary>
        /// By the name the XAML gives it, else by its text.
        /// </summary>
        private static View Find(Page page, string name)
        {
            var named = Names(page).FirstOrDefault(pair => pair.Value == name).Key as View;
            return named
                ?? Visible(page).OfType<Button>().FirstOrDefault(b => b.Text == name) as View
                ?? Visible(page).OfType<Label>().FirstOrDefault(l => l.Text == name)
                ?? throw new InvalidOperationException("no " + name + " on this page");
        }

        /// <summary>
        /// The shown elements, depth first; a picker view is one element.
        /// </summary>
        private static IEnumerable<Element> Visible(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible)
                    continue;
                yield return child;
                if (!(child is PickerView))
                    foreach (var descendant in Visible(child))
                        yield return descendant;
            }
        }

        /// <summary>
        /// The names XAML gives elements are the fields its generated code declares.
        /// </summary>
        private static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            foreach (var owner in new Element[] { page }.Concat(Visible(page)))
                foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element value && !names.ContainsKey(value))
                        names[value] = field.Name;
            return names;
        }
    }
}
