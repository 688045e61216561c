/*
 * Plain property bag pairing an entity type name and entity reference with an id and version.
 */
namespace Torleza.Modules.GNR.Models.ExtraData
{
    public class ExtraData
    {
        public int ExtraDataID { get; set; }
        public string? EntityTypeName { get; set; }
        public int EntityRef { get; set; }
        public int Version { get; set; }
    }
}
