// Stand-in for Android.Views and Android.Widget (Mono.Android): views, layout parameters, menus,
// the display and window manager, popup menus and image views. Nothing is drawn on a screen:
// views record what the app asks of them (sound effects, invalidations, the last drawing made on
// a recording Canvas) and popup menus record that they were shown, for the host or a test.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace Android.Views
{
    public enum SoundEffects
    {
        Click = 0,
        NavigationLeft = 1,
        NavigationUp = 2,
        NavigationRight = 3,
        NavigationDown = 4,
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    [Register("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        private readonly object _lock = new object();
        private readonly List<SoundEffects> _soundEffects = new List<SoundEffects>();
        private int _invalidateCount;
        private Canvas _lastDrawnCanvas;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.System;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void PlaySoundEffect(SoundEffects soundConstant)
        {
            lock (_lock)
            {
                _soundEffects.Add(soundConstant);
            }
        }

        /// <summary>Asks for a redraw. Stand-in: counts the request and redraws at once (see Draw()).</summary>
        public void Invalidate()
        {
            lock (_lock)
            {
                _invalidateCount++;
            }
            Draw();
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        // Stand-in controls.

        /// <summary>Stand-in control: the sound effects played, oldest first.</summary>
        public IReadOnlyList<SoundEffects> PlayedSoundEffects
        {
            get
            {
                lock (_lock)
                {
                    return _soundEffects.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: how many times Invalidate was called.</summary>
        public int InvalidateCount
        {
            get
            {
                lock (_lock)
                {
                    return _invalidateCount;
                }
            }
        }

        /// <summary>Stand-in control: the recording canvas of the last drawing, or null.</summary>
        public Canvas LastDrawnCanvas
        {
            get
            {
                lock (_lock)
                {
                    return _lastDrawnCanvas;
                }
            }
        }

        /// <summary>
        /// Stand-in control: draws the view (OnDraw) on a new recording Canvas on the main thread,
        /// keeps it as LastDrawnCanvas and returns it.
        /// </summary>
        public Canvas Draw()
        {
            var canvas = new Canvas();
            MainThread.Run(() => OnDraw(canvas));
            lock (_lock)
            {
                _lastDrawnCanvas = canvas;
            }
            return canvas;
        }
    }

    [Register("android/view/ViewGroup", DoNotGenerateAcw = true)]
    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public void AddView(View child)
        {
            lock (_children)
            {
                _children.Add(child ?? throw new ArgumentNullException(nameof(child)));
            }
        }

        public void RemoveView(View view)
        {
            lock (_children)
            {
                _children.Remove(view);
            }
        }

        public int ChildCount
        {
            get
            {
                lock (_children)
                {
                    return _children.Count;
                }
            }
        }

        public View GetChildAt(int index)
        {
            lock (_children)
            {
                return index >= 0 && index < _children.Count ? _children[index] : null;
            }
        }

        [Register("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    [Register("android/view/MenuItem", DoNotGenerateAcw = true)]
    public interface IMenuItem : IJavaObject
    {
        Java.Lang.ICharSequence TitleFormatted { get; }

        /// <summary>The title as a string.</summary>
        string Title { get; }
    }

    [Register("android/view/Menu", DoNotGenerateAcw = true)]
    public interface IMenu : IJavaObject
    {
        IMenuItem Add(Java.Lang.ICharSequence title);

        int Size();

        IMenuItem GetItem(int index);
    }

    internal sealed class MenuStandIn : Java.Lang.Object, IMenu
    {
        private readonly List<IMenuItem> _items = new List<IMenuItem>();

        public IMenuItem Add(Java.Lang.ICharSequence title)
        {
            var item = new MenuItemStandIn(title);
            lock (_items)
            {
                _items.Add(item);
            }
            return item;
        }

        public int Size()
        {
            lock (_items)
            {
                return _items.Count;
            }
        }

        public IMenuItem GetItem(int index)
        {
            lock (_items)
            {
                if (index < 0 || index >= _items.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                return _items[index];
            }
        }
    }

    internal sealed class MenuItemStandIn : Java.Lang.Object, IMenuItem
    {
        internal MenuItemStandIn(Java.Lang.ICharSequence title)
        {
            TitleFormatted = title;
        }

        public Java.Lang.ICharSequence TitleFormatted { get; }

        public string Title => TitleFormatted?.ToString();

        public override string ToString() => Title;
    }

    [Register("android/view/Display", DoNotGenerateAcw = true)]
    public class Display : Java.Lang.Object
    {
        private volatile SurfaceOrientation _rotation;

        /// <summary>The screen's rotation from its natural orientation. Stand-in control: settable; default Rotation0.</summary>
        public SurfaceOrientation Rotation
        {
            get => _rotation;
            set => _rotation = value;
        }
    }

    [Register("android/view/WindowManager", DoNotGenerateAcw = true)]
    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManagerStandIn : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Widget
{
    [Register("android/widget/ImageView", DoNotGenerateAcw = true)]
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }
    }

    [Register("android/widget/PopupMenu", DoNotGenerateAcw = true)]
    public class PopupMenu : Java.Lang.Object
    {
        private static readonly List<PopupMenu> s_shown = new List<PopupMenu>();

        private readonly MenuStandIn _menu = new MenuStandIn();

        public PopupMenu(Context context, View anchor)
        {
            Context = context;
            Anchor = anchor;
        }

        public IMenu Menu => _menu;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show()
        {
            lock (s_shown)
            {
                IsShowing = true;
                s_shown.Add(this);
            }
        }

        public void Dismiss()
        {
            IsShowing = false;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        // Stand-in controls: which menus were shown, and the user's tap on one of their items.

        /// <summary>Stand-in: the context the menu was made with.</summary>
        public Context Context { get; }

        /// <summary>Stand-in: the view the menu was anchored to.</summary>
        public View Anchor { get; }

        /// <summary>Stand-in: true from Show until Dismiss or an item click.</summary>
        public bool IsShowing { get; private set; }

        /// <summary>Stand-in control: every menu shown, oldest first.</summary>
        public static IReadOnlyList<PopupMenu> ShownMenus
        {
            get
            {
                lock (s_shown)
                {
                    return s_shown.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the menu shown last, or null.</summary>
        public static PopupMenu LastShown
        {
            get
            {
                lock (s_shown)
                {
                    return s_shown.LastOrDefault();
                }
            }
        }

        /// <summary>Stand-in control: the items' titles, in menu order.</summary>
        public IReadOnlyList<string> ItemTitles =>
            Enumerable.Range(0, _menu.Size()).Select(i => _menu.GetItem(i).Title).ToArray();

        /// <summary>Stand-in control: taps the item at that index: dismisses the menu and raises MenuItemClick on the main thread.</summary>
        public void ClickItem(int index)
        {
            IMenuItem item = _menu.GetItem(index);
            Android.Runtime.MainThread.Run(() =>
            {
                IsShowing = false;
                MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));
            });
        }

        /// <summary>Stand-in control: taps the first item with that title; false if there is none.</summary>
        public bool ClickItem(string title)
        {
            for (int i = 0; i < _menu.Size(); i++)
            {
                if (_menu.GetItem(i).Title == title)
                {
                    ClickItem(i);
                    return true;
                }
            }
            return false;
        }

        internal static void Reset()
        {
            lock (s_shown)
            {
                s_shown.Clear();
            }
        }
    }
}
