using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Resources;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    /// <inheritdoc />
    /// <summary>
    ///     Looks up a localized string similar to a description, for use with <seealso cref="T:System.ComponentModel.DescriptionAttribute" /> or <seealso cref="T:System.ComponentModel.DataAnnotations.DisplayAttribute" />.
    /// </summary>
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Lazy so the ResourceManager is created only when a description is first read.
        /// </summary>
        private readonly Lazy<ResourceManager> _resources;

        /// <summary>
        ///     The resource name
        /// </summary>
        public string DescriptionKey { get; set; }

        /// <summary>
        ///     Gets the description stored in this attribute.
        /// </summary>
        public override string Description
        {
            get
            {
                // A null or empty key is returned as is, with no resource lookup. A missing key
                // makes GetString return null.
                if (string.IsNullOrEmpty(DescriptionKey)) return DescriptionKey;
                return _resources.Value.GetString(DescriptionKey);
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DescriptionFromResourceAttribute" /> class.
        /// </summary>
        /// <param name="resources">The resources source.</param>
        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DescriptionFromResourceAttribute" /> class.
        /// </summary>
        /// <param name="resources">The resources <see cref="ResourceManager" />source.</param>
        /// <param name="descriptionKey">The description.</param>
        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }
}
