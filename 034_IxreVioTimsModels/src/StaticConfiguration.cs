/*
 * Process-wide holder for the shared configuration objects. Every property is a settable static
 * that is null until some code assigns it, and a new assignment replaces the instance for all
 * readers.
 */
namespace IxreVio.Tims.Models
{
    public static class StaticConfiguration
    {
        public static ApplicationConfiguration Application { get; set; }

        public static CylinderConfiguration Cylinder { get; set; }

        public static OrderConfiguration Order { get; set; }

        public static ProspectsConfiguration Prospects { get; set; }

        public static UserConfiguration UserConfiguration { get; set; }
    }
}
