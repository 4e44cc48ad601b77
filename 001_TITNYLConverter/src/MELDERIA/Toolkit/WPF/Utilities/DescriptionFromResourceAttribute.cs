/*
 * Provides a description attribute whose text is read by key from the resources of a given type,
 * and builds the resource manager only on the first lookup.
 */
namespace MELDERIA.Toolkit.WPF.Utilities
{
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        private readonly Lazy<ResourceManager> _resources;

        public string DescriptionKey { get; set; }
        /// <summary>
        /// A null or empty key is returned as it is and no resource lookup happens; any other key
        /// returns its resource string.
        /// </summary>
        public override string Description { get => string.IsNullOrEmpty(DescriptionKey) ? DescriptionKey : _resources.Value.GetString(DescriptionKey); }

        public DescriptionFromResourceAttribute(Type resources) : this(resources, string.Empty) { }

        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }
}
