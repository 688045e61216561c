/*
 * Row shape for grouping lists: a non-nullable id and an optional title.
 */
namespace Torleza.Modules.GNR.DataModels.Grouping
{
    public class DataModelsGetGrouping
    {
        public int GroupingId { get; set; }
        public string? Title { get; set; }
    }
}
