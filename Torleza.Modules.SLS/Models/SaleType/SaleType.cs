/*
 * Stored sale-type record: a non-nullable int id plus string Number and Title.
 */
namespace Torleza.Modules.SLS.Models.SaleType
{
    public class SaleType
    {
        public int SaleTypeId { get; set; }
        public string? Number { get; set; }
        public string? Title { get; set; }
    }
}
