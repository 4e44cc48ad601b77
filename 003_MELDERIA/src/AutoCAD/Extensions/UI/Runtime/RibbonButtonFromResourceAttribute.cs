using System;
using System.Windows.Controls;
using Autodesk.Windows;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    ///     Marks a command method for a ribbon button whose text, tooltip and image are looked up by key in a resource class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RibbonButtonFromResourceAttribute : Attribute
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RibbonButtonFromResourceAttribute" /> class.
        /// </summary>
        /// <param name="resourceType">The strongly typed resource class holding the keys.</param>
        public RibbonButtonFromResourceAttribute(Type resourceType)
        {
            ResourceType = resourceType;
        }

        public Type ResourceType { get; }
        public string TextKey { get; set; }
        public string ToolTipKey { get; set; }
        public string SmallImageKey { get; set; }
        public RibbonItemSize Size { get; set; }
        public Orientation Orientation { get; set; }
    }
}
