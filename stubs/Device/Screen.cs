// Plain stand-in for the phone's screen: prints the top popup or the current page as text, numbers
// each control a person can use, and acts on the typed commands. Not a renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Device
{
    /// <summary>
    /// Prints the top popup, or else the current page, as text and acts on typed commands. Print
    /// clears and refills the numbered control list by walking the visual tree, and Do finds its
    /// control by number in that list, so numbers refer to the latest print. Appear sends the page
    /// lifecycle events when the navigation's current page changes. IsLoading reads an
    /// IsLoadingResults property, by reflection, from the binding contexts of the page and the
    /// popup. Lists show a window of rows whose start the scroll command moves, and a tapped picker
    /// lists its items under itself until an item is picked.
    /// </summary>
    internal sealed class Screen
    {
        /// <summary>
        /// A fixed ten rows count as one screenful, and each scroll moves by ten; a real Android
        /// list shows as many rows as its height fits and scrolls by distance.
        /// </summary>
        private const int RowsPerScreen = 10;

        private readonly List<object> _controls = new List<object>();
        private readonly Dictionary<ListView, int> _firstRows = new Dictionary<ListView, int>();
        private readonly Dictionary<ListView, HashSet<object>> _shownItems = new Dictionary<ListView, HashSet<object>>();
        private Page _page;
        private Picker _openPicker;
        private bool _inRow;

        private sealed record Row(ListView List, int Index, Cell Cell);

        private sealed record SpanTap(Label Label, Span Span);

        private static Page TopPopup => PopupNavigation.Instance.PopupStack.LastOrDefault();

        private static Page CurrentPage => Application.Current.MainPage is NavigationPage navigation
            ? navigation.CurrentPage
            : Application.Current.MainPage;

        /// <summary>
        /// Sends Disappearing and Appearing when the current page changes, as Android does (popups
        /// send their own).
        /// </summary>
        public void Appear()
        {
            if (_page != CurrentPage)
            {
                _page?.SendDisappearing();
                _page = CurrentPage;
                _page.SendAppearing();
            }
        }

        public bool IsLoading()
        {
            return new[] { CurrentPage.BindingContext, TopPopup?.BindingContext }
                .Any(context => context?.GetType().GetProperty("IsLoadingResults")?.GetValue(context) is true);
        }

        public void Print()
        {
            _controls.Clear();
            Page page = TopPopup ?? CurrentPage;
            Console.WriteLine();
            string name = (page == TopPopup ? "popup " : page.Title + " ") + "(" + page.GetType().Name + ")";
            Console.WriteLine("==== " + name.TrimStart() + " ====");
            if (page != TopPopup && NavigationPage.GetTitleView(page) is View titleView)
            {
                var title = new List<string>();
                Walk(titleView, title);
                Console.WriteLine("title bar: " + string.Join(" | ", title));
            }
            var lines = new List<string>();
            Walk(page, lines);
            lines.ForEach(Console.WriteLine);
        }

        private void Walk(Element element, List<string> output)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    string text = Text(label);
                    if (Taps(label.GestureRecognizers).Any())
                    {
                        output.Add(Number(label) + text);
                    }
                    else if (!string.IsNullOrEmpty(text))
                    {
                        output.Add(text);
                    }
                    break;
                case Entry entry:
                    output.Add(Number(entry) + "entry: " + (string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.Text));
                    break;
                case Switch toggle:
                    output.Add(Number(toggle) + "switch: " + (toggle.IsToggled ? "on" : "off"));
                    break;
                case Picker picker:
                    output.Add(Number(picker) + "picker: " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "(" + picker.Title + ")"));
                    if (picker == _openPicker)
                    {
                        output.AddRange(picker.Items.Select((item, i) => "    " + (i + 1) + ". " + item));
                    }
                    break;
                case Button button:
                    output.Add(Number(button) + "button: " + (string.IsNullOrEmpty(button.Text) ? "(image: " + ImageName(button.ImageSource) + ")" : button.Text));
                    break;
                case Image image:
                    if (Taps(image.GestureRecognizers).Any())
                    {
                        output.Add(Number(image) + "image: " + ImageName(image.Source));
                    }
                    else if (_inRow)
                    {
                        output.Add("(image: " + ImageName(image.Source) + ")");
                    }
                    break;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning)
                    {
                        output.Add("(busy)");
                    }
                    break;
                case ListView list:
                    Rows(list, output);
                    break;
                default:
                    IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
                    if (element is Grid)
                    {
                        children = children.OrderBy(child => Grid.GetRow(child)).ThenBy(child => Grid.GetColumn(child));
                    }
                    foreach (Element child in children)
                    {
                        Walk(child, output);
                    }
                    break;
            }
        }

        /// <summary>
        /// A screenful of rows, each made from the item template; rows not shown before raise
        /// ItemAppearing.
        /// </summary>
        private void Rows(ListView list, List<string> output)
        {
            var cells = list.TemplatedItems;
            _firstRows.TryGetValue(list, out int first);
            first = Math.Max(0, Math.Min(first, cells.Count - 1));
            int end = Math.Min(cells.Count, first + RowsPerScreen);
            output.Add(Number(list) + "list: " + cells.Count + " rows" + (end > 0 ? ", showing " + (first + 1) + "-" + end : ""));
            _shownItems.TryGetValue(list, out HashSet<object> shownBefore);
            var shown = new HashSet<object>();
            var appearing = new List<Cell>();
            for (int i = first; i < end; i++)
            {
                Cell cell = cells[i];
                string number = Number(new Row(list, i, cell));
                var parts = new List<string>();
                _inRow = true;
                if (cell is ViewCell viewCell)
                {
                    Walk(viewCell.View, parts);
                }
                else if (cell is TextCell textCell)
                {
                    parts.Add(textCell.Text);
                    parts.Add(textCell.Detail);
                }
                _inRow = false;
                output.Add("  " + number + string.Join(" | ", parts.Where(part => !string.IsNullOrEmpty(part))));
                shown.Add(cell.BindingContext);
                if (shownBefore == null || !shownBefore.Contains(cell.BindingContext))
                {
                    appearing.Add(cell);
                }
            }
            _shownItems[list] = shown;
            appearing.ForEach(list.SendCellAppearing);
        }

        private string Text(Label label)
        {
            if (label.FormattedText == null)
            {
                return label.Text;
            }
            return string.Concat(label.FormattedText.Spans.Select(span => Taps(span.GestureRecognizers).Any()
                ? Number(new SpanTap(label, span)) + span.Text + " "
                : span.Text));
        }

        private string Number(object control)
        {
            _controls.Add(control);
            return "[" + _controls.Count + (control is VisualElement visual && !visual.IsEnabled ? " disabled" : "") + "] ";
        }

        private static List<TapGestureRecognizer> Taps(IEnumerable<IGestureRecognizer> recognizers)
        {
            return recognizers.OfType<TapGestureRecognizer>().ToList();
        }

        /// <summary>
        /// The file, address or embedded resource an image shows. ImageSource.FromResource keeps
        /// the resource name in its loader's closure.
        /// </summary>
        private static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case StreamImageSource stream:
                    return LoaderName(stream.Stream) ?? "stream";
                default:
                    return "none";
            }
        }

        private static string LoaderName(Delegate loader)
        {
            foreach (var field in loader?.Target?.GetType().GetFields() ?? new System.Reflection.FieldInfo[0])
            {
                object value = field.GetValue(loader.Target);
                string name = value as string ?? (value is Delegate inner ? LoaderName(inner) : null);
                if (name != null)
                {
                    return name;
                }
            }
            return null;
        }

        public void Do(string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "back":
                    if (!Application.Current.MainPage.SendBackButtonPressed())
                    {
                        Console.WriteLine("[back] nothing to go back to (Android would close the app)");
                    }
                    break;
                case "tap":
                    Tap(Control<object>(words));
                    break;
                case "type":
                    Entry entry = Control<Entry>(words);
                    entry.Text = words.Length > 2 ? words[2] : "";
                    // The whole text arrives in one assignment and Completed follows at once; on
                    // Android the text changes with each key, and Completed comes only when the
                    // keyboard's done key is pressed.
                    entry.SendCompleted();
                    break;
                case "toggle":
                    Switch toggle = Control<Switch>(words);
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case "pick":
                    Pick(Control<Picker>(words), words.Length > 2 ? words[2] : null);
                    break;
                case "scroll":
                    ListView list = Control<ListView>(words);
                    _firstRows.TryGetValue(list, out int first);
                    int next = first + (words.Length > 2 && words[2] == "up" ? -RowsPerScreen : RowsPerScreen);
                    _firstRows[list] = next < list.TemplatedItems.Count ? Math.Max(0, next) : first;
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        private T Control<T>(string[] words) where T : class
        {
            object control = words.Length > 1 && int.TryParse(words[1], out int n) && n >= 1 && n <= _controls.Count
                ? _controls[n - 1]
                : throw new ArgumentException("no control numbered " + words.ElementAtOrDefault(1));
            if (control is VisualElement visual && !visual.IsEnabled)
            {
                // A disabled control gives an error here; on Android, touching a disabled control
                // does nothing.
                throw new InvalidOperationException("[" + words[1] + "] is disabled");
            }
            return control as T ?? throw new ArgumentException("[" + words[1] + "] is no " + typeof(T).Name);
        }

        private void Tap(object control)
        {
            switch (control)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case Row row:
                    row.List.NotifyRowTapped(row.Index, row.Cell);
                    break;
                case SpanTap span:
                    Taps(span.Span.GestureRecognizers).ForEach(tap => tap.SendTapped(span.Label));
                    break;
                case Picker picker:
                    Pick(picker, null);
                    break;
                case View view when Taps(view.GestureRecognizers).Any():
                    Taps(view.GestureRecognizers).ForEach(tap => tap.SendTapped(view));
                    break;
                default:
                    throw new ArgumentException("that cannot be tapped; see the commands");
            }
        }

        /// <summary>
        /// Without an item the picker's list opens under it; else the item (its number or text) is
        /// picked.
        /// </summary>
        private void Pick(Picker picker, string item)
        {
            // A picker tapped without an item lists its items in the printed page; on Android, a
            // Xamarin.Forms picker opens a dialog instead.
            _openPicker = item == null ? picker : null;
            if (item != null)
            {
                int index = int.TryParse(item, out int n) ? n - 1 : picker.Items.IndexOf(item);
                picker.SelectedIndex = index >= 0 && index < picker.Items.Count
                    ? index
                    : throw new ArgumentException("no item " + item);
            }
        }
    }
}
