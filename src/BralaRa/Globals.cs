/*
 * Holds the add-in's shared objects in static properties: ThisAddIn and Factory can each be
 * assigned once, and Ribbons and FormRegions are built from them on first read and then cached. So
 * Factory must be set before Ribbons is read, and ThisAddIn before FormRegions.
 */
using System;

namespace BralaRa
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class Globals
    {
        /// <summary>
        /// The private constructor blocks instances; every member is static.
        /// </summary>
        private Globals()
        {
        }

        internal static global::BralaRa.ThisAddIn ThisAddIn
        {
            get
            {
                return _ThisAddIn;
            }
            set
            {
                // Only the first assignment is kept; any later one, even with the same object,
                // throws NotSupportedException.
                if ((_ThisAddIn == null))
                {
                    _ThisAddIn = value;
                    return;
                }
                throw new global::System.NotSupportedException();
            }
        }

        internal static global::Microsoft.Office.Tools.Outlook.Factory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                // Same rule as ThisAddIn: a second assignment throws.
                if ((_factory == null))
                {
                    _factory = value;
                    return;
                }
                throw new global::System.NotSupportedException();
            }
        }

        internal static global::BralaRa.ThisRibbonCollection Ribbons
        {
            get
            {
                // On first read the collection is built from the ribbon factory, so Factory must
                // already be set or the call fails on a null factory.
                if ((_ThisRibbonCollection == null))
                {
                    _ThisRibbonCollection = new global::BralaRa.ThisRibbonCollection(_factory.GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }

        internal static global::BralaRa.ThisFormRegionCollection FormRegions
        {
            get
            {
                // Cached like Ribbons; built from ThisAddIn's form regions, so ThisAddIn must be
                // assigned first.
                if ((_ThisFormRegionCollection == null))
                {
                    _ThisFormRegionCollection = new global::BralaRa.ThisFormRegionCollection(global::BralaRa.Globals.ThisAddIn.GetFormRegions());
                }
                return _ThisFormRegionCollection;
            }
        }
    }
}
