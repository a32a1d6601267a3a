// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): the
// FormsApplicationActivity that shows the app, the renderer base classes (VisualElementRenderer,
// ViewRenderer, BoxRenderer, ImageRenderer), ElementChangedEventArgs, ExportRendererAttribute and
// ToAndroid(). Showing the app here means: each page gets IsPlatformEnabled, each element whose
// type has an [assembly: ExportRenderer] gets that renderer created and attached, and pages get
// Appearing/Disappearing as the platform sends them (start, push/pop, tab change, new MainPage).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using Bundle = Android.OS.Bundle;
using MainThread = Android.Runtime.MainThread;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer (target) for an element type (handler), for the whole assembly.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
            ElementType = handler;
            RendererType = target;
        }

        /// <summary>The element type (the attribute's first argument).</summary>
        public Type ElementType { get; }

        /// <summary>The renderer type (the attribute's second argument).</summary>
        public Type RendererType { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : global::Android.App.Activity
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> s_renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static readonly object s_rendererTypesLock = new object();
        private static Dictionary<Type, Type> s_rendererTypes;
        private static int s_scannedAssemblyCount;

        private readonly ConditionalWeakTable<Page, object> _hookedPages = new ConditionalWeakTable<Page, object>();
        private readonly ConditionalWeakTable<TabbedPage, Page> _currentTabs = new ConditionalWeakTable<TabbedPage, Page>();
        private Application _application;
        private bool _started;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started && _application != null)
            {
                _started = true;
                _application.SendStart();
            }
        }

        /// <summary>The back key: the current page handles it, else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (_application?.MainPage != null && MainThread.Run(() => _application.MainPage.SendBackButtonPressed()))
            {
                return;
            }
            base.OnBackPressed();
        }

        /// <summary>Leaving the app takes its page off the screen, so the page disappears.</summary>
        public override void Finish()
        {
            base.Finish();
            MainThread.Run(() => _application?.MainPage?.SendDisappearing());
        }

        /// <summary>Shows the application: see the top of this file.</summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            MainThread.Run(() =>
            {
                _application = application;
                Application.SetCurrentApplication(application);
                application.DescendantAdded += OnDescendantAdded;
                application.PropertyChanging += OnApplicationPropertyChanging;
                application.PropertyChanged += OnApplicationPropertyChanged;
                ShowTree(application);
                application.MainPage?.SendAppearing();
            });
        }

        // Stand-in controls.

        /// <summary>Stand-in control: the application passed to LoadApplication.</summary>
        public Application FormsApplication => _application;

        /// <summary>Stand-in control: the renderer attached to the element, or null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return element != null && s_renderers.TryGetValue(element, out IVisualElementRenderer renderer) ? renderer : null;
        }

        private void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            OnElementAdded(e.Element);
        }

        private void ShowTree(Element root)
        {
            OnElementAdded(root);
            foreach (Element element in root.Descendants().ToList())
            {
                OnElementAdded(element);
            }
        }

        private void OnElementAdded(Element element)
        {
            if (element is Page page)
            {
                page.IsPlatformEnabled = true;
                HookPage(page);
            }
            if (element is VisualElement visualElement)
            {
                AttachRenderer(visualElement);
            }
        }

        private void AttachRenderer(VisualElement element)
        {
            if (s_renderers.TryGetValue(element, out _))
            {
                return;
            }
            Type rendererType = FindRendererType(element.GetType());
            // An element type with no [assembly: ExportRenderer] anywhere in its base-type chain
            // gets no renderer here, whereas Xamarin.Forms falls back to its built-in renderers,
            // such as those for Label or Button.
            if (rendererType == null || !typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
            {
                return;
            }
            IVisualElementRenderer renderer;
            try
            {
                renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, new object[] { this });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
            s_renderers.AddOrUpdate(element, renderer);
            renderer.SetElement(element);
        }

        private static Type FindRendererType(Type elementType)
        {
            Dictionary<Type, Type> map = RendererTypes();
            for (Type type = elementType; type != null && type != typeof(object); type = type.BaseType)
            {
                if (map.TryGetValue(type, out Type rendererType))
                {
                    return rendererType;
                }
            }
            return null;
        }

        /// <summary>The [assembly: ExportRenderer] registrations of all loaded assemblies, rescanned when more are loaded.</summary>
        private static Dictionary<Type, Type> RendererTypes()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            lock (s_rendererTypesLock)
            {
                if (s_rendererTypes == null || s_scannedAssemblyCount != assemblies.Length)
                {
                    var map = new Dictionary<Type, Type>();
                    foreach (Assembly assembly in assemblies)
                    {
                        if (assembly.IsDynamic)
                        {
                            continue;
                        }
                        object[] attributes;
                        try
                        {
                            attributes = assembly.GetCustomAttributes(typeof(ExportRendererAttribute), false);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        foreach (ExportRendererAttribute attribute in attributes)
                        {
                            map[attribute.ElementType] = attribute.RendererType;
                        }
                    }
                    s_rendererTypes = map;
                    s_scannedAssemblyCount = assemblies.Length;
                }
                return s_rendererTypes;
            }
        }

        private void HookPage(Page page)
        {
            if (_hookedPages.TryGetValue(page, out _))
            {
                return;
            }
            _hookedPages.Add(page, null);
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Pushed += OnPushed;
                navigationPage.Popped += OnPopped;
                navigationPage.PoppedToRoot += OnPoppedToRoot;
            }
            else if (page is TabbedPage tabbedPage)
            {
                _currentTabs.AddOrUpdate(tabbedPage, tabbedPage.CurrentPage);
                tabbedPage.CurrentPageChanged += OnCurrentPageChanged;
            }
        }

        private void OnPushed(object sender, NavigationEventArgs e)
        {
            IReadOnlyList<Page> stack = ((NavigationPage)sender).Navigation.NavigationStack;
            int index = stack.ToList().IndexOf(e.Page);
            if (index > 0)
            {
                stack[index - 1].SendDisappearing();
            }
            e.Page.SendAppearing();
        }

        private void OnPopped(object sender, NavigationEventArgs e)
        {
            e.Page.SendDisappearing();
            ((NavigationPage)sender).CurrentPage?.SendAppearing();
        }

        private void OnPoppedToRoot(object sender, NavigationEventArgs e)
        {
            if (e is PoppedToRootEventArgs popped)
            {
                foreach (Page page in popped.PoppedPages)
                {
                    page.SendDisappearing();
                }
            }
            ((NavigationPage)sender).CurrentPage?.SendAppearing();
        }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            var tabbedPage = (TabbedPage)sender;
            _currentTabs.TryGetValue(tabbedPage, out Page previous);
            Page current = tabbedPage.CurrentPage;
            _currentTabs.AddOrUpdate(tabbedPage, current);
            if (previous != current)
            {
                previous?.SendDisappearing();
                current?.SendAppearing();
            }
        }

        private void OnApplicationPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                ((Application)sender).MainPage?.SendDisappearing();
            }
        }

        private void OnApplicationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A new MainPage is not announced through DescendantAdded.
            Page mainPage = ((Application)sender).MainPage;
            if (e.PropertyName == nameof(Application.MainPage) && mainPage != null)
            {
                ShowTree(mainPage);
                mainPage.SendAppearing();
            }
        }
    }

    /// <summary>A native view that renders a Xamarin.Forms element.</summary>
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        /// <summary>Attaches the renderer to an element (null detaches): raises OnElementChanged with the old and new element.</summary>
        public void SetElement(TElement element)
        {
            TElement oldElement = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
            ElementChanged?.Invoke(this, e);
        }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View
        where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        /// <summary>The native view that shows the element.</summary>
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }
            Control = control;
            if (control != null)
            {
                AddView(control);
            }
        }
    }

    /// <summary>Renders a BoxView; draws nothing itself (subclasses draw in OnDraw).</summary>
    public class BoxRenderer : VisualElementRenderer<BoxView>
    {
        public BoxRenderer(AContext context) : base(context)
        {
        }

        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            // Only the base view's drawing runs here; Xamarin.Forms' BoxRenderer paints the
            // BoxView's Color itself.
            base.OnDraw(canvas);
        }
    }

    /// <summary>Renders an Image in an ImageView, created when the renderer gets its element.</summary>
    public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView>
    {
        public ImageRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            if (e.NewElement != null && Control == null)
            {
                // The ImageView stays empty here: the Image's Source is never loaded into it,
                // unlike in Xamarin.Forms.
                SetNativeControl(new global::Android.Widget.ImageView(Context));
            }
            base.OnElementChanged(e);
        }
    }

    public static class ColorExtensions
    {
        /// <summary>The Android colour; Color.Default becomes opaque black.</summary>
        public static AColor ToAndroid(this Color self)
        {
            if (self.IsDefault)
            {
                return AColor.Black;
            }
            return new AColor(ToByte(self.R), ToByte(self.G), ToByte(self.B), ToByte(self.A));
        }

        /// <summary>
        /// Each component is clamped to 0–1 and then rounded, so 0.5 gives 128 (127.5 rounds to
        /// even); Xamarin.Forms truncates instead and gives 127.
        /// </summary>
        private static int ToByte(double component) => (int)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
    }
}
