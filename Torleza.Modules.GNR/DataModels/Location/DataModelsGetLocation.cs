/*
 * Row shape for location lists: a non-nullable id, an optional title, and an optional Parent id.
 */
namespace Torleza.Modules.GNR.DataModels.Location
{
    public class DataModelsGetLocation
    {
        public int LocationId { get; set; }
        public string? Title { get; set; }
        public int? Parent { get; set; }
    }
}
