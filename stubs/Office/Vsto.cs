// Stand-in for the VSTO 4 runtime (Microsoft.Office.Tools, Microsoft.Office.Tools.Outlook, Microsoft.Office.Tools.Ribbon,
// Microsoft.VisualStudio.Tools.Applications.Runtime): the add-in base classes, the factory, the ribbon designer API and
// the loader that starts an add-in in the order VSTO does.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public interface Factory
    {
        RibbonFactory GetRibbonFactory();
        CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent);
    }

    public interface CustomTaskPane
    {
    }

    /// <summary>
    /// VSTO's CustomTaskPaneCollection also creates, lists and removes panes (Add, Remove, an
    /// indexer). This one has only the init calls and Dispose, and the collection the factory
    /// returns does nothing in any of them.
    /// </summary>
    public interface CustomTaskPaneCollection : IDisposable
    {
        void BeginInit();
        void EndInit();
    }

    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    public class AddInBase : Component
    {
        internal readonly Factory HostFactory;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            HostFactory = factory;
        }

        /// <summary>No document cache in the stand-in.</summary>
        public object DataHost { get { return null; } }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public void BeginInit() { }
        public void EndInit() { }

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void InitializeDataBindings() { }

        protected virtual void OnStartup()
        {
            if (Startup != null) Startup(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null) Shutdown(this, EventArgs.Empty);
        }

        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            if (primaryCookie != "Application") throw new ArgumentException("Unknown host item: " + primaryCookie);
            return (T)(object)((Microsoft.Office.Tools.Outlook.OutlookFactory)HostFactory).Application;
        }

        /// <summary>Every non-abstract ribbon class of the add-in's assembly with a public parameterless constructor, made once.</summary>
        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return GetType().Assembly.GetTypes()
                .Where(t => typeof(RibbonBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (IRibbonExtension)Activator.CreateInstance(t))
                .ToArray();
        }

        #region Called by the loader

        internal void RunInitialize() { Initialize(); }
        internal IRibbonExtension[] RunCreateRibbonObjects() { return CreateRibbonObjects(); }
        internal void RunInitializeDataBindings() { InitializeDataBindings(); }
        internal void RunFinishInitialization() { FinishInitialization(); }
        internal void RunShutdown() { OnShutdown(); }

        #endregion
    }

    internal sealed class CustomTaskPaneCollectionImpl : CustomTaskPaneCollection
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public interface Factory : Microsoft.Office.Tools.Factory
    {
    }

    public interface IFormRegion
    {
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        protected FormRegionCollectionBase(IList<IFormRegion> list) : base(list) { }
    }

    public class OutlookAddInBase : AddInBase
    {
        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
            : base(factory, serviceProvider, primaryCookie, identifier)
        {
        }

        /// <summary>The stand-in hosts no form regions.</summary>
        public IList<IFormRegion> GetFormRegions()
        {
            return new List<IFormRegion>();
        }
    }

    /// <summary>The factory the host hands to the add-in's constructor; it serves the stand-in Outlook application.</summary>
    public sealed class OutlookFactory : Factory
    {
        private readonly RibbonFactoryImpl ribbonFactory = new RibbonFactoryImpl();

        public OutlookFactory(global::Microsoft.Office.Interop.Outlook.OutlookApplication application)
        {
            Application = application;
            application.RibbonHost = ribbonFactory;
        }

        internal global::Microsoft.Office.Interop.Outlook.OutlookApplication Application { get; private set; }

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollectionImpl();
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public interface IRibbonExtension
    {
    }

    public interface RibbonFactory
    {
        RibbonTab CreateRibbonTab();
        RibbonGroup CreateRibbonGroup();
        RibbonButton CreateRibbonButton();
    }

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    /// <summary>
    /// VSTO's RibbonUIEventArgs exposes the RibbonUI, and RibbonControlEventArgs exposes the
    /// Control that raised the event. Both are empty here, so a handler can identify its control
    /// only through sender.
    /// </summary>
    public interface RibbonUIEventArgs
    {
    }

    public interface RibbonControlEventArgs
    {
    }

    public enum RibbonControlIdType
    {
        Custom = 0,
        Office = 1
    }

    public interface RibbonControlId
    {
        RibbonControlIdType ControlIdType { get; set; }
        string OfficeId { get; set; }
    }

    public interface RibbonTab
    {
        string Label { get; set; }
        string Name { get; set; }
        RibbonControlId ControlId { get; }
        IList<RibbonGroup> Groups { get; }
        void SuspendLayout();
        void ResumeLayout(bool performLayout);
    }

    public interface RibbonGroup
    {
        string Label { get; set; }
        string Name { get; set; }
        IList<RibbonControl> Items { get; }
        void SuspendLayout();
        void ResumeLayout(bool performLayout);
    }

    public interface RibbonControl
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
    }

    public interface RibbonButton : RibbonControl
    {
        string Label { get; set; }
        Image Image { get; set; }
        bool ShowImage { get; set; }
        Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        string ScreenTip { get; set; }
        event RibbonControlEventHandler Click;
    }

    public class RibbonBase : Component, IRibbonExtension
    {
        private readonly RibbonFactory factory;
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();

        protected RibbonBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        public RibbonFactory Factory { get { return factory; } }
        public string RibbonType { get; set; }
        public string Name { get; set; }
        public IList<RibbonTab> Tabs { get { return tabs; } }

        public event RibbonUIEventHandler Load;
        public event EventHandler Close;

        /// <summary>True when the ribbon is meant for the given kind of window ("Microsoft.Outlook.Explorer", …).</summary>
        internal bool IsFor(string ribbonType)
        {
            return (RibbonType ?? "").Split(',').Any(t => t.Trim() == ribbonType);
        }

        internal void RaiseLoad()
        {
            if (Load != null) Load(this, new RibbonUIEventArgsImpl());
        }

        internal void RaiseClose()
        {
            if (Close != null) Close(this, EventArgs.Empty);
        }
    }

    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>The ribbon of type T that the loader created, or null before the add-in is loaded.</summary>
        protected T GetRibbon<T>() where T : RibbonBase
        {
            return ((RibbonFactoryImpl)factory).Ribbons.OfType<T>().FirstOrDefault();
        }
    }

    #region Stand-in implementations

    /// <summary>Makes the ribbon controls and keeps the ribbons the loader created; the windows read them from here.</summary>
    internal sealed class RibbonFactoryImpl : RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() { return new RibbonTabImpl(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroupImpl(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButtonImpl(); }

        internal IEnumerable<RibbonBase> For(string ribbonType)
        {
            return Ribbons.Where(r => r.IsFor(ribbonType)).ToList();
        }
    }

    internal sealed class RibbonUIEventArgsImpl : RibbonUIEventArgs { }

    internal sealed class RibbonControlEventArgsImpl : RibbonControlEventArgs { }

    internal sealed class RibbonControlIdImpl : RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
        public string OfficeId { get; set; }
    }

    internal sealed class RibbonTabImpl : RibbonTab
    {
        private readonly RibbonControlId controlId = new RibbonControlIdImpl();
        private readonly List<RibbonGroup> groups = new List<RibbonGroup>();
        public string Label { get; set; }
        public string Name { get; set; }
        public RibbonControlId ControlId { get { return controlId; } }
        public IList<RibbonGroup> Groups { get { return groups; } }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }

    internal sealed class RibbonGroupImpl : RibbonGroup
    {
        private readonly List<RibbonControl> items = new List<RibbonControl>();
        public string Label { get; set; }
        public string Name { get; set; }
        public IList<RibbonControl> Items { get { return items; } }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }

    /// <summary>A ribbon button; Changed tells the windows to redraw it (it may be raised on any thread).</summary>
    internal sealed class RibbonButtonImpl : RibbonButton
    {
        private string label;
        private Image image;
        private bool visible = true;
        private bool enabled = true;

        internal event EventHandler Changed;

        public string Name { get; set; }
        public bool ShowImage { get; set; }
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public string ScreenTip { get; set; }
        public string Label { get { return label; } set { label = value; OnChanged(); } }
        public Image Image { get { return image; } set { image = value; OnChanged(); } }
        public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }

        public event RibbonControlEventHandler Click;

        internal void PerformClick()
        {
            if (Click != null) Click(this, new RibbonControlEventArgsImpl());
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    #endregion
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int startupObjectIndex) { }
    }

    /// <summary>Starts and stops an add-in the way the VSTO runtime does.</summary>
    public static class AddInLoader
    {
        /// <summary>
        /// Initialize → CreateRibbonObjects (kept by the factory, each ribbon's Load raised) → InitializeDataBindings →
        /// FinishInitialization (InternalStartup, Startup); then Outlook reports MAPILogonComplete.
        /// </summary>
        public static void Load(Microsoft.Office.Tools.AddInBase addIn)
        {
            Microsoft.Office.Tools.Outlook.OutlookFactory factory = (Microsoft.Office.Tools.Outlook.OutlookFactory)addIn.HostFactory;
            addIn.RunInitialize();
            RibbonFactoryImpl ribbonFactory = (RibbonFactoryImpl)factory.GetRibbonFactory();
            foreach (IRibbonExtension ribbon in addIn.RunCreateRibbonObjects())
            {
                ribbonFactory.Ribbons.Add((RibbonBase)ribbon);
            }
            // Every ribbon's Load is raised here at startup, whatever its RibbonType. Outlook
            // loads a ribbon meant for mail windows only when the first such window opens, so
            // there its Load can come much later or never.
            foreach (RibbonBase ribbon in ribbonFactory.Ribbons.ToList())
            {
                ribbon.RaiseLoad();
            }
            addIn.RunInitializeDataBindings();
            addIn.RunFinishInitialization();
            factory.Application.RaiseMAPILogonComplete();
        }

        /// <summary>Outlook quits (Quit event, once), then the add-in shuts down (Shutdown event).</summary>
        public static void Unload(Microsoft.Office.Tools.AddInBase addIn)
        {
            ((Microsoft.Office.Tools.Outlook.OutlookFactory)addIn.HostFactory).Application.Quit();
            // Shutdown is always raised here after Quit. Outlook by default does not run add-ins'
            // Shutdown handlers when it exits normally, so code that relies on them may not run
            // there.
            addIn.RunShutdown();
        }
    }
}
